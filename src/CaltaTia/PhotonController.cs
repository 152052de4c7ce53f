/*
 * Runs Photon matchmaking for a two-player table. Start connects with the user ID as nickname and
 * name, coin and avatar properties. OnConnectedToMaster joins the lobby, and OnJoinedLobby
 * branches on GameManager's Table value to join a random room, create one, ask for a code, or look
 * up a rematch room in the cached lobby list. Once in a room, CheckOpponentFetch reads the other
 * player's properties, raises onOpponentFind and, through LoadGame, closes the room and raises
 * onStartGame. A timer started in Start raises onOpponentNotFind first if no opponent arrives. The
 * static RoomID and gameNotStart, plus UserActions' Action value, carry state across reconnects
 * and callbacks.
 */
using Photon.Pun;
using Photon.Realtime;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CaltaTia
{
    public class PhotonController : MonoBehaviourPunCallbacks, ILobbyCallbacks
    {
        // Events 
        #region

        public delegate void Console(string text);
        /// <summary>
        /// Receives every status line that PhotonConsole writes, in addition to the
        /// GameController.print log.
        /// </summary>
        public static event Console onConsole;
        public delegate void LeavingGame();
        /// <summary>
        /// Raised by leaveRoom one second before LeavingGameFromPhoton actually leaves the room.
        /// </summary>
        public static event LeavingGame onLeavingGame;
        public delegate void ShowTableCodePopUp(string RoomID);
        /// <summary>
        /// Raised from OnCreatedRoom with the new room's name when Table is 2 and the room is
        /// neither a challenge nor a revert challenge.
        /// </summary>
        public static event ShowTableCodePopUp onShowTableCodePopUp;
        public delegate void OpponentFind(ExitGames.Client.Photon.Hashtable opponent);
        /// <summary>
        /// Carries the opponent's custom property table, which holds the DISPLAY_NAME, COIN and
        /// PLAYER_PIC keys that PlayerProperties sets on each client.
        /// </summary>
        public static event OpponentFind onOpponentFind;
        public delegate void OpponentNotFind();
        /// <summary>
        /// Raised by OpponentFindTimer when the wait time runs out before CheckOpponentFetch
        /// cancels it.
        /// </summary>
        public static event OpponentNotFind onOpponentNotFind;
        public delegate void PhotonConnected();
        public static event PhotonConnected onPhotonConnected;
        public delegate void PhotonJoinRoom(string name);
        /// <summary>
        /// Raised from OnJoinedRoom with the room name, but only when the room's fee is within the
        /// player's coins.
        /// </summary>
        public static event PhotonJoinRoom onJoinRoom;
        public delegate void ShowJoinRoomPopUp(string message);
        /// <summary>
        /// Takes the text to show: an empty string when Table is 3 so the player is asked for a
        /// code, otherwise an error such as a wrong room ID or too few coins.
        /// </summary>
        public static event ShowJoinRoomPopUp onShowJoinRoomPopUp;
        public delegate void ShowChallengePopUp(string room);
        /// <summary>
        /// Raised from OnCreatedRoom with the new room's name when the CHALLENGE_GAME flag is 1 and
        /// Table is 2.
        /// </summary>
        public static event ShowChallengePopUp onShowChallengePopUp;
        public delegate void StartGame();
        /// <summary>
        /// Raised through SubmitFee once LoadGame has closed a room holding two players.
        /// </summary>
        public static event StartGame onStartGame;
        #endregion
        // Gameobject
        #region
        [SerializeField]
        GameObject InternetNotConnected;
        /// <summary>
        /// Shown while Reconnect works, and hidden again after a successful rejoin or when another
        /// player enters the room.
        /// </summary>
        [SerializeField]
        GameObject Loading;
        #endregion

        // List of room 
        Dictionary<string, RoomInfo> cachedRoomList;

        // Public variable
        #region
        public static string RoomID = null;
        /// <summary>
        /// Stays true until LoadGame has closed the room. OnJoinedLobby and LoadGame check it, so
        /// matchmaking and the game start happen only once per match; Start and
        /// LeavingGameFromPhoton reset it.
        /// </summary>
        public static bool gameNotStart = true;
        #endregion

        #region

        /// <summary>
        /// Connecting is set to true while a connect or reconnect is pending, and to false when
        /// Reconnect finds the client already ready.
        /// </summary>
        bool LoadPhoton, Connecting;
        #endregion

        /// <summary>
        /// Set by createChellengeRevertKey so that OnCreatedRoom sends an invite for the new room
        /// instead of showing a popup. OnJoinRoomFailed clears it before that call.
        /// </summary>
        private bool RevertChallenge;

        /// <summary>
        /// Its active state is the countdown's visibility and is also part of the condition for the
        /// FixedUpdate tick.
        /// </summary>
        public Image TimeCircleImage;
        public Text TimeText;
        /// <summary>
        /// Seconds left in the opponent search countdown. It starts at OpponentWaitingTimer in
        /// Start.
        /// </summary>
        private float time;
        /// <summary>
        /// True while waiting for an opponent. It drives the countdown and makes leaveRoom do
        /// nothing.
        /// </summary>
        private bool opponentSearchStart;

        bool internetConnectivity = true;

        //Awake is called when the script instance is being loaded
        private void Awake()
        {
            // Awake runs before Start, which turns the countdown back on, so the circle is only
            // visible once matchmaking has begun.
            opponentSearchStart = false;
            TimeCircleImage.gameObject.SetActive(false);
        }

        private void PhotonConsole(string message)
        {
            // Every message goes to the log and then to any onConsole listener.
            GameController.print(message);
            if (onConsole != null)
            {
                onConsole(message);
            }
        }

        // This method is update rooms using a small room list that was sent by the server
        private void UpdateCachedRoomList(List<RoomInfo> roomList)
        {
            // The server sends only changed entries, so each one is merged into the cache instead
            // of replacing it.
            foreach (RoomInfo info in roomList)
            {
                // Remove room from cached room list if it got closed, became invisible or was marked as removed
                if (!info.IsOpen || !info.IsVisible || info.RemovedFromList)
                {
                    if (cachedRoomList.ContainsKey(info.Name))
                    {
                        cachedRoomList.Remove(info.Name);
                    }
                }

                // Update cached room info
                else
                {
                    // An open, visible room overwrites its cached entry by name, or is added if
                    // new, so cachedRoomList holds one entry per room name.
                    if (cachedRoomList.ContainsKey(info.Name))
                    {
                        cachedRoomList[info.Name] = info;
                    }

                    // Add new room info to cache
                    else
                    {
                        cachedRoomList.Add(info.Name, info);
                    }
                }
            }
        }

        //This is called when internet error is occured
        public void tryToConnect()
        {
            // CancelInvoke before Invoke makes repeated calls collapse into a single Reconnect two
            // seconds after the latest call.
            Connecting = true;
            CancelInvoke("Reconnect");
            Invoke("Reconnect", 2.0f);
        }

        // Before Connecting to server try to reconnect if any internet error is occured
        public void Reconnect()
        {
            try
            {
                // Once the client is ready, nothing is reconnected and only the pending flag is
                // cleared.
                if (!PhotonNetwork.IsConnectedAndReady)
                {
                    try
                    {
                        Loading.SetActive(true);
                        // The nickname is the user ID as text; CheckOpponentFetch on the other
                        // client parses it back to an int.
                        PhotonNetwork.LocalPlayer.NickName = "" + PoolGameManager.getInstance.CurrentUser.ID;
                        // This tries to restore the previous session and room first. On success
                        // the loading overlay is hidden at once.
                        if (PhotonNetwork.ReconnectAndRejoin())
                        {
                            Loading.SetActive(false);
                            PhotonConsole("Internet is re-connected to server and rejoin.");
                        }
                        else if (PhotonNetwork.Reconnect())
                        {
                            PhotonConsole("Internet is re-connected.");
                            // After a plain reconnect, the client rejoins the remembered RoomID if
                            // there is one, and otherwise starts JoinRoom's random matchmaking.
                            if (!string.IsNullOrEmpty(RoomID))
                            {
                                PhotonConsole("Join Room Old Again");
                                PhotonNetwork.JoinRoom(RoomID);
                            }
                            else
                            {
                                PhotonConsole("Join Room new Again");
                                JoinRoom();
                            }
                        }
                        else
                        {
                            PhotonConsole("Game is lost.");
                            // When neither reconnect path works, connect() disconnects and
                            // connects from scratch.
                            connect();
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors while reconnecting are only printed; the outer catch swallows
                        // anything else.
                        GameController.print(e.Message);
                    }

                }
                else
                {
                    Connecting = false;
                    GameController.print("Already Connected");
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// FixedUpdate is called at a fixed interval and is independent of frame rate. Put physics code here.
        /// </summary>
        private void FixedUpdate()
        {
            // The countdown ticks only while the search runs, the circle is shown, and time has
            // not risen above the configured wait.
            if (opponentSearchStart && TimeCircleImage.gameObject.activeSelf && PoolGameManager.getInstance.OpponentWaitingTimer >= time)
            {
                // Time.deltaTime inside FixedUpdate is the fixed step, so with
                // OpponentWaitingTimer 30 and a step of 0.02, time goes 30 to 29.98.
                time -= Time.deltaTime; time %= 60;
                // The cast truncates, so 29.98 is shown as "29".
                TimeText.text = "" + (int)time;
            }
        }

        /// <summary>
        /// This Method Is Reconnecting to server
        /// </summary>
        private void connect()
        {
            // Connecting is marked pending before the attempt. Any exception is swallowed, so a
            // failed start gives no callback from this method.
            Connecting = true;
            try
            {
                // Any current session is dropped first, so ConnectUsingSettings starts a fresh
                // connection.
                PhotonNetwork.Disconnect();
                // The action is recorded as 1 here; OnConnectedToMaster later changes it to 8,
                // which OnJoinedLobby requires.
                UserActions.getInstance.Action = 1;
                GameController.print("Reconnect");
                // Photon only matches clients that share the same game version string.
                PhotonNetwork.GameVersion = "1.1";
                PhotonNetwork.LocalPlayer.NickName = "" + PoolGameManager.getInstance.CurrentUser.ID;
                // The properties are set before connecting so that they travel with the player
                // into rooms, where the opponent's CheckOpponentFetch reads COIN, DISPLAY_NAME and
                // PLAYER_PIC.
                PhotonNetwork.LocalPlayer.CustomProperties = PlayerProperties();
                PhotonNetwork.ConnectUsingSettings();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// We are clearing list of room when ever we left the lobby
        /// </summary>
        public override void OnLeftLobby()
        {
            // Cached rooms are only kept up to date while in the lobby, so the cache is emptied on
            // leaving.
            cachedRoomList.Clear();
        }


        void Start()
        {
            // These statics outlive scene loads, so each new matchmaking scene resets them.
            RoomID = null;
            gameNotStart = true;

            //Connecting to server
            PhotonConsole("Connecting to Game Server...");
            // The cache must exist before connect() below leads to lobby callbacks that fill and
            // read it.
            cachedRoomList = new Dictionary<string, RoomInfo>();


            // OnDestroy removes these subscriptions, except onClickOkay, which OnDisable removes.
            QuitGameScript.onQuiteGame += leaveRoom;
            GameHandler.onPlayerDisconnected += onPlayerDisconnected;
            GameHandler.onReconnect += tryToConnect;
            PopUpController.onClickOkay += onClickOkay;

            // OpponentFindTimer fires after OpponentWaitingTimer seconds unless CheckOpponentFetch
            // cancels it when an opponent qualifies.
            time = PoolGameManager.getInstance.OpponentWaitingTimer;
            opponentSearchStart = true;
            TimeCircleImage.gameObject.SetActive(true);
            Invoke("OpponentFindTimer", PoolGameManager.getInstance.OpponentWaitingTimer);

            // Connecting starts the callback chain: OnConnectedToMaster, then OnJoinedLobby, then
            // the room calls.
            connect();
            PoolGameManager.getInstance.RefreshGameServer();
        }

        /// <summary>
        /// This method is called when pop up yes or no button is pressed
        /// Leave from the game on both case. (No Or Yes)
        /// </summary>
        /// <param name="popUpID"> PopUp ID</param>
        private void onClickOkay(int popUpID)
        {
            if (popUpID == 234)
            {
                leaveRoom();
            }
            else
            {
                leaveRoom();

            }
        }

        /// <summary>
        /// This method is used to Exit from the game
        /// </summary>
        public void leaveRoom()
        {
            // While an opponent search runs, leaving is ignored, and this applies to Escape, quit
            // and popup requests alike.
            if (!opponentSearchStart)
            {
                try
                {
                    // Listeners are told first, and the actual leave follows one second later
                    // through Invoke.
                    if (onLeavingGame != null)
                    {
                        onLeavingGame();
                    }

                    // Leaving from the game...
                    Invoke("LeavingGameFromPhoton", 1.0f);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Leaving from the game I mean exit from the game
        /// </summary>
        private void LeavingGameFromPhoton()
        {

            try
            {
                // Clearing RoomID stops later reconnects from rejoining this room.
                RoomID = null;
                gameNotStart = true;
                // Sets LEAVE_GAME to true on the local player, so others in the room can see the
                // departure.
                PhotonNetwork.LocalPlayer.SetCustomProperties(LeaveGame());
                if (PhotonNetwork.IsConnectedAndReady)
                {
                    if (PhotonNetwork.InRoom)
                    {
                        GameController.print(PhotonNetwork.CurrentRoom.Name);
                        // Closing and hiding the room keeps anyone else from joining it or seeing
                        // it in the lobby.
                        PhotonNetwork.CurrentRoom.IsOpen = false;
                        PhotonNetwork.CurrentRoom.IsVisible = false;
                        // Action 5 makes OnLeftRoom disconnect. OnDisconnected then loads the main
                        // lobby because the cause is client logic.
                        UserActions.getInstance.Action = 5;
                        if (PhotonNetwork.LeaveRoom())
                        {

                        }
                    }
                    else
                    {
                        // When connected but not in a room, the client goes straight to
                        // disconnecting, and OnDisconnected loads the lobby.
                        PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.LocalPlayer);
                        PhotonNetwork.Disconnect();
                    }
                }
                else
                {
                    // When not connected, the main lobby scene is loaded here directly after
                    // disconnecting.
                    PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.LocalPlayer);
                    PhotonNetwork.Disconnect();
                    SceneManager.LoadScene(PoolGameManager.MAIN_LOBBY);
                }
            }
            catch (Exception) { }
        }

        // Leave the game on back key
        void Update()
        {
            // On Android, Unity reports the back button as Escape, so it also goes through
            // leaveRoom's search guard.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                leaveRoom();
            }
        }

        //Challenge People
        /// <summary>
        /// This method is send request to User to friends to play
        /// </summary>
        /// <param name="room">Current User Room</param>
        public void sendChallenge(string room)
        {
            // The invite request carries the current user, the challenger, the entry fee and the
            // room name, with null values sent as empty strings.
            WWWForm form = new WWWForm();
            form.AddField("TAG", "INVITE_CHALLENGE");
            form.AddField("user_id", PoolGameManager.getInstance.CurrentUser.ID);
            form.AddField("opponent_id", PoolGameManager.getInstance.Challenger ?? "");
            form.AddField("price", GameConstantData.entryFee);
            form.AddField("room", room ?? "");

            // The reply arrives asynchronously in getResponse.
            WebRequestManager.getInstance.startRequest(form, getResponse);
        }

        /// <summary>
        /// Web request response
        /// </summary>
        /// <param name="response">reponse from server</param>
        private void getResponse(bool e, string response)
        {
            // The first argument is the request's success flag; the body is only parsed when it is
            // true.
            if (e)
            {
                try
                {
                    JSONNode node = JSON.Parse(response);

                    if (node != null)
                    {
                        try
                        {
                            string status = node["status"];
                            var data = node["data"];


                            // Any status other than "OK" shows popup 234, and its okay button goes
                            // through onClickOkay to leaveRoom.
                            if (!status.Equals("OK"))
                            {
                                PopUpController.getInstance.Show("User Not Found, Please Challenge Other Online Players.", 234);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch (Exception) { }
            }
        }

        //We are creting a room if got an Error while joining room
        private void createChellengeRevertKey()
        {
            // Nothing happens unless the invitation panel flag is 1. Otherwise the room is private
            // and priced from the challenger, and RevertChallenge makes OnCreatedRoom send an
            // invite for it.
            if (SecurePlayerPrefs.GetInt("INVITATION_PANEL") == 1)
            {
                RevertChallenge = true;
                GameConstantData.entryFee = int.Parse(PoolGameManager.getInstance.ChallengerPrice ?? "");
                GameConstantData.GameType = GameConstantData.Private;
                createRoom();
            }
        }

        //Got an error when player want to join room
        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            // RevertChallenge is cleared and then set again only when createChellengeRevertKey
            // goes on to create a room.
            RevertChallenge = false;
            createChellengeRevertKey();
        }

        // Callback when player joined a lobby
        public override void OnJoinedLobby()
        {
            // Action 8 is set only by OnConnectedToMaster, so lobby joins from other paths do not
            // start matchmaking.
            if (UserActions.getInstance.Action == 8)
            {
                try
                {
                    if (gameNotStart)
                    {
                        // An invited player joins the room named by INVITEE_ID. If that fails,
                        // OnJoinRoomFailed creates a room and sends a challenge instead.
                        if (SecurePlayerPrefs.GetInt("INVITATION_PANEL") == 1)
                        {
                            PhotonNetwork.JoinRoom(SecurePlayerPrefs.GetString("INVITEE_ID"));
                        }
                        else
                        {
                            switch (GameManager.getInstance.Table)
                            {
                                // Table 1 uses random matching by fee.
                                case 1:
                                    JoinRoom();
                                    break;
                                // Table 2 creates a room whose code OnCreatedRoom shows.
                                case 2:

                                    createRoom();
                                    break;
                                // Table 3 stops the countdown and asks for a room code through an
                                // empty-message popup; joinTable does the lookup later.
                                case 3:
                                    opponentSearchStart = false;
                                    TimeCircleImage.gameObject.SetActive(false);

                                    if (onShowJoinRoomPopUp != null)
                                    {
                                        onShowJoinRoomPopUp("");
                                    }
                                    break;
                                // Table 4 creates the room under the ReMatchRoom name, as
                                // createRoom shows.
                                case 4:

                                    createRoom();
                                    break;
                                // Table 5 looks up ReMatchRoom in the cache. If the cache is still
                                // empty here, OnRoomListUpdate retries once rooms arrive.
                                case 5: 
                                    {
                                        PhotonNetwork.LocalPlayer.NickName = "" + PoolGameManager.getInstance.CurrentUser.ID;
                                        PhotonNetwork.LocalPlayer.CustomProperties = PlayerProperties();
                                        if (GameManager.getInstance.ReMatchRoom.Length > 0 && cachedRoomList.Count > 0)
                                        {
                                            CheckRoomList(GameManager.getInstance.ReMatchRoom);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Create Room Properties when we are creating new game
        /// </summary>
        /// <returns>Hastable of Game Setting</returns>
        private ExitGames.Client.Photon.Hashtable CreateRoomProperties()
        {
            // The same table sets the new room's properties and serves as JoinRandomRoom's filter.
            // A random join therefore only matches rooms with the same fee and these starting
            // values.
            ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
            roomProperties.Add(GameManager.getInstance.FeeKey, GameConstantData.entryFee);
            roomProperties.Add("GAME_STATE", 1);
            roomProperties.Add("WINNER", -1);
            roomProperties.Add("TURN", 0);
            roomProperties.Add("FOUL", 0);
            roomProperties.Add("BREAK", 0);
            return roomProperties;
        }

        /// <summary>
        /// This method is use for creating room specific properties
        /// </summary>
        /// <returns>List of String which is game key </returns>
        private string[] CreateRoomPropertiesForLobby()
        {
            // Only keys listed here are visible in the lobby, which both the JoinRandomRoom filter
            // and CheckRoomList's fee lookup need.
            return new string[]{
                GameManager.getInstance.FeeKey,
                "GAME_STATE",
                "WINNER",
                "TURN",
                "FOUL",
                "BREAK"
            };
        }

        /// <summary>
        /// This method is Notify if one of player joined the room
        /// </summary>
        /// <param name="newPlayer"></param>
        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            try
            {
                // Unity's bool conversion skips the overlay when it is missing or destroyed.
                if (Loading)
                {
                    Loading.SetActive(false);
                }
            }
            catch(Exception) { }
            // Each arriving player triggers a new opponent check, which may start the game.
            CheckOpponentFetch();
        }

        /// <summary>
        /// This method is creating show Player Properties 
        /// </summary>
        /// <returns>Returns player properties such as player name,coin,profile picture</returns>
        private ExitGames.Client.Photon.Hashtable PlayerProperties()
        {
            ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
            playerProperties.Add("DISPLAY_NAME", PoolGameManager.getInstance.CurrentUser.Name);
            // COIN is the sum of coins and deposit coins, for example 300 + 200 = 500, which the
            // other client compares against the entry fee.
            playerProperties.Add("COIN", PoolGameManager.getInstance.CurrentUser.Coin + PoolGameManager.getInstance.CurrentUser.DepositCoin);
            playerProperties.Add("PLAYER_PIC", PoolGameManager.getInstance.CurrentUser.Avatar);

            return playerProperties;
        }

        /// <summary>
        /// This method is used to leave game use has to used key LEAVE_GAME as true
        /// </summary>
        /// <returns></returns>
        private ExitGames.Client.Photon.Hashtable LeaveGame()
        {
            ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
            // Only the LEAVE_GAME key is sent, so SetCustomProperties leaves the other player
            // properties as they were.
            playerProperties.Add("LEAVE_GAME", true);
            return playerProperties;
        }

        /// <summary>
        /// This method joins a random room or rejoins the old room
        /// </summary>
        public void JoinRoom() //Join random room
        {
            try
            {
                PhotonConsole("Joining Table...");
                if (PhotonNetwork.IsConnected)
                {
                    //if we're connecting with server
                    if (!(PhotonNetwork.InRoom))
                    {//if we're not in room
                        // Without a remembered room, a random join looks for a room with at most 2
                        // players and the same fee; a failure reaches OnJoinRandomFailed, which
                        // creates a room.
                        if (string.IsNullOrEmpty(RoomID))
                        {
                            GameController.print("PhotonNetwork.IsConnected! | Trying to Create/Join Room Pool ... Total Room is " + PhotonNetwork.CountOfRooms);
                            PhotonConsole("Joining Table...");

                            PhotonNetwork.JoinRandomRoom(CreateRoomProperties(), 2, MatchmakingMode.RandomMatching, null, null);
                        }
                        else
                        {
                            GameController.print("Join old Game "+RoomID);
                            // With a remembered room but none current, RejoinRoom relies on the
                            // 90000 ms PlayerTtl that createRoom sets.
                            if (PhotonNetwork.CurrentRoom == null)
                            {
                                PhotonNetwork.RejoinRoom(RoomID);
                                PhotonConsole("Rejoin room ");
                            }
                            else
                            {
                                PhotonConsole("I am in room ");
                            }
                        }
                    }
                    else
                    {//if we're in room
                        PhotonConsole("I m already in room ");
                    }
                }
                else
                {
                    GameController.print("Photon is not connected");
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// we are removing the callbacks when this object is disabled
        /// </summary>
        private void OnDisable()
        {
            // Photon callbacks stop reaching this object as soon as it is disabled, not only when
            // it is destroyed.
            PhotonNetwork.RemoveCallbackTarget(this);
            PopUpController.onClickOkay -= onClickOkay;
        }

        /// <summary>
        /// The game's static events let go of this controller once it is destroyed
        /// </summary>
        private void OnDestroy()
        {
            QuitGameScript.onQuiteGame -= leaveRoom;
            GameHandler.onPlayerDisconnected -= onPlayerDisconnected;
            GameHandler.onReconnect -= tryToConnect;
        }

        /// <summary>
        /// this is where game is load
        /// </summary>
        public void LoadGame()
        {
            try
            {
                if (gameNotStart)
                {
                    // The room is closed and hidden only with both players present, so no third
                    // player can join after the start.
                    if (PhotonNetwork.CurrentRoom.PlayerCount > 1)
                    {
                        PhotonNetwork.CurrentRoom.IsOpen = false;
                        PhotonNetwork.CurrentRoom.IsVisible = false;
                        SubmitFee();
                        // Clearing the flag makes later calls from CheckOpponentFetch do nothing.
                        gameNotStart = false;
                    }
                    else
                    {
                        PhotonConsole("Minimum 2 Players required to Load Game!");
                    }
                }
            }
            catch (Exception) { }
        }

        // Connected to master server/ if this got callback than you can join lobby
        public override void OnConnectedToMaster()
        {
            PhotonConsole("Connecting to Game Server...");
            // The lobby is joined only when the client is ready; Action 8 then lets OnJoinedLobby
            // pick the Table path.
            if (PhotonNetwork.IsConnectedAndReady)
            {
                // Join lobby with default values
                PhotonNetwork.JoinLobby();
                UserActions.getInstance.Action = 8;
            }
            else
            {
                PhotonConsole("Already connected...");
            }
        }

        // Connected to Internet
        public override void OnConnected()
        {
            base.OnConnected();
        }

        /// <summary>
        /// Callback for update list of room / this changed when someone have created a game or destroyed a game
        /// </summary>
        /// <param name="roomList">room list</param>
        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            UpdateCachedRoomList(roomList);
            // The rematch lookup runs only before a room is known and only for Table 5, so new
            // lobby data retries a lookup that found nothing earlier.
            if (RoomID == null && GameManager.getInstance.Table == 5)
            {
                if (GameManager.getInstance.ReMatchRoom.Length > 0 && cachedRoomList.Count > 0)
                {
                    CheckRoomList(GameManager.getInstance.ReMatchRoom);
                }
            }
        }

        /// <summary>
        /// This method is comparing current list of Room to find room
        /// </summary>
        /// <param name="name">Room name</param>
        void CheckRoomList(string name)
        {
            // The cache is scanned by exact room name. A match without the fee key in its lobby
            // properties is reported as a wrong ID.
            GameController.print("Total room is " + cachedRoomList.Count);
            bool Found = false;
            foreach (RoomInfo i in cachedRoomList.Values)
            {
                GameController.print(i.Name);
                if (i.Name.Equals(name))
                {
                    Found = true;
                    var CustomProperties = i.CustomProperties;
                    if (CustomProperties.ContainsKey(GameManager.getInstance.FeeKey))
                    {
                        GameController.print(i.Name + " Room Fee " + CustomProperties[GameManager.getInstance.FeeKey]);
                        // With a fee of 500 and 300 + 100 coins, 500 > 400 shows the
                        // not-enough-coin popup instead of joining.
                        if ((int.Parse("" + CustomProperties[GameManager.getInstance.FeeKey])) > PoolGameManager.getInstance.CurrentUser.Coin + PoolGameManager.getInstance.CurrentUser.DepositCoin)
                        {
                            if (onShowJoinRoomPopUp != null)
                            {
                                onShowJoinRoomPopUp("You do not have enough coin to join this room.");
                            }
                        }
                        else
                        {
                            PhotonNetwork.JoinRoom(i.Name);
                        }
                    }
                    else
                    {
                        if (onShowJoinRoomPopUp != null)
                        {
                            onShowJoinRoomPopUp("Entered Room ID is not correct. Please try again");
                        }
                    }
                }
            }
            // The wrong-ID popup also shows when no cached room has the entered name.
            if (!Found)
            {
                if (onShowJoinRoomPopUp != null)
                {
                    onShowJoinRoomPopUp("Entered Room ID is not correct. Please try again");
                }
            }
        }
        /// <summary>
        /// This method called when player left the room
        /// </summary>
        public override void OnLeftRoom()
        {
            // Only leaves from the leave paths (Action 5) go on to disconnect; other room exits
            // keep the connection.
            if (UserActions.getInstance.Action == 5)
            {
                PhotonNetwork.Disconnect();
            }
        }

        /// <summary>
        /// This method is called when player is disconnected
        /// </summary>
        /// <param name="cause"> diconnected due to internet or player </param>
        private void onPlayerDisconnected(DisconnectCause cause)
        {

        }

        /// <summary>
        /// This method is called when player is disconnected / used to send player for Menu page 
        /// </summary>
        /// <param name="cause">player left the game or internet problem</param>
        public override void OnDisconnected(DisconnectCause cause)
        {
            // A client-side disconnect returns to the main lobby, a client timeout reconnects from
            // scratch, and other causes do nothing.
            if (cause == DisconnectCause.DisconnectByClientLogic)
            {
                SceneManager.LoadScene(PoolGameManager.MAIN_LOBBY); //MenuPage
            }
            if (cause == DisconnectCause.ClientTimeout)
            {
                connect();
            }
        }

        // Create Room

        /// <summary>
        /// This method is create a room for losson and create room with authenticate properties and set room in lobby
        /// </summary>
        private void createRoom()
        {
            try
            {
                var CustomRoomProperties = CreateRoomProperties();
                var CustomRoomPropertiesForLobby = CreateRoomPropertiesForLobby();
                // PlayerTtl keeps a dropped player's slot for 90 seconds so that RejoinRoom and
                // ReconnectAndRejoin can work, and EmptyRoomTtl keeps an empty room alive as long.
                RoomOptions roomOptions = new RoomOptions()
                {
                    IsOpen = true,
                    IsVisible = true,
                    CustomRoomProperties = CustomRoomProperties,
                    CustomRoomPropertiesForLobby = CustomRoomPropertiesForLobby,
                    MaxPlayers = 2,
                    PlayerTtl = 90000,
                    EmptyRoomTtl = 90000
                };

                // Table 4 uses the agreed rematch name so that the other player's CheckRoomList
                // can find it; other tables get a generated name.
                if (GameManager.getInstance.Table == 4)
                {
                    PhotonNetwork.CreateRoom(GameManager.getInstance.ReMatchRoom, roomOptions);
                }
                else
                {
                    // The cast binds before the multiplication: user 42, random 12345 and
                    // Time.time 3.7 give 12345 + 3000 = 15345, so the name is "4215345".
                    string room = PoolGameManager.getInstance.CurrentUser.ID + "" + (UnityEngine.Random.Range(10000, 99999) + (int)Time.time * 1000);
                    PhotonNetwork.CreateRoom(room, roomOptions);
                }
            }
            catch (Exception e)
            {
                GameController.print(e.Message);
            }


        }
        // create or random join failed
        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            try
            {
                PhotonConsole("Joining Table.");
                // A room is created only when the client is ready and not already in a room.
                if (PhotonNetwork.IsConnectedAndReady && !PhotonNetwork.InRoom)
                {
                    GameController.print("Create room");
                    createRoom();
                }
            }
            catch (Exception e)
            {
                GameController.print(e.Message);
            }
        }

        // if room is created than you can join it
        public override void OnCreatedRoom()
        {
            PhotonConsole("Room Created ");
            //Creating Room
            try
            {
                // Creating Challenge
                if (SecurePlayerPrefs.GetInt("CHALLENGE_GAME") == 1)
                {
                    if (GameManager.getInstance.Table == 2)
                        if (onShowChallengePopUp != null)
                        {
                            opponentSearchStart = false;
                            TimeCircleImage.gameObject.SetActive(false);
                            onShowChallengePopUp(PhotonNetwork.CurrentRoom.Name);
                        }
                }
                else if(RevertChallenge)
                {
                    sendChallenge(PhotonNetwork.CurrentRoom.Name);
                }
                else if (GameManager.getInstance.Table == 2)
                {
                    if (onShowTableCodePopUp != null)
                    {
                        opponentSearchStart = false;
                        onShowTableCodePopUp(PhotonNetwork.CurrentRoom.Name);
                    }
                    TimeCircleImage.gameObject.SetActive(false);
                }
            }
            catch (Exception) { }
        }

        // On photon failed to joinroom
        public override void OnCreateRoomFailed(short returnCode, string message)
        {
            PhotonConsole("" + returnCode + " : " + message);
            // Only return code 32766 retries createRoom, which picks a fresh random name on tables
            // other than 4; other codes are just logged.
            if (int.Parse("" + returnCode) == 32766)
            {
                PhotonConsole("Joining Table.");
                createRoom();
            }
        }

        // if player joined a room than this callBack will be called
        public override void OnJoinedRoom()
        {
            PhotonConsole("Joining Table.");
            try
            {
                // Checking in room or not 
                if (PhotonNetwork.InRoom)
                {
                    GameController.print("I m Join Room");
                    var CustomProperties = PhotonNetwork.CurrentRoom.CustomProperties;
                    // The fee is read from "fee" or "entry", and "entry" wins when both are
                    // present.
                    if (CustomProperties.ContainsKey("fee") || CustomProperties.ContainsKey("entry"))
                    {
                        if (CustomProperties.ContainsKey("fee"))
                        {
                            GameConstantData.entryFee = int.Parse("" + CustomProperties["fee"]);
                        }

                        if (CustomProperties.ContainsKey("entry"))
                        {
                            GameConstantData.entryFee = int.Parse("" + CustomProperties["entry"]);
                        }
                        GameController.print("Room Fee " + GameConstantData.entryFee);
                        // The prize is the pot minus 10 percent: a fee of 100 gives 200 - 20 =
                        // 180.
                        GameConstantData.winingAmount = ((int)((GameConstantData.entryFee * 2) - (GameConstantData.entryFee * 2 * 0.01 * 10)));
                        // A player who cannot afford the fee leaves, and Action 5 makes OnLeftRoom
                        // disconnect. If LeaveRoom returns false, execution falls through to
                        // CheckOpponentFetch.
                        if (GameConstantData.entryFee > PoolGameManager.getInstance.CurrentUser.Coin + PoolGameManager.getInstance.CurrentUser.DepositCoin)
                        {
                            UserActions.getInstance.Action = 5;
                            if (PhotonNetwork.LeaveRoom())
                            {
                                if (onShowJoinRoomPopUp != null)
                                {
                                    onShowJoinRoomPopUp("You do not have enough coin to join this room.");
                                }
                                return;
                            }
                        }
                        else
                        {
                            if (onJoinRoom != null)
                            {
                                onJoinRoom(PhotonNetwork.CurrentRoom.Name);
                            }
                        }
                    }
                    else
                    {
                        // A room with neither key goes down the revert-challenge path, and the
                        // return skips recording RoomID.
                        GameController.print("Not having Key");
                        createChellengeRevertKey();
                        return;
                    }
                }

                // RoomID is recorded so that later reconnects rejoin this room.
                CheckOpponentFetch();
                RoomID = PhotonNetwork.CurrentRoom.Name;
            }
            catch (Exception) { }

        }

        /// <summary>
        /// This method is call when no user is found for join the room / time out
        /// </summary>
        private void OpponentFindTimer()
        {
            // The search ends without a match: the countdown is hidden, which also lets leaveRoom
            // work again.
            opponentSearchStart = false;
            TimeCircleImage.gameObject.SetActive(false);
            if (onOpponentNotFind != null)
            {
                onOpponentNotFind();
            }
        }

        /// <summary>
        /// This method is use for show dynamic server message in a chat 
        /// </summary>
        /// <returns>Displaying server message for player</returns>
        IEnumerator serverMessage()
        {
            while (true)
            {
                try
                {
                    // An empty message list makes the index invalid; the catch skips that round
                    // and the loop waits another 4 seconds.
                    int index = UnityEngine.Random.Range(0, PoolGameManager.getInstance.ServerMessage.Count);
                    PhotonConsole("" + PoolGameManager.getInstance.ServerMessage[index]);
                }
                catch (Exception) { }
                yield return new WaitForSeconds(4f);
            }

        }


        /// <summary>
        /// This method is perform opponent fetch
        /// </summary>
        private void CheckOpponentFetch()
        {

            try
            {
                // Every call starts another message coroutine that keeps running until the object
                // stops.
                StartCoroutine(serverMessage());

                // Each other player is checked separately, and a failure on one is printed without
                // stopping the loop.
                for (int i = 0; i < PhotonNetwork.PlayerListOthers.Length; i++)
                {
                    GameController.print("Player list is " + PhotonNetwork.PlayerListOthers[i].NickName);
                    try
                    {
                        ExitGames.Client.Photon.Hashtable CP = PhotonNetwork.PlayerListOthers[i].CustomProperties;
                        // Only an opponent whose COIN covers the entry fee counts; a missing COIN
                        // throws and is caught for that player.
                        if (int.Parse("" + CP["COIN"]) >= GameConstantData.entryFee)
                        {
                            // A qualifying opponent cancels the not-found timer before the
                            // identity check.
                            CancelInvoke("OpponentFindTimer");
                            // A nickname equal to the local user ID means this account is already
                            // in the room, so the client leaves and reports it.
                            if (int.Parse("" + PhotonNetwork.PlayerListOthers[i].NickName) == PoolGameManager.getInstance.CurrentUser.ID)
                            {
                                UserActions.getInstance.Action = 5;

                                if (PhotonNetwork.LeaveRoom())
                                {
                                    if (onShowJoinRoomPopUp != null)
                                    {
                                        onShowJoinRoomPopUp("You are already connected with game.");
                                    }
                                    return;
                                }
                            }
                            else
                            {
                                // The nickname must parse as the opponent's ID, and the display
                                // name and picture come from the same property table.
                                PoolGameManager.getInstance.Opponent.ID = int.Parse(PhotonNetwork.PlayerListOthers[i].NickName);
                                PoolGameManager.getInstance.Opponent.Name = "" + CP["DISPLAY_NAME"];
                                PoolGameManager.getInstance.Opponent.Avatar = "" + CP["PLAYER_PIC"];
                                opponentSearchStart = false;
                                TimeCircleImage.gameObject.SetActive(false);
                                if (onOpponentFind != null)
                                {
                                    onOpponentFind(CP);
                                }
                                // LoadGame closes the room and raises onStartGame only while
                                // gameNotStart is still true.
                                LoadGame();
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        GameController.print(e.Message);
                    }

                }
            }
            catch (Exception) { }
        }

        //Called when player want to join table
        public void joinTable(InputField TableName)
        {
            try
            {
                if (PhotonNetwork.IsConnectedAndReady)
                {
                    // The nickname and properties are refreshed before any join, because
                    // CheckRoomList may call JoinRoom at once.
                    PhotonNetwork.LocalPlayer.NickName = "" + PoolGameManager.getInstance.CurrentUser.ID;
                    PhotonNetwork.LocalPlayer.CustomProperties = PlayerProperties();
                    // The lookup runs only for a present field with non-empty text.
                    if (TableName && TableName.text.Length > 0)
                    {
                        CheckRoomList(TableName.text);
                    }
                }
                else
                {
                    // When the client is not ready, the two-second Reconnect is scheduled, and the
                    // lookup is not retried afterwards.
                    tryToConnect();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// This method is Submit Fee 
        /// </summary>
        private void SubmitFee()
        {
            // Submitting the fee consists only of raising onStartGame for the listeners.
            if (onStartGame != null)
            {
                onStartGame();
            }
        }
    }
}
