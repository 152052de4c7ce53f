/*
 * Drives the change-password form. SendAction validates both fields and then posts the new
 * password with the current user's mobile number under the NEW_PASSWORD tag, showing a spinning
 * loader. An OK reply deletes all PlayerPrefs and loads LoginScene. Any other reply shows the
 * server message. A failed request or a missing body only hides the loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangePassword : MonoBehaviour
{
    public InputField password;
    public InputField Confpassword;
    public GameObject loading, forgetPassword;
    // Start is called before the first frame update
    void Start()
    {
        loading.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (loading.activeSelf)
        {
            // The loader turns 3 degrees per frame, so its speed depends on frame rate.
            loading.transform.Rotate(Vector3.back, 3);
        }
    }
    public void ShowPanel()
    {

    }

    public void PassAction()
    {

    }

    public void ConfPassAction()
    {

    }

    public void CloseAction()
    {
        this.transform.gameObject.SetActive(false);

    }

    public void SendAction()
    {
        if (ValidateField())
        {
            sendData();
        }
       
    }

    void sendData()
    {


        WWWForm form = new WWWForm();
        form.AddField("TAG", "NEW_PASSWORD");

        form.AddField("mobile", PoolGameManager.getInstance.CurrentUser.Mobile);

        form.AddField("password", password.GetComponent<InputField>().text);
        WebRequestManager.getInstance.startRequest(form, this.ServerRequest);
        loading.SetActive(true);



    }

    /// <summary>
    /// Checks in order that the password is present, that the confirmation is present, and that
    /// they match exactly, showing one popup for the first check that fails.
    /// </summary>
    bool ValidateField()
    {
        if (password.GetComponent<InputField>().text.Length > 0)
        {
            if (Confpassword.GetComponent<InputField>().text.Length > 0)
            {

                if (Confpassword.GetComponent<InputField>().text.Equals(password.GetComponent<InputField>().text))
                {
                    return true;
                }
                else
                {
                    PopUpController.getInstance.Show("Password not match");
                    return false;
                }
            }
            else
            {
                PopUpController.getInstance.Show("Please enter confirm password");
                return false;
            }
        }
        else
        {
            PopUpController.getInstance.Show("Please enter password.");
            return false;
        }

       
    }

    void ServerRequest(bool e,string response)
    {
        if (e)
        {
            SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(response);
            loading.SetActive(false);
            if (data != null)
            {
                try
                {

                    // A missing status makes Equals throw, and the empty catch below then leaves
                    // the loader hidden and shows nothing.
                    string status = (string)data["status"];
                    string message = (string)data["message"];
                    if (status.Equals("OK"))
                    {
                       
                       
                        // Removes every PlayerPrefs key before returning to login.
                        UnityEngine.PlayerPrefs.DeleteAll();
                          
                        
                         
                        SceneManager.LoadSceneAsync("LoginScene");
                    }
                    else
                    {
                       
                        PopUpController.getInstance.Show((string)data["message"]);
                        loading.SetActive(false);
                    }
                }
                catch (System.Exception e1)
                {

                }
            }
        }
        else
        {
            loading.SetActive(false);
        }
    }
}
