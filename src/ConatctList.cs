using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Persistent singleton that copies the phone's contacts into Contact.json for InviteContact.
/// NoPermission stays true until the contacts were read.
/// </summary>
public class ConatctList : MonoBehaviour
{
    public delegate void RefreshContact();
    public static event RefreshContact onRefreshContact;

    private static ConatctList _instance;
    public static ConatctList getInstance { get { return _instance; } }

    public bool NoPermission = true;
    public bool ContactDone;
    private bool loading;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Reads the contacts on a later frame, never inside this call; onRefreshContact follows.
    /// </summary>
    public void LoadContact()
    {
        if (!loading)
        {
            loading = true;
            StartCoroutine(readContacts());
        }
    }

    IEnumerator readContacts()
    {
        yield return null;
        StringBuilder json = new StringBuilder("[");
        foreach (var c in Phone.ContactBook.Entries)
        {
            if (json.Length > 1)
            {
                json.Append(',');
            }
            json.Append("{\"name\":\"").Append(escape(c.Name)).Append("\",\"mobile\":\"").Append(escape(c.Mobile)).Append("\"}");
        }
        File.WriteAllText(Application.persistentDataPath + "/Contact.json", json.Append(']').ToString());
        loading = false;
        ContactDone = true;
        NoPermission = false;
        if (onRefreshContact != null)
        {
            onRefreshContact();
        }
    }

    static string escape(string s)
    {
        return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
}
