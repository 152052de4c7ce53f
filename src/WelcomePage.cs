/*
 * Greets the current user by name, shows PoolGameManager's welcome message, and proceed loads
 * LobiScene asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class WelcomePage : MonoBehaviour
{


    public Text message;
    public Text Name;

    void Start()
    {
        Name.text = "Hello " + PoolGameManager.getInstance.CurrentUser.Name+",";
        message.text = PoolGameManager.getInstance.WelComeMessage;
    }

    void Update()
    {

    }

    public void proceed()
    {
        SceneManager.LoadSceneAsync("LobiScene");
    }
}
