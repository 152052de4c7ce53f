/*
 * Offers to recharge an expired cue. initCue fills in the message and price, RechargeCue posts a
 * RECHARGE_CUE form for PoolGameManager's ExipreCueID and user, and requestedData handles the JSON
 * reply. The panel listens for GameDelegate.onUserVerificationDone only while it is enabled, and
 * hides itself when that event fires.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class RechargePanel : MonoBehaviour
{
    public Image Cue;
    public Text Price;
    public Text Message;
    private int cue;
    private int priceValue;

    private void OnEnable()
    {
        GameDelegate.onUserVerificationDone += onUserVerificationDone;
    }

    private void OnDisable()
    {
        GameDelegate.onUserVerificationDone -= onUserVerificationDone;
    }

    void onUserVerificationDone(string message, bool status)
    {
        gameObject.SetActive(false);
    }


    public void initCue(int c, int p)
    {
        // For p = 50 the message ends with "Recharge now for 50 bonus coin."
        Message.text = "Your cue is out of charge.\nRecharge now for " + p + " bonus coin.";
        cue = c;
        priceValue = p;
        Price.text = AddCash.getStringCoin(p + "");
    }

    public void cancel()
    {
        // Declining swaps in a fresh Cue, passes it to the game only when SideToPlay is 0, and
        // refreshes the server state in either case.
        PoolGameManager.getInstance.CurrentUser.CurrentCue = new Cue();
        if (CaltaTia.Billiard.SideToPlay==0)
        {CaltaTia.BaseGameManager.ChangeCue(PoolGameManager.getInstance.CurrentUser.CurrentCue);
        }
        PoolGameManager.getInstance.RefreshGameServer();
    }

    public void RechargeCue()
    {
        WWWForm data = new WWWForm();
        data.AddField("TAG", "RECHARGE_CUE");
        data.AddField("cue_id", PoolGameManager.getInstance.ExipreCueID + "");
        data.AddField("user_id", PoolGameManager.getInstance.CurrentUser.ID);
        WebRequestManager.getInstance.startRequest(data, requestedData);
    }


    void requestedData(bool status, string response)
    {
        if (status)
        {
            GameController.print(response);
            JSONNode jsonResponse = JSON.Parse(response);
            if (jsonResponse != null)
            {
                string s = jsonResponse["status"];
                // Only an exact "OK" status counts as success; any other status shows the server's
                // message in the shared popup.
                if (s.Equals("OK"))
                {PoolGameManager.getInstance.RefreshGameServer();
                    PoolGameManager.getInstance.CurrentUser.CurrentCue.validity = 30;
                }
                else
                {
                    PopUpController.getInstance.Show(jsonResponse["message"]);
                }
            }
        }
        else
        {
            // A failed request is only logged, and the panel stays open.
            GameController.print(response);
        }
    }
}
