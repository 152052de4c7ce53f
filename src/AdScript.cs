/*
 * Keeps a link passed to init and opens it in the system browser on click when the link is
 * non-empty.
 */
using UnityEngine;

public class AdScript : MonoBehaviour
{
    private string link;

    public void init(string li)
    {
        link = li;
    }

    public void ClickMe()
    {
       
        try
        {
            if (link.Length > 0)
            {
               
                Application.OpenURL(link);
            }
        }
        catch (System.Exception)
        {

        }
    }
}
