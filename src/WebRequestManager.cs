using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Persistent singleton that posts forms to the game's server at URL and hands the reply back.
/// </summary>
public class WebRequestManager : MonoBehaviour
{
    public delegate void RequestData(bool status, string response);

    private static WebRequestManager _instance;
    public static WebRequestManager getInstance { get { return _instance; } }

    public string URL;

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
    /// Posts the form on a coroutine; callback gets (true, body) or (false, error) later.
    /// </summary>
    public void startRequest(WWWForm form, RequestData callback)
    {
        StartCoroutine(post(form, callback));
    }

    IEnumerator post(WWWForm form, RequestData callback)
    {
        UnityWebRequest req = UnityWebRequest.Post(URL, form);
        yield return req.SendWebRequest();
        if (req.error == null)
        {
            callback(true, req.downloadHandler.text);
        }
        else
        {
            callback(false, req.error);
        }
    }

    /// <summary>
    /// Analytics event; no analytics service is wired, so it is only logged.
    /// </summary>
    public void sendEventWithValue(string name, string value)
    {
        Debug.Log("event " + name + " = " + value);
    }
}
