/*
 * Holds the state of one turn and shows it in debug text fields: its ID, state, foul, break flag,
 * messages, and the current and previous player IDs. UpdateStatus writes these values into a
 * Photon room property table, and UpdateToPhoton pushes that table to the current room.
 * StateToDevice reads the same keys back on a receiving device, and CopyFrom mirrors another Turn.
 * init, UpdateTurn, haveFoul, StateToDevice and CopyFrom all redraw through Show.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Photon.Pun;
using Hashtable = ExitGames.Client.Photon.Hashtable;
public class Turn : MonoBehaviour
{
    int turnID;
    TurnState State;
    int previousPlayerTurn;
    int currentPlayerTurn;
    bool foul;
    /// <summary>
    /// Set only through isChange and read through isTurnChange; it is never written to the room
    /// properties.
    /// </summary>
    bool canChange;
    bool isBreak;
    string OpponentMessage;
    string PlayerMessage;

    public Text turnText;
    public Text StateText;
    public Text FoulText;
    public Text MessageText;
    public Text CurrentTurn;
    public Text prevousTurn;

    public void init(int turnID, int pre, int next, bool foul, string opp_msg, string ply_msg)
    {
        this.turnID = turnID;
        this.previousPlayerTurn = pre;
        this.currentPlayerTurn = next;
        this.foul = foul;
        this.OpponentMessage = opp_msg;
        this.PlayerMessage = ply_msg;
        // A new turn always starts in Waiting, whatever state the previous turn ended in.
        this.State =TurnState.Waiting;
        Show();
    }

    public void UpdateTurn(TurnState state)
    {
        State = state;
        Show();
    }

    public void haveBreak(bool bre)
    {
        isBreak = bre;
    }

    public bool isBreaking()
    {
        return isBreak;
    }

    public void haveFoul(bool foul, string opp_msg, string ply_msg)
    {
        this.foul = foul;
        this.OpponentMessage = opp_msg;
        this.PlayerMessage = ply_msg;
        Show();
    }

    public void isChange(bool c)
    {
        canChange = c;

    }

    void Show()
    {
        turnText.text = "Turn ID:"+ turnID;
        StateText.text = "Turn State :" + State;
        FoulText.text = "FOul " + foul.ToString();
        MessageText.text = "Reason : "+ PlayerMessage;
        // Shows My when the stored player ID equals the current user's ID, and OPPONENT otherwise.
        CurrentTurn.text = "Current Turn:" + (currentPlayerTurn == PoolGameManager.getInstance.CurrentUser.ID ? "My" : "OPPONENT");
        prevousTurn.text = "Previous Turn:" + (previousPlayerTurn == PoolGameManager.getInstance.CurrentUser.ID ? "My" : "OPPONENT");
    }
    public void UpdateToPhoton() {
        // Nothing is sent unless the client is connected and ready. The room's current property
        // table goes through UpdateStatus and is then set back as a whole.
        if (PhotonNetwork.IsConnectedAndReady) {
            PhotonNetwork.CurrentRoom.SetCustomProperties(UpdateStatus(PhotonNetwork.CurrentRoom.CustomProperties));
        }
    }

    public Hashtable UpdateStatus(Hashtable properties)
    {
        properties["SENDER"] = PoolGameManager.getInstance.CurrentUser.ID;
        properties["TURN_ID"] = turnID;
        properties["TURN_STATE"] = (int)State;
        // Booleans travel as 1 or 0 and State as its integer value, matching the parsing in
        // StateToDevice.
        properties["FOUL"] = foul ? 1 : 0;
        properties["BREAK"] = isBreak ? 1 : 0;
        properties["PLAYER_MESSAGE"] = PlayerMessage;
        properties["OPPONENT_MESSAGE"] = OpponentMessage;
        properties["CURRENT_TURN"] = currentPlayerTurn;
        properties["PREVIOUS_TURN"] = previousPlayerTurn;
        return properties;
    }

    public void StateToDevice(Hashtable properties)
    {
        try
        {
            // Each value is turned into a string and parsed, so both int and string properties
            // work. A missing key becomes an empty string, which makes int.Parse throw.
            turnID = int.Parse(properties["TURN_ID"]+"");
            State = (TurnState)int.Parse(properties["TURN_STATE"] + "");
            // A FOUL value of 1 gives true; any other number gives false.
            foul = (int.Parse(properties["FOUL"] + "") == 1 ? 1 : 0) == 1;
            isBreak = (int.Parse(properties["BREAK"] + "") == 1 ? 1 : 0) == 1;
            PlayerMessage = properties["PLAYER_MESSAGE"]+"";
            OpponentMessage = properties["OPPONENT_MESSAGE"]+"";
            currentPlayerTurn = int.Parse(properties["CURRENT_TURN"]+"");
            previousPlayerTurn = int.Parse(properties["PREVIOUS_TURN"]+"");
        }catch(System.Exception e) { }
        Debug.Log("SSS " + turnID);
        Show();
    }

    public int getTurnID()
    {
        return turnID;
    }
    public TurnState getTurnState()
    {
        return State;
    }
    public bool isFoul()
    {
        return foul;
    }
    public bool isTurnChange()
    {
        return canChange;
    }
    public int getCurrentTurn()
    {
        return currentPlayerTurn;
    }
    public int getPreviousTurn()
    {
        return previousPlayerTurn;
    }

    public string getOpponentMessage() {
        return OpponentMessage;
    }
    public string getPlayerMessage() {
        return PlayerMessage;
    }

    /// <summary>
    /// Copies every field except isBreak and canChange, which keep their current values.
    /// </summary>
    public void CopyFrom(Turn s)
    {
        Debug.Log("copy from servr "+s.turnID);
        turnID = s.turnID;
        State = s.State;
        foul = s.foul;
        PlayerMessage = s.PlayerMessage;
        OpponentMessage = s.OpponentMessage;
        currentPlayerTurn = s.currentPlayerTurn;
        previousPlayerTurn = s.previousPlayerTurn;
        Show();
    }
}
