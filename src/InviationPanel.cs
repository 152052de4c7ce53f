/*
 * Handles the accept and decline buttons of an invitation popup through deleteNotification, which
 * posts DELETE_INVIATION for the current user. Accepting clears the CHALLENGE_GAME and
 * CHALLENGE_ACCEPT flags, sets INVITATION_PANEL to 1, picks table 4 and private mode, and loads
 * the PhotonGame scene. Declining only hides the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InviationPanel : MonoBehaviour
{
    public Text message;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        
    }

    private void OnEnable()
    {
    }

    void getData(bool e, string response)
    {
    }

    void deleteNotification(bool challenge)
    {
        WWWForm data = new WWWForm();
        data.AddField("TAG", "DELETE_INVIATION");
        data.AddField("user_id", PoolGameManager.getInstance.CurrentUser.ID);

        // The request is only started here; the scene load or hide below runs at once without
        // waiting for getData, which does nothing with the reply.
        WebRequestManager.getInstance.startRequest(data, new WebRequestManager.RequestData(getData));
        try
        {

            if (challenge)
            {
                SecurePlayerPrefs.SetInt("CHALLENGE_GAME", 0);
                SecurePlayerPrefs.SetInt("CHALLENGE_ACCEPT", 0);
                SecurePlayerPrefs.SetInt("INVITATION_PANEL", 1);
                GameManager.getInstance.Table = 4;
                GameConstantData.GameType = GameConstantData.Private;
                SceneManager.LoadSceneAsync("PhotonGame");
            }
            else
            {
                gameObject.SetActive(false);
            }
            

        }
        catch (System.Exception)
        {

        }
    }

    public void acceptAction()
    {
        deleteNotification(true);
    }

    public void declineAction()
    {
        deleteNotification(false);
    }
}
