/*
 * Runs the challenge-a-friend popup. Start adds a Button to the close object so that tapping it
 * opens the quit panel. validateField checks for a non-empty table code, and hidepanel hides this
 * popup after a second and shows the waiting panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeFrnd : MonoBehaviour
{
    public GameObject EnterCodeTextField;

    
    public GameObject ShowCodeText;
    public GameObject CloseBtn;
    public GameObject JoinBtn;


    public GameObject QuitGamePanel;
    public GameObject loadingPanel;
    // Start is called before the first frame update
    void Start()
    {
      
        // The close object is given a Button at runtime, and its click is wired here to
        // ClosePopupAction.
        CloseBtn.AddComponent<Button>();
        CloseBtn.GetComponent<Button>().onClick.AddListener(ClosePopupAction);

        loadingPanel.SetActive(false);


    }

    // Update is called once per frame
    void Update()
    {

    }

    
    public void ClosePopupAction()
    {

        QuitGamePanel.SetActive(true);

    }

    /// <summary>
    /// The one-second delay lets the popup stay visible before it hides and the waiting message
    /// appears.
    /// </summary>
    IEnumerator hidepanel()
    {
        yield return new WaitForSeconds(1);
        this.transform.gameObject.SetActive(false);
        GameController.Message = "Waiting for opponent";
        loadingPanel.SetActive(true);
    }
    public bool validateField()
    {
        if (EnterCodeTextField.GetComponent<InputField>().text.Length > 0)
        {
            return true;
        }
        else
        {
            PopUpController.getInstance.Show("Please enter table code.");
            return false;
        }


    }
}
