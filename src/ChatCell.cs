/*
 * Shows one chat line with its sender, its text and a relative time worked out from the message's
 * date string. updateUI starts a refresh that runs 0.1 seconds later and every 60 seconds after
 * that. assignRoomID reveals a copy button that puts the room code on the clipboard.
 */
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatCell : MonoBehaviour
{
   [SerializeField]
    Text playerName;
    [SerializeField]
    Text playerText;
    [SerializeField]
    Text chatTime;
    string dateString = "";
    [SerializeField]
    Button copyBtn;
    string RoomID;
    public void updateUI(string name,string text,string date)
    {
        playerName.text = name;
        playerText.text = text;
        dateString = date;
        // Each call to updateUI starts another repeating timer on this cell.
        InvokeRepeating("UpdateTimerText", 0.1f, 60);

    }

    void UpdateTimerText()
    {

        string timeText = "";


        try
        {
            // DateTime.Parse uses the current culture. If parsing fails, timeText stays empty and
            // the label is cleared.
            DateTime serverTime = DateTime.Parse(dateString);



            TimeSpan diff = DateTime.Now - serverTime;

            // Weeks begin above 7 days: 8 days gives "1 weeks ago", while exactly 7 days gives "7
            // days ago".
            if (diff.Days > 7) 
            {
                timeText = (diff.Days / 7) + " weeks ago";
            }
            else if (diff.Days >= 1)
            {
                timeText = (diff.Days) + " days ago";
            }
            else if (diff.Hours >= 1)
            {
                timeText = (diff.Hours) + " hours ago";
            }
            else if (diff.Minutes >= 1)
            {
                timeText = (diff.Minutes) + " minutes ago";
            }
            else if (diff.Seconds > 1)
            {
                timeText = (diff.Seconds) + " seconds ago";
            }
            else
            {
                timeText = " Now";
            }

        }
        catch (Exception e)
        {

        }

        chatTime.text = timeText;
      
    }

    public void assignRoomID(string room)
    {
        RoomID = room;
        if(copyBtn)
        copyBtn.gameObject.SetActive(true);
    }
    // Start is called before the first frame update
    void Start()
    {
    }
  
    public void hideName()
    {
        playerName.gameObject.SetActive(false);
    }
    public void copyTextAction()
    {
        // TextEditor copies the selected room code to the system clipboard.
        TextEditor hello = new TextEditor();
        hello.text = RoomID;
        hello.SelectAll();
        hello.Copy();
        GameConstantData.showToastAndroid("Table Code Copied");
    }
}
