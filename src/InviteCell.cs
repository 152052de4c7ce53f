/*
 * One contact row in the invite list: it shows a name and a number, answers name searches, and
 * opens a share message built from the download URL and the current user's referral code.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteCell : MonoBehaviour
{
    public Text Name;
    public Text Number;

    public void UpdateCell(string n,string m)
    {
        Name.text = n;
        Number.text = m;
    }

    public bool userExist(string n)
    {
        // Both sides are lowercased, so "ann" matches "Joanne".
        return Name.text.ToLower().Contains(n.ToLower());
    }

    public void InviteAction()
    {
        GameConstantData.shareText("I won 1000/- Rs. yesterday in WelviNor - 8 Ball Pool Game. You can also win cash prices daily by playing pool game. Come join me. Download Now: " + SecurePlayerPrefs.GetString("APP_DOWNLOAD_URL") + ". Use Refer Code:- '" + PoolGameManager.getInstance.CurrentUser.RefralCode + "'.");
    }
}
