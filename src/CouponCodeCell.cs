using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One coupon in the coupon list; its apply button hands the code to AddCash.
/// </summary>
public class CouponCodeCell : MonoBehaviour
{
    public delegate void ApplyCode(string code, string detail);
    public static event ApplyCode onApplyCode;

    public Text Code;
    public Text Detail;

    public void setCell(string code, string detail)
    {
        Code.text = code;
        Detail.text = detail;
    }

    public void applyAction()
    {
        if (onApplyCode != null)
        {
            onApplyCode(Code.text, Detail.text);
        }
    }
}
