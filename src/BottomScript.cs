/*
 * Runs the bottom bar: it hides the settings panel at start, shares an invite message that carries
 * the stored download link, and opens settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BottomScript : MonoBehaviour
{
    public GameObject Settingpanel;
    // Start is called before the first frame update
    void Start()
    {
       
        Settingpanel.SetActive(false);

    }
    
    public void PeopleAction()
    {
        GameConstantData.shareText("Play Real- Pool Game & Earn Money. Download Now: " + SecurePlayerPrefs.GetString("APP_DOWNLOAD_URL"));

    }
    
     public void SettingAction()
    {
        // Any exception from showing the settings popup is swallowed, so a failure leaves the
        // panel state unchanged without an error.
        try
        {
            Settingpanel.SetActive(true);
            Settingpanel.GetComponent<SettingPanelScript>().ShowPopup();

        }
        catch (System.Exception ex)
        {

        }
    }

    public void RedeemCashAction()
    {
    }
}
