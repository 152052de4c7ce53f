/*
 * Tests the path from picking a fee to sitting at a table. BetButtons, BetPanel and GameType set
 * the static fee, prize and table kind. Match then builds the matchmaking screen and
 * PhotonController against a simulated Photon server and backend, and the asserts read private
 * fields through reflection. Other and Props seed rooms and players the way another device would,
 * so a test can start from an empty lobby, a waiting table, a stale table of its own or an
 * invitation. In these asserts table 1 is a random game, 2 creates a private table, 3 joins by
 * code and 4 follows an accepted invitation. Later tests cover challenges, cue recharge and turn
 * state carried in room properties.
 */
using System;
using System.Linq;
using System.Reflection;
using CaltaTia;
using Photon.Pun;
using Photon.Realtime;
using ProPool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MatchTests : GameTest
{
    /// <summary>
    /// Set by Match. The quit-button test destroys its GameObject to show that a static event no
    /// longer reaches it.
    /// </summary>
    PhotonController pc;

    public MatchTests()
    {
        // xUnit builds a new instance for each test, so these shared statics are reset every time:
        // no fee or prize, a one-to-one game and side 0 to play.
        GameConstantData.entryFee = GameConstantData.winingAmount = 0;
        GameConstantData.GameType = GameConstantData.OneToOne;
        Billiard.SideToPlay = 0;
    }

    /// <summary>
    /// Finds an instance field, public or private, on the runtime type. A wrong name gives null, so
    /// the helpers below throw instead of reading a wrong value.
    /// </summary>
    static FieldInfo Fld(object o, string f) => o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    static T Get<T>(object o, string f) => (T)Fld(o, f).GetValue(o);
    static string Txt(object o, string f) => Get<Text>(o, f).text;
    static bool On(object o, string f) => Get<GameObject>(o, f).activeSelf;
    /// <summary>
    /// The opponent record on the search screen. Its Name reads "Searching" until someone joins and
    /// "User not found" once the wait runs out.
    /// </summary>
    static WaitingPlayerClasss Opp(SearchScript s) => Get<WaitingPlayerClasss>(s, "opponentClass");
    /// <summary>
    /// Player properties as a remote device publishes them. The asserts expect the picture
    /// "AVTAR-2" to come out as Pic "2".
    /// </summary>
    static Hashtable Props(string name, int coin) => new Hashtable { { "DISPLAY_NAME", name }, { "COIN", coin }, { "PLAYER_PIC", "AVTAR-2" } };
    // A table as another phone's PhotonController creates it (CreateRoomProperties), all listed in the lobby.
    static Room Other(string room, string key, int fee, string nick, Hashtable player)
    {
        // key is the fee's property name: "fee" for random and code tables, "entry" for the
        // challenge table here. nick is the creator's user id, which the own-table test sets to
        // this device's 101.
        var p = new Hashtable { { key, fee }, { "GAME_STATE", 1 }, { "WINNER", -1 }, { "TURN", 0 }, { "FOUL", 0 }, { "BREAK", 0 } };
        return PhotonServer.AddRoom(room, p, p.Keys.Cast<string>().ToArray(), nick, player);
    }
    static int Table => GameManager.getInstance.Table;

    static Challenge_Script Challenges(Challenge_Script c)
    {
        // Gives the list a ChallengePlayerPanel object as its row template. The asserts then count
        // rows under the list's container.
        c.cell = SceneBuilder.Build<ChallengePlayerPanel>().gameObject;
        return c;
    }

    // PhotonGame's matchmaking screen (its challenge list hidden), then PhotonController, run until Photon is quiet.
    SearchScript Match()
    {
        var s = SceneBuilder.Build<SearchScript>(x =>
        {
            // The list starts hidden, so tests can check that only a pending challenge or a
            // timed-out search shows it. The private-table popup is supplied because the code and
            // private-table tests read it.
            Challenges(Get<Challenge_Script>(x, "challengeList")).gameObject.SetActive(false);
            Fld(x, "PrivateTablePopUp").SetValue(x, SceneBuilder.Build<PrivateTable>().gameObject);
        });
        // PhotonController is built after the screen whose fields it fills. Settle lets the
        // connect, lobby and room steps finish before the test looks.
        pc = SceneBuilder.Build<PhotonController>();
        EngineHost.Settle();
        return s;
    }

    /// <summary>
    /// Bet buttons with a cell template. The first two tests find two cells: the first open, the
    /// second covered in a one-to-one game.
    /// </summary>
    static BetButtons Bets() => SceneBuilder.Build<BetButtons>(b => b.cell = SceneBuilder.Build<BetButtonCell>().gameObject);
    static BetButtonCell Cell(BetButtons b, int i) => b.container.GetChild(i).GetComponent<BetButtonCell>();

    // The fee buttons are named by their amounts, as in the scene.
    static BetPanel Panel() => SceneBuilder.Build<BetPanel>(p =>
    {
        foreach (var f in typeof(BetPanel).GetFields().Where(f => f.Name.StartsWith("click")))
        {
            var g = (GameObject)f.GetValue(p);
            // "click500Select" has 14 characters. Dropping the 5 of "click" and the 6 of "Select"
            // leaves Substring(5, 3), which is "500".
            g.name = f.Name.Substring(5, f.Name.Length - 11);
            g.AddComponent<Button>();
            g.AddComponent<Image>();
        }
    });

    [Fact]
    public void BetButtonsListOpenAndCoveredTablesAndPlayTheChosenFee()
    {
        Verify();
        var b = Bets();
        BetButtonCell open = Cell(b, 0), shut = Cell(b, 1);
        Assert.Equal(2, b.container.childCount);
        // The open cell offers a fee of 50 to win 90, which is 1.8 times the fee.
        Assert.Equal((true, false, "Open all day", "₹50", "₹90"),
            (open.PlayNowBtn.activeSelf, open.Cover.activeSelf, open.CloseText.text, open.EntryFee.text, open.WinAmount.text));
        Assert.Equal((false, true, "Opens at 8 PM", "₹180"), (shut.PlayNowBtn.activeSelf, shut.Cover.activeSelf, shut.CloseText.text, shut.WinAmount.text));
        shut.clickOnCell();
        // Clicking a covered table loads no scene.
        Assert.Equal("", Scene);
        open.clickOnCell();
        // An open one-to-one table stores its fee and win, picks table 1 and loads the matchmaking
        // scene.
        Assert.Equal((50, 90, 1, "PhotonGame"), (GameConstantData.entryFee, GameConstantData.winingAmount, Table, Scene));
        // A fee that is not a multiple of five wins whole coins.
        VerifyWith("\"price\":\"50\"", "\"price\":\"12\"");
        Reopen(b);
        EngineHost.Frame();
        Cell(b, 0).clickOnCell();
        // At the same 1.8 ratio, 12 would win 21.6. The expected prize is the whole 21.
        Assert.Equal((12, 21), (GameConstantData.entryFee, GameConstantData.winingAmount));
    }

    [Fact]
    public void BetButtonsOpenEveryPrivateTableButOnlyWithinTheBalance()
    {
        Verify();
        GameConstantData.GameType = GameConstantData.Private;
        // With no coin and 80 in deposit, the 50 table is within reach and the second cell's fee
        // is not.
        PoolGameManager.getInstance.CurrentUser.Coin = 0;
        PoolGameManager.getInstance.CurrentUser.DepositCoin = 80;
        var b = Bets();
        // In a private game the second cell is playable, although it is covered in one-to-one.
        Assert.True(Cell(b, 1).PlayNowBtn.activeSelf);
        Cell(b, 1).clickOnCell();
        // A refused click shows the balance popup and leaves both the fee and the scene unset.
        Assert.Equal(("You don't have enough balence to play game.", "", 0), (Popup, Scene, GameConstantData.entryFee));
        Cell(b, 0).clickOnCell();
        Assert.Equal((50, 2, "PhotonGame"), (GameConstantData.entryFee, Table, Scene));
    }

    [Fact]
    public void BetPanelPicksFeeAndTokenThenPlaysJoinsCreatesOrCloses()
    {
        Verify();
        var p = Panel();
        Assert.Equal(("Entry Fee:50", "Winning Amt:90", true), (p.BetAmount.text, p.WinAmount.text, p.TableTypePanel.activeSelf));
        // 500 at the 1.8 ratio wins 900. The panel writes that prize straight to the static.
        p.ClickOnButton(p.click500Select);
        Assert.Equal(("Entry Fee:500", "Winning Amt:900", 900), (p.BetAmount.text, p.WinAmount.text, GameConstantData.winingAmount));
        var token = new GameObject("3");
        token.AddComponent<Image>();
        // The token's object name gives the limit, so the object named "3" sets a limit of 3.
        p.ClickOnTokenButton(token);
        Assert.Equal(3, GameConstantData.TokenLimit);
        p.clicktoPlay();
        Assert.Equal((500, "PhotonGame"), (GameConstantData.entryFee, Scene));
        // Joining keeps the chosen fee, stores JOIN_TABLE and goes straight to the game scene.
        p.JoinTableAction();
        Assert.Equal((500, "JOIN_TABLE", "GameScene"), (GameConstantData.entryFee, SecurePlayerPrefs.GetString("PRIVATE_TABLE_TYPE"), Scene));
        // Creating picks table 2 and hides the table-type choice.
        p.CreateTable();
        Assert.Equal((2, false), (Table, p.TableTypePanel.activeSelf));
        // Joining by code picks table 3 and clears fee and win. The joined room supplies them
        // later, as the code-join test shows with a prize of 21.
        p.joinTable();
        Assert.Equal((3, 0, 0, "PhotonGame"), (Table, GameConstantData.entryFee, GameConstantData.winingAmount, Scene));
        SecurePlayerPrefs.SetString("GAME_TYPE", "PRIVATE");
        // Closing clears the stored game type and returns to the lobby scene.
        p.ClosedPanelAction();
        Assert.Equal(("", "LobiScene"), (SecurePlayerPrefs.GetString("GAME_TYPE"), Scene));
    }

    [Fact]
    public void BetPanelWithoutTheBalanceGoesToPaymentAfterThePopupAndJoinsWithNoFee()
    {
        Verify();
        var p = Panel();
        p.ClickOnButton(p.click1000Select);
        p.clicktoPlay();
        Assert.Equal("You don't have enough balence to play game.", Popup);
        // The payment page waits about a second after the popup: no scene at 0.9 s, PaymentPage by
        // 1.1 s.
        EngineHost.Run(0.9f);
        Assert.Equal("", Scene);
        EngineHost.Run(0.2f);
        Assert.Equal(("PaymentPage", 0), (Scene, GameConstantData.entryFee));
        // Joining after the refusal still stores no fee.
        p.JoinTableAction();
        Assert.Equal(0, GameConstantData.entryFee);
        // Re-enabling the panel resets its label to 50, even though 1000 had been chosen.
        p.gameObject.SetActive(false);
        p.gameObject.SetActive(true);
        Assert.Equal("Entry Fee:50", p.BetAmount.text);
    }

    [Fact]
    public void GameTypeTakesFeeAndPrizeFromItsLabels()
    {
        // Fee and prize are parsed from the two label texts.
        SceneBuilder.Build<GameType>(t => { t.EntryFee.text = "100"; t.winnerCoin.text = "180"; }).selectCoin();
        Assert.Equal((100, 180, "GameScene"), (GameConstantData.entryFee, GameConstantData.winingAmount, Scene));
    }

    [Fact]
    public void AcceptedInvitationJoinsTheInvitersTableAndDeclineHidesThePanel()
    {
        // With the reply's room set to 9001, Other then creates that room with a 100 fee under
        // "entry", as the inviter's table.
        VerifyWith("\"room\":\"\"", "\"room\":\"9001\"");
        SecurePlayerPrefs.SetInt("CHALLENGE_GAME", 1);
        Other("9001", "entry", 100, "202", Props("ravi", 900));
        SceneBuilder.Build<InviationPanel>().acceptAction();
        Assert.Equal((4, GameConstantData.Private, "PhotonGame"), (Table, GameConstantData.GameType, Scene));
        // Accepting clears the pending-challenge flag and sets INVITATION_PANEL.
        Assert.Equal((0, 1), (SecurePlayerPrefs.GetInt("CHALLENGE_GAME"), SecurePlayerPrefs.GetInt("INVITATION_PANEL")));
        var s = Match();
        // Once the invitation's room is joined, the invitation is deleted for user 101.
        Assert.Equal("101", Sent("DELETE_INVIATION")["user_id"]);
        // The fee label shows twice the table fee, so the 100 table gives "200".
        Assert.Equal(("9001", "ravi", "200"), (PhotonNetwork.CurrentRoom.Name, Opp(s).Name, Txt(s, "Fee")));
        var other = SceneBuilder.Build<InviationPanel>();
        // Declining hides that panel and sends a DELETE_INVIATION of its own, so two are sent in
        // all.
        other.declineAction();
        Assert.False(other.gameObject.activeSelf);
        EngineHost.Settle();
        Assert.Equal(2, Server.Received.Count(f => f["TAG"] == "DELETE_INVIATION"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnInvitationWhoseTableIsGoneCreatesOneAndChallengesTheInviterBack()
    {
        // The stored invitee id names room 9001, but no such room exists, so accepting falls back
        // to creating a table.
        VerifyWith("\"challenger\":\"\",\"challenger_price\":\"\"", "\"challenger\":\"202\",\"challenger_price\":\"100\"");
        SecurePlayerPrefs.SetString("INVITEE_ID", "9001");
        SceneBuilder.Build<InviationPanel>().acceptAction();
        Match();
        var room = Assert.Single(PhotonServer.Rooms);
        var f = Sent("INVITE_CHALLENGE");
        // The new room's name goes back to challenger 202 at price 100. Its fee is stored under
        // "fee".
        Assert.Equal(("202", "100", room.Name), (f["opponent_id"], f["price"], f["room"]));
        Assert.Equal(100, room.CustomProperties["fee"]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APendingChallengeCreatesATableAndChallengesAnOnlinePlayerToIt()
    {
        Verify();
        // With the pending-challenge flag set, even the open one-to-one cell picks table 2, keeps
        // the fee under "entry" and stores CREATE_TABLE.
        SecurePlayerPrefs.SetInt("CHALLENGE_GAME", 1);
        Cell(Bets(), 0).clickOnCell();
        Assert.Equal((2, "entry", "CREATE_TABLE"), (Table, GameManager.getInstance.FeeKey, SecurePlayerPrefs.GetString("PRIVATE_TABLE_TYPE")));
        var s = Match();
        var room = Assert.Single(PhotonServer.Rooms);
        Assert.Equal(50, room.CustomProperties["entry"]);
        var list = Get<Challenge_Script>(s, "challengeList");
        // Creating the room makes the hidden challenge list visible and fetches free players at
        // the 50 price.
        Assert.True(list.gameObject.activeSelf);
        Assert.Equal(("Challenge a friend", "50"), (list.InviteMessage.text, Sent("FREE_USER")["price"]));
        // Row 1 is the second of the two players, shown with the sprite "4".
        var row = list.container.GetChild(1).GetComponent<ChallengePlayerPanel>();
        Assert.Equal((2, "sara", "4"), (list.container.childCount, row.Name.text, row.Pic.sprite.name));
        row.challengeAction();
        EngineHost.Settle();
        var f = Sent("INVITE_CHALLENGE");
        // The invite pairs user 101 with the chosen player 103 and names the created room.
        Assert.Equal(("101", "103", "50", room.Name), (f["user_id"], f["opponent_id"], f["price"], f["room"]));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChallengeListShowsTheServersRefusalAndStopsAtABadRow()
    {
        Verify();
        var c = Challenges(SceneBuilder.Build<Challenge_Script>());
        Server.SetReply("FREE_USER", "{\"status\":\"ERROR\",\"message\":\"No players online\"}");
        c.loadContent("R1");
        EngineHost.Settle();
        // An ERROR status shows the server's message and builds no rows.
        Assert.Equal(("No players online", 0), (Popup, c.container.childCount));
        // The second entry has no id. Only the row before it is built, so the valid third entry is
        // never reached.
        Server.SetReply("FREE_USER", "{\"status\":\"OK\",\"data\":[{\"id\":\"102\",\"name\":\"amit\"},{\"name\":\"x\"},{\"id\":\"104\",\"name\":\"y\"}]}");
        c.loadContent("R1");
        EngineHost.Settle();
        Assert.Equal("amit", Assert.Single(c.container.Cast<Transform>()).GetComponent<ChallengePlayerPanel>().Name.text);
    }

    [Fact]
    public void ChallengeFrndAsksForACodeAndItsCloseButtonOpensTheQuitPanel()
    {
        // The input field is added and the quit panel hidden before the first frame runs the
        // component's start-up.
        var c = SceneBuilder.Build<ChallengeFrnd>(x => { x.EnterCodeTextField.AddComponent<InputField>(); x.QuitGamePanel.SetActive(false); });
        EngineHost.Frame();
        Assert.False(c.loadingPanel.activeSelf);
        // An empty code fails with a popup; a filled-in code passes.
        Assert.False(c.validateField());
        Assert.Equal("Please enter table code.", Popup);
        c.EnterCodeTextField.GetComponent<InputField>().text = "7002";
        Assert.True(c.validateField());
        // The close button opens the quit panel and leaves this screen active beneath it.
        c.CloseBtn.GetComponent<Button>().onClick.Invoke();
        Assert.Equal((true, true), (c.QuitGamePanel.activeSelf, c.gameObject.activeSelf));
    }

    [Fact]
    public void ARandomTableFoundEmptyIsCreatedTheGameStartsWhenAPlayerJoinsAndLeavingReturnsToTheLobby()
    {
        Verify();
        // Table 1 with a 50 fee in an empty lobby: matchmaking creates the room itself.
        GameManager.getInstance.Table = 1;
        GameConstantData.entryFee = 50;
        var s = Match();
        var room = Assert.Single(PhotonServer.Rooms);
        Assert.Equal((50, "Game ID : " + room.Name, "Searching"), (room.CustomProperties["fee"], Txt(s, "TableID"), Opp(s).Name));
        // The joiner's properties fill the opponent slot. The fee label then shows "100" for the
        // 50 table.
        PhotonServer.JoinOther("202", Props("ravi", 900));
        EngineHost.Settle();
        Assert.Equal(("ravi", "2", true, "100"), (Opp(s).Name, Opp(s).Pic, On(s, "PlayButton"), Txt(s, "Fee")));
        // Once two players are seated, the fee display appears and the room is closed to others.
        Assert.Equal((true, false), (Get<FeeController>(s, "FeeObject").gameObject.activeSelf, room.IsOpen));
        // Escape, then just over a second, leaves the room, disconnects and loads the lobby.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(1.1f);
        EngineHost.Settle();
        Assert.Equal(("LobiScene", false), (Scene, PhotonNetwork.IsConnected));
        Assert.Empty(EngineHost.Errors);
        // Once the scene's controller is destroyed, it no longer hears the quit button.
        UnityEngine.Object.Destroy(pc.gameObject);
        EngineHost.Frame();
        int left = 0;
        // The test watches the static event directly. Unsubscribing before the assert keeps the
        // counter out of later tests.
        PhotonController.LeavingGame count = () => left++;
        PhotonController.onLeavingGame += count;
        SceneBuilder.Build<QuitGameScript>().Yes();
        PhotonController.onLeavingGame -= count;
        Assert.Equal(0, left);
    }

    [Fact]
    public void ARandomTableWaitingWithTheSameFeeIsJoined()
    {
        Verify();
        GameManager.getInstance.Table = 1;
        GameConstantData.entryFee = 50;
        // Room A's fee of 100 differs from the chosen 50, so B is joined. No new room is made and
        // the count stays at 2.
        Other("A", "fee", 100, "203", Props("sara", 900));
        Other("B", "fee", 50, "202", Props("ravi", 900));
        var s = Match();
        Assert.Equal((2, "B", "ravi", "100"), (PhotonServer.Rooms.Count, PhotonNetwork.CurrentRoom.Name, Opp(s).Name, Txt(s, "Fee")));
    }

    [Fact]
    public void ATableOfMyOwnFromAnotherPhoneIsLeftForTheLobby()
    {
        Verify();
        GameManager.getInstance.Table = 1;
        GameConstantData.entryFee = 50;
        // The room's creator id 101 is this device's user, so matchmaking refuses the room with a
        // message and returns to the lobby instead of waiting there.
        Other("C", "fee", 50, "101", Props("rahul", 750));
        var s = Match();
        Assert.Equal(("You are already connected with game.", "Searching", "LobiScene"), (Txt(s, "MessageJoin"), Opp(s).Name, Scene));
    }

    [Fact]
    public void WithNoOpponentByTheWaitingTimerChallengesAreOfferedAndARefusedOneLeavesForTheLobby()
    {
        Verify();
        GameManager.getInstance.Table = 1;
        GameConstantData.entryFee = 50;
        var s = Match();
        // Escape during the search does not leave: 28 s later the player is still in the room and
        // no scene has loaded.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(28);
        Assert.Equal(("Searching", false, true, ""), (Opp(s).Name, On(s, "ChallengeButton"), PhotonNetwork.InRoom, Scene));
        // By 30.5 s the wait has ended. The opponent slot says "User not found" with picture "0",
        // the challenge button appears and play stays hidden.
        EngineHost.Run(2.5f);
        Assert.Equal(("User not found", "0", true, false), (Opp(s).Name, Opp(s).Pic, On(s, "ChallengeButton"), On(s, "PlayButton")));
        // The countdown circle is hidden once the wait is over.
        Assert.False(pc.TimeCircleImage.gameObject.activeSelf);
        // Opening challenges shows two free players and hides the button that opened them.
        s.showChallenge();
        EngineHost.Settle();
        var list = Get<Challenge_Script>(s, "challengeList");
        Assert.Equal((true, false, 2), (list.gameObject.activeSelf, On(s, "ChallengeButton"), list.container.childCount));
        Server.SetReply("INVITE_CHALLENGE", "{\"status\":\"ERROR\",\"message\":\"Offline\"}");
        list.container.GetChild(0).GetComponent<ChallengePlayerPanel>().challengeAction();
        EngineHost.Settle();
        // A refused invite names the first player, 102, and this table's RoomID, then asks the
        // player to pick someone else.
        Assert.Equal(("User Not Found, Please Challenge Other Online Players.", "102", PhotonController.RoomID),
            (Popup, Sent("INVITE_CHALLENGE")["opponent_id"], Sent("INVITE_CHALLENGE")["room"]));
        // Dismissing the popup leads to the lobby after about a second.
        PopUpController.getInstance.ClickOkay();
        EngineHost.Run(1.1f);
        EngineHost.Settle();
        Assert.Equal("LobiScene", Scene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APrivateTableShowsItsCodeUntilAFriendJoins()
    {
        Verify();
        // Table 2 creates a private room whose code is its own name. The name starts with the
        // creator's id 101, and no countdown is shown.
        GameManager.getInstance.Table = 2;
        GameConstantData.entryFee = 100;
        var s = Match();
        var room = Assert.Single(PhotonServer.Rooms);
        var popup = Get<GameObject>(s, "PrivateTablePopUp");
        Assert.Equal((true, room.Name, 100, false), (popup.activeSelf, popup.GetComponent<PrivateTable>().TableCode.text,
            room.CustomProperties["fee"], pc.TimeCircleImage.gameObject.activeSelf));
        Assert.StartsWith("101", room.Name);
        // A friend joining hides the code popup. The fee label shows "200" for the 100 table.
        PhotonServer.JoinOther("202", Props("ravi", 900));
        EngineHost.Settle();
        Assert.Equal((false, "ravi", "200"), (popup.activeSelf, Opp(s).Name, Txt(s, "Fee")));
    }

    [Fact]
    public void JoiningByCodeRefusesAWrongCodeAndAFeeAboveTheBalanceAndJoinsAGoodOne()
    {
        Verify();
        // Table 3 opens the code-entry popup. Room 7001 asks 1000 and room 7002 asks 12.
        GameManager.getInstance.Table = 3;
        Other("7001", "fee", 1000, "202", Props("ravi", 2000));
        Other("7002", "fee", 12, "203", Props("sara", 900));
        var s = Match();
        var join = Get<GameObject>(s, "PrivateJoinTablePopUp");
        Assert.True(join.activeSelf);
        // Each try types a code into the screen's own field, joins through the controller and
        // reads the message line after Photon settles.
        string Try(string code)
        {
            var field = Get<InputField>(s, "TableName");
            field.text = code;
            pc.joinTable(field);
            EngineHost.Settle();
            return Txt(s, "MessageJoin");
        }
        // Code 7009 matches no room, and 7001's fee is above the test user's balance.
        Assert.Equal("Entered Room ID is not correct. Please try again", Try("7009"));
        Assert.Equal("You do not have enough coin to join this room.", Try("7001"));
        Try("7002");
        // Joining 7002 takes the room's 12 fee: the label shows 24 and the prize is 21, as on the
        // 12 bet button.
        Assert.Equal(("7002", "Game ID : 7002", "sara", "24", false, 21, "7002"), (PhotonNetwork.CurrentRoom.Name, Txt(s, "TableID"),
            Opp(s).Name, Txt(s, "Fee"), join.activeSelf, GameConstantData.winingAmount, PhotonController.RoomID));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RechargePanelRechargesTheExpiredCueOrCancelsToTheDefaultOne()
    {
        Verify();
        var r = SceneBuilder.Build<RechargePanel>();
        // The second argument is the bonus price written into the message.
        r.initCue(1, 50);
        Assert.Equal("Your cue is out of charge.\nRecharge now for 50 bonus coin.", r.Message.text);
        Server.SetReply("RECHARGE_CUE", "{\"status\":\"OK\",\"message\":\"Cue recharged\"}");
        r.RechargeCue();
        // Waits for the OK reply to raise the user's cue validity to 30.
        EngineHost.RunUntil(() => PoolGameManager.getInstance.CurrentUser.CurrentCue.validity == 30);
        // The request carries cue 2 and user 101.
        Assert.Equal(("2", "101"), (Sent("RECHARGE_CUE")["cue_id"], Sent("RECHARGE_CUE")["user_id"]));
        EngineHost.Settle();
        Assert.False(r.gameObject.activeSelf);
        Cue table = null;
        // Cancel raises onUpdateCue with the user's own cue object, reset to stick 0.
        Action<Cue> h = c => table = c;
        BaseGameManager.onUpdateCue += h;
        r.gameObject.SetActive(true);
        r.cancel();
        BaseGameManager.onUpdateCue -= h;
        Assert.Equal(0, table.Stick);
        Assert.Same(PoolGameManager.getInstance.CurrentUser.CurrentCue, table);
        EngineHost.Settle();
        Assert.False(r.gameObject.activeSelf);
    }

    [Fact]
    public void RechargeRefusedShowsTheMessageAndCancelOnTheOpponentsTurnKeepsTheTableCue()
    {
        Verify();
        // A refused recharge shows the server's message, leaves the validity at 10 and keeps the
        // panel open.
        Server.SetReply("RECHARGE_CUE", "{\"status\":\"ERROR\",\"message\":\"Not enough bonus\"}");
        var r = SceneBuilder.Build<RechargePanel>();
        r.RechargeCue();
        EngineHost.Settle();
        Assert.Equal(("Not enough bonus", 10, true), (Popup, PoolGameManager.getInstance.CurrentUser.CurrentCue.validity, r.gameObject.activeSelf));
        // On side 1's turn, cancel raises no cue update and the stick stays 0.
        Billiard.SideToPlay = 1;
        bool changed = false;
        Action<Cue> h = c => changed = true;
        BaseGameManager.onUpdateCue += h;
        r.cancel();
        BaseGameManager.onUpdateCue -= h;
        Assert.Equal((false, 0), (changed, PoolGameManager.getInstance.CurrentUser.CurrentCue.Stick));
    }

    [Fact]
    public void ATurnTravelsThroughTheRoomPropertiesAndOnlyItsSenderUpdatesIt()
    {
        Verify();
        Turn mine = SceneBuilder.Build<Turn>(), seen = SceneBuilder.Build<Turn>();
        // mine fills in its turn state. UpdateStatus writes it into a fresh Hashtable, and
        // StateToDevice reads it back on the second Turn, much as a room property update would
        // carry it.
        mine.init(7, 202, 101, true, "Opponent fouled", "You fouled");
        mine.haveBreak(true);
        mine.UpdateTurn(TurnState.Playing);
        seen.StateToDevice(mine.UpdateStatus(new Hashtable()));
        // The second Turn's labels show what arrived: turn 7, Playing, the foul, its reason and
        // whose turn it is now and was before.
        Assert.Equal(("Turn ID:7", "Turn State :Playing", "FOul True", "Reason : You fouled", "Current Turn:My", "Previous Turn:OPPONENT"),
            (seen.turnText.text, seen.StateText.text, seen.FoulText.text, seen.MessageText.text, seen.CurrentTurn.text, seen.prevousTurn.text));
        Assert.True(seen.isBreaking());

        var gm = GameManager.getInstance;
        // UpdateGameTURN starts turn state 1 for player 101 and stamps it with this manager's
        // TurnID as SENDER.
        var room = gm.UpdateGameTURN(new Hashtable(), 101);
        Assert.Equal((1, gm.TurnID, 101), (room["TURN_STATE"], room["SENDER"], room["TURN"]));
        gm.UpdateTurnState(room, 2, 101);
        Assert.Equal(2, room["TURN_STATE"]);
        // Updates naming player 202 leave the table alone: the state stays 2 and no FOUL is
        // written.
        gm.UpdateTurnState(room, 1, 202);
        gm.FinishTurn(room, 3, 1, 202, 1, "p", "o");
        Assert.Equal((2, false), (room["TURN_STATE"], room.ContainsKey("FOUL")));
        // From player 101, FinishTurn writes state 3 with its foul, change flag and both messages.
        gm.FinishTurn(room, 3, 1, 101, 1, "p", "o");
        Assert.Equal((3, 1, 1, "p", "o"), (room["TURN_STATE"], room["FOUL"], room["CHANGE"], room["PLAYER_MESSAGE"], room["OPPONENT_MESSAGE"]));
        // With SENDER set to another TurnID, even player 101's updates are ignored, and state 3
        // with foul 1 remains.
        room["SENDER"] = gm.TurnID + 1;
        gm.UpdateTurnState(room, 1, 101);
        gm.FinishTurn(room, 0, 0, 101, 0, "x", "y");
        Assert.Equal((3, 1), (room["TURN_STATE"], room["FOUL"]));
    }
}
