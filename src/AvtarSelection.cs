/*
 * Highlights one avatar among this object's children. Enabling or clicking first sets every child
 * Image to alpha 0.8. The clicked button is then raised to full alpha, and its name goes to
 * GameDelegate.selectAvtarName.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvtarSelection : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnEnable()
    {

        clearAllSeleaction();

    }

    // Update is called once per frame
    void Update()
    {

    }
    void clearAllSeleaction()
    {

        // Every child needs an Image component, or GetComponent returns null and the loop throws.
        foreach (Transform child in transform)
        {
            Color c = child.GetComponent<Image>().color;
            c.a = 0.8f;
            child.GetComponent<Image>().color = c;
        }
    }

    public void ClickOnAvtar(Button btn)
    {
        clearAllSeleaction();
        Color c = btn.transform.GetComponent<Image>().color;
        c.a = 1.0f;
        btn.transform.GetComponent<Image>().GetComponent<Image>().color = c;


        GameDelegate.selectAvtarName(btn.name);

    }
}
