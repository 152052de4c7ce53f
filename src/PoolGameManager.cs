/*
 * Keeps one instance of the signed-in user and the server's settings across scenes.
 * RefreshGameServer posts a form through WebRequestManager, and onVerification parses the reply.
 * apply then copies the reply's data into the fields, but only when its status is "OK". Every
 * reply, good or bad, ends in GameDelegate.userVerificationDone, carrying the message and whether
 * the data was applied.
 */
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Persistent singleton holding the signed-in user and the settings the server sends with the
/// user verification reply. RefreshGameServer asks for them again.
/// </summary>
public class PoolGameManager : MonoBehaviour
{
    public const string MAIN_LOBBY = "LobiScene";

    private static PoolGameManager _instance;
    public static PoolGameManager getInstance { get { return _instance; } }

    public User CurrentUser = new User();
    public User Opponent = new User();
    public Cue CurrentCue = new Cue();
    public string WelComeMessage = "";
    public JSONNode BonusRules;
    public JSONNode WhatsApp;
    public JSONNode Ad_Data;
    public bool Ad_Running;
    public string AdURL = "";
    public List<AdClass> AdArray = new List<AdClass>();
    public JSONNode GamePrice;
    public List<string> Payment_Price = new List<string>();
    public bool ChatOpen;
    public bool WhatAppOpen;
    public bool isChallenge;
    public string ChallengeInviteText = "";
    public List<string> ServerMessage = new List<string>();
    public int OpponentWaitingTimer;
    public string Challenger;
    public string ChallengerPrice;
    public int ExipreCueID;

    void Awake()
    {
        // A second copy destroys its own game object and returns, so the first instance and its
        // fields survive scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Posts USER_VERIFICATION for the signed-in USER_ID. The reply raises
    /// GameDelegate.onUserVerificationDone; only an OK reply changes anything here.
    /// </summary>
    public void RefreshGameServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("TAG", "USER_VERIFICATION");
        form.AddField("user_id", SecurePlayerPrefs.GetString("USER_ID"));
        WebRequestManager.getInstance.startRequest(form, onVerification);
    }

    void onVerification(bool ok, string response)
    {
        // When the request failed, the raw response text is what gets reported, and status stays
        // false.
        string message = response;
        bool status = false;
        if (ok)
        {
            try
            {
                JSONNode N = JSON.Parse(response);
                message = (string)N["message"] ?? "";
                // The && means apply runs only on an "OK" status. If parsing or apply throws, the
                // error is logged and status stays false; message keeps whatever was set before
                // the throw.
                status = (string)N["status"] == "OK" && apply(N["data"]);
            }
            catch (System.Exception e)
            {
                Debug.Log("USER_VERIFICATION: " + e.Message);
            }
        }
        // Raised once for every reply handled, whether it succeeded or not.
        GameDelegate.userVerificationDone(message, status);
    }

    bool apply(JSONNode d)
    {
        // Everything that can throw is read into locals first, so a bad reply changes nothing.
        JSONNode u = d["user"], c = u["cue"];
        User user = new User
        {
            ID = num(u["id"]), Name = u["name"], Mobile = u["mobile"], Coin = num(u["coin"]),
            DepositCoin = num(u["deposit_coin"]), Bonus = (string)u["bonus"] ?? "", Avatar = (string)u["avatar"] ?? "",
            RefralCode = u["refral_code"],
            CurrentCue = new Cue(num(c["stick"]), real(c["spin"]), real(c["power"]), real(c["aim"]),
                num(c["validity"]), num(c["rechrage"]))
        };
        int timer = num(d["opponent_waiting_timer"]), expire = num(d["expire_cue_id"]);
        List<string> prices = list(d["payment_price"]), messages = list(d["server_message"]);
        string room = d["invitation"]["room"];

        CurrentUser = user;
        CurrentCue = user.CurrentCue;
        WelComeMessage = d["welcome_message"];
        BonusRules = d["bonus_rules"];
        WhatsApp = d["whatsapp"];
        Ad_Data = d["ads"];
        // Each of these flags is true only for the exact string "1"; any other value gives false.
        Ad_Running = (string)d["ad_running"] == "1";
        AdURL = (string)d["ad_url"] ?? "";
        GamePrice = d["game_price"];
        Payment_Price = prices;
        ChatOpen = (string)d["chat_open"] == "1";
        WhatAppOpen = (string)d["whatsapp_open"] == "1";
        isChallenge = (string)d["challenge"] == "1";
        ChallengeInviteText = d["challenge_invite_text"];
        ServerMessage = messages;
        OpponentWaitingTimer = timer;
        Challenger = d["challenger"];
        ChallengerPrice = d["challenger_price"];
        ExipreCueID = expire;
        SecurePlayerPrefs.SetString("APP_DOWNLOAD_URL", (string)d["app_download_url"] ?? "");
        // An empty or missing room leaves the stored INVITEE_ID as it was.
        if (!string.IsNullOrEmpty(room))
        {
            SecurePlayerPrefs.SetString("INVITEE_ID", room);
        }
        return true;
    }

    static int num(JSONNode n)
    {
        // The invariant culture makes parsing the same on every phone. For example, "250" gives
        // 250. A value that is not a whole number throws, and onVerification catches it.
        return int.Parse((string)n, CultureInfo.InvariantCulture);
    }

    static float real(JSONNode n)
    {
        // With the invariant culture, "1.5" reads as 1.5 even where the phone's culture writes
        // decimals with a comma.
        return float.Parse((string)n, CultureInfo.InvariantCulture);
    }

    static List<string> list(JSONNode n)
    {
        List<string> l = new List<string>();
        // Copies each element's string in order, so an empty array gives an empty list.
        for (int i = 0; i < n.Count; i++)
        {
            l.Add(n[i]);
        }
        return l;
    }
}
