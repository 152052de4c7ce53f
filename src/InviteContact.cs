/*
 * Shows the device's contacts as InviteCell rows with a live name filter. Start shows the spinner
 * and asks ConatctList to load contacts when permission is missing. If loading has already
 * finished, Start builds the list at once; otherwise onDone runs when onRefreshContact fires, an
 * event subscribed only while the object is enabled. onDone reads Contact.json from persistent
 * storage, creates one cell per entry, and keeps the cells in ContactCell so changeInField can
 * show or hide them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

public class InviteContact : MonoBehaviour
{
    public GameObject NoRecord;
    public GameObject loading;
    public GameObject container;
    public GameObject gameCell;
    public Text Result;
    public InputField SearchField;
    private List<GameObject> ContactCell;
    // Start is called before the first frame update
    void Start()
    {
        loading.SetActive(true);
        NoRecord.SetActive(false);
        // onDone adds every created cell to this list, so it has to exist first.
        ContactCell = new List<GameObject>();

        if (ConatctList.getInstance.NoPermission)
        {
            ConatctList.getInstance.LoadContact();
        }

        if (ConatctList.getInstance.ContactDone)
        {
            onDone();
        }
    }

    private void OnEnable()
    {
        ConatctList.onRefreshContact += onDone;
    }

    private void OnDisable()
    {
        ConatctList.onRefreshContact -= onDone;
    }

    public void changeInField(InputField input)
    {
        // Filtering is skipped while the spinner is visible, that is, before onDone has run.
        if (!loading.activeSelf)
        {
            foreach(GameObject obj in ContactCell)
            {
                if (input.text.Length > 0)
                {
                    obj.SetActive(obj.GetComponent<InviteCell>().userExist(input.text));
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (loading.activeSelf)
        {
            loading.transform.Rotate(Vector3.back, 3);
        }
    }
    public void ClosePanel()
    {
        SceneManager.LoadSceneAsync("LobiScene");
    }

    private void onLoadFailed(String reason)
    {
        NoRecord.SetActive(true);
        Result.text = "Fail :" + reason;
    }

    private void onDone()
    {
        loading.SetActive(false);
        Result.text = "Success";

        // Contact.json is read as an array whose entries have "name" and "mobile" fields.
        JSONNode myList1 = JSONNode.Parse(File.ReadAllText(Application.persistentDataPath + "/Contact.json"));
        for (int i = 0; i < myList1.Count; i++)
        {
            // A bad entry is skipped without stopping the remaining ones.
            try
            {
                JSONNode item = myList1[i];

                GameObject info = Instantiate(gameCell) as GameObject;

                info.transform.SetParent(container.transform);
                info.transform.localScale = new Vector3(1, 1, 1);
                info.transform.localPosition = new Vector3(0, 0, 0);

                info.GetComponent<InviteCell>().UpdateCell(((string)item["name"]), ((string)item["mobile"]));
                ContactCell.Add(info);
            }
            catch (Exception)
            {

            }
        }
    }
}
