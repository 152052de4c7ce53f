/*
 * A list cell that shows a group title; JoinGroup opens the link stored by setInit.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhatsAppCell : MonoBehaviour
{
    [SerializeField]
    Text Title;
    string link;
    public void JoinGroup() {
        Application.OpenURL(link);
    }

   public void setInit(string title,string link) {
        this.Title.text = title;
        this.link = link;
    }

}
