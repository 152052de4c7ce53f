using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One top-up amount on AddCash. The object is named after its value; its first child's Text
/// shows the amount.
/// </summary>
public class PaymentCell : MonoBehaviour
{
    public delegate void SelectPrice(int value);
    public static event SelectPrice onSelectPrice;

    int value;
    Sprite normalSprite;
    Color normalColor;

    /// <summary>
    /// Also remembers the cell's look as built, which onDeselectPrice puts back.
    /// </summary>
    public void setCell(int value)
    {
        this.value = value;
        gameObject.name = value + "";
        Text label = transform.GetChild(0).GetComponent<Text>();
        label.text = AddCash.getStringCoin(value + "");
        normalColor = label.color;
        normalSprite = GetComponent<Image>().sprite;
    }

    public void clickOnCell()
    {
        if (onSelectPrice != null)
        {
            onSelectPrice(value);
        }
    }

    public void onDeselectPrice(int selected)
    {
        GetComponent<Image>().sprite = normalSprite;
        transform.GetChild(0).GetComponent<Text>().color = normalColor;
    }
}
