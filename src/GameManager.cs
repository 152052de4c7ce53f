/*
 * A singleton that persists across scenes, holds match settings, and builds Photon property tables
 * for turn-based play. Awake keeps the first instance and destroys later copies. The Update* and
 * FinishTurn methods write keys such as TURN_STATE, TURN and SENDER into the caller's Hashtable
 * and return that same table. UpdateGameTURN stamps a fresh random TurnID into SENDER.
 * UpdateTurnState and FinishTurn write only when SENDER and TURN still match this client's TurnID
 * and the given player, so a client can change turn state only for a turn it started.
 */
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameManager : MonoBehaviour
{
    // Singleton Instance
    private static GameManager _instance;
    public static GameManager getInstance { get { return _instance; } }

    public string LUDO_TEXT { set; get; }
    public string LUDO_GOLD_TEXT { set; get; }
    public string LUDO_PRIME_TEXT { set; get; }

    public bool LudoReady { set; get; }
    public bool LudoGoldReady { set; get; }
    public bool LudoPrimeReady { set; get; }
    public bool GameStart { set; get; }
    public bool isWinner { set; get; }
    public bool isGameOver { set; get; }
    public bool Multiplayer { set; get; }
    public string FeeKey { set; get; }
    public int GameState { set; get; }
    public string Winner { set; get; }
    public int Table { set; get; }
    public string ReMatchRoom { set; get; }
    public int TurnID { set; get; }

    /// <summary>
    /// Mode codes 0 to 5; nothing in this class reads them.
    /// </summary>
    public const int OFFLINE = 0;
    public const int ONLINE = 1;
    public const int PRIVATE_CREATE = 2;
    public const int PRIVATE_JOIN = 3;
    public const int REMATCH_CREATE = 4;
    public const int REMATCH_JOIN = 5;
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            TurnID = 0;
            FeeKey = "fee";
            _instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public Hashtable UpdateGameStatus(Hashtable properties, int value, int winner)
    {
        properties["TURN_STATE"] = (int)0;
        properties["GAME_STATE"] = (int)value;
        properties["WINNER"] = (int)winner;
        return properties;
    }

    public Hashtable UpdateGameTURN(Hashtable properties, int player)
    {
        // Random.Range with int arguments excludes the upper bound, so ids run from 0 to 9999998.
        getInstance.TurnID = UnityEngine.Random.Range(0, 9999999);

        properties["TURN_STATE"] = (int)1;
        properties["SENDER"] = (int)getInstance.TurnID;
        properties["TURN"] = (int)player;
        return properties;
    }

    public Hashtable UpdateTurnState(Hashtable properties, int state, int player)
    {
        // Both values are turned into strings before parsing, so any boxed number type in the
        // table compares correctly against the int TurnID and player.
        if (int.Parse("" + properties["SENDER"]) == getInstance.TurnID && int.Parse("" + properties["TURN"]) == player)
        {
            properties["TURN_STATE"] = (int)state;
        }
        return properties;
    }
    public Hashtable FinishTurn(Hashtable properties, int state, int canChange, int player, int foul, string playermesssage, string opponentmessage)
    {
        if (int.Parse("" + properties["SENDER"]) == getInstance.TurnID && int.Parse("" + properties["TURN"]) == player)
        {
            properties["TURN_STATE"] = (int)state;
            properties["FOUL"] = (int)foul;
            properties["CHANGE"] = (int)canChange;
            properties["PLAYER_MESSAGE"] = (string)playermesssage;
            properties["OPPONENT_MESSAGE"] = (string)opponentmessage;
        }
        return properties;
    }

    public Hashtable UpdateGameBREAK(Hashtable properties, bool isbreak)
    {
        properties["TURN_STATE"] = (int)0;
        // The flag is inverted: true stores 0 and false stores 1.
        properties["BREAK"] = isbreak ? (int)0 : (int)1;
        return properties;
    }
    public Hashtable UpdateGameBall_Type(Hashtable properties, int isbreak)
    {
        properties["TURN_STATE"] = (int)0;
        // Despite its name, the isbreak parameter carries the ball type value stored here.
        properties["BALL_TYPE"] = (int)isbreak;
        return properties;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
