/*
 * Builds a list of WhatsApp group cells each time it is enabled. It reads name and link pairs from
 * PoolGameManager.WhatsApp and passes each pair to WhatsAppCell.setInit on an instantiated
 * cellSample. The divider appears only when there is more than one group, and a popup reports when
 * there are none. ServerRequestPurchase builds the same cells from a server reply with status and
 * data, and shows the reply's message when the status is not OK. The remaining actions return to
 * LobiScene or open the chat scene.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;
using System;

public class WhatsAppScript : MonoBehaviour
{
    public GameObject cellSample;
    public Transform Container;
    public GameObject Devider;
    public GameObject loading;

    void OnEnable()
    {
        // The divider is hidden first so it reflects only the current group count.
        Devider.SetActive(false);
        getWhatsAppGroup();
    }

    public void openChat() {
        // Does nothing unless ChatOpen is set; the scene loads synchronously.
        if (PoolGameManager.getInstance.ChatOpen) {
            SceneManager.LoadScene("ChatPanel");
        }
        
    }
    void getWhatsAppGroup()
    {
        loading.SetActive(false);
        // Any exception stops building and is ignored, so cells created before it remain.
        try
        {
            JSONNode json = PoolGameManager.getInstance.WhatsApp;
            // Two groups show the divider and two cells; one group shows a single cell and no
            // divider.
            if (json.Count > 1)
            {
                Devider.SetActive(true);
            }
            if (json.Count > 0)
            {
                for (int i = 0; i < json.Count; i++)
                {
                    JSONNode node = json[i];
                    string title = ((string)node["name"]);
                    string link = ((string)node["link"]);
                    GameObject tmp = Instantiate(cellSample) as GameObject;
                    // SetParent keeps the world transform, so scale and local position are reset
                    // after parenting.
                    tmp.transform.SetParent(Container);
                    tmp.transform.localScale = new Vector3(1, 1, 1);
                    tmp.transform.localPosition = new Vector3(0, 0, 0);
                    tmp.GetComponent<WhatsAppCell>().setInit(title, link);
                }
            }
            else
            {
                PopUpController.getInstance.Show("No whatsapp group found.");
            }
        }
        catch (Exception e)
        {

        }
    }

    public void BackAction()
    {
        SceneManager.LoadSceneAsync("LobiScene");
    }

    void ServerRequestPurchase(bool e, string response)
    {
        if (e)
        {
            // The spinner is hidden before parsing, so it disappears even if the reply cannot be
            // read.
            loading.SetActive(false);
            try
            {
                JSONNode json = JSON.Parse(response);
                
                loading.SetActive(false);
                if (json != null)
                {
                    try
                    {
                        string status = (string)json["status"];
                        JSONNode data = json["data"];
                        if (status.Equals("OK"))
                        {
                            for (int i = 0; i < data.Count; i++)
                            {
                                JSONNode node = data[i];

                                string title = ((string)node["name"]);
                                string link = ((string)node["link"]);
                                GameObject obj = Instantiate(cellSample) as GameObject;
                                obj.transform.SetParent(Container);
                                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                                obj.GetComponent<WhatsAppCell>().setInit(title, link);

                            }
                        }
                        else
                        {
                            // A reply whose status is not OK shows its message field in a popup
                            // and creates no cells.
                            PopUpController.getInstance.Show((string)json["message"]);
                        }
                    }
                    catch (Exception) { }

                }
            }
            catch (Exception)
            {

            }
        }
        else
        {
            loading.SetActive(false);
        }
    }
}
