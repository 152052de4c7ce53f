/*
 * Drives a matchmaking waiting screen: it shows the local player, animates a placeholder opponent,
 * and reacts to the static PhotonController events. Handlers are added in OnEnable and removed in
 * OnDisable, so this screen gets callbacks only while active. The shared `loading` flag keeps the
 * placeholder avatar cycling until onOpponentFind or onOpponentNotFind clears it. A later
 * onStartGame shows the fee panel with the doubled entry fee.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections;
using System;
using ProPool;
using SimpleJSON;

namespace CaltaTia
{
    public class SearchScript : MonoBehaviour
    {
        
        [SerializeField]  private WaitingPlayerClasss playerClasss;
        [SerializeField]  private WaitingPlayerClasss opponentClass;
        [SerializeField]  private Text playerStatus;

        [SerializeField]  private Text JoinFee;
        [SerializeField]  private Text WinAmount;
        [SerializeField]  private Text Fee;

        [SerializeField] private Text MessageJoin;
        [SerializeField] private Text ServerMessage;
        
        [SerializeField]  private GameObject PrivateTablePopUp;
        [SerializeField]  private GameObject PrivateJoinTablePopUp;
        [SerializeField]  private InputField TableName;


        [SerializeField]  private GameObject Loading;
        [SerializeField]  private GameObject Ring;
        [SerializeField]  private FeeController FeeObject;
       
        [SerializeField]  private Challenge_Script challengeList;
        [SerializeField] private GameObject PlayButton;
        [SerializeField] private GameObject ChallengeButton;
        
        [SerializeField] private Text TableID;
        /// <summary>
        /// Cleared by the opponent-found and opponent-not-found handlers, which ends loadingView.
        /// Nothing here sets it back to true.
        /// </summary>
        bool loading = true;
        /// <summary>
        /// Unity calls Start after the first OnEnable, so the button and loading states set there
        /// are already in place. Start then fills in the local player and the fee and win texts.
        /// </summary>
        private void Start()
        {
            if(PrivateTablePopUp)
            {
                PrivateTablePopUp.SetActive(false);
            }
            if(PrivateJoinTablePopUp)
            {
                PrivateJoinTablePopUp.SetActive(false);
            }
            TableID.text = "";

            GameController.print("PoolGameManager.getInstance.CurrentUser.Name " + PoolGameManager.getInstance.CurrentUser.Name);
            playerClasss.Name = PoolGameManager.getInstance.CurrentUser.Name;
            playerClasss.Pic = PoolGameManager.getInstance.CurrentUser.Avatar;

            opponentClass.Name = "Searching";
            
            JoinFee.text = AddCash.getStringCoin("" + GameConstantData.entryFee);
            WinAmount.text = AddCash.getStringCoin("" + GameConstantData.winingAmount);
            Fee.text = "";
            // The cycling placeholder avatar runs only when GameManager's Table equals 1. Other
            // values leave the opponent as the plain "Searching" entry.
            if (GameManager.getInstance.Table == 1)
            {
                 StartCoroutine(loadingView());
            }
        }
        /// <summary>
        /// Every 0.5 seconds it picks a random placeholder picture. The int overload of
        /// Random.Range excludes the upper bound, so the names run from "AVTAR-0" to "AVTAR-5". It
        /// stops at the next check after `loading` turns false.
        /// </summary>
        IEnumerator loadingView()
        {
            while (loading) {
                opponentClass.Pic = "AVTAR-" + UnityEngine.Random.Range(0, 6);
                yield return new WaitForSeconds(0.5f);
            }
        }
        /// <summary>
        /// Resets the screen to its searching state before subscribing. Each += here has a matching
        /// -= in OnDisable. If one were left behind, the static event would keep calling into a
        /// disabled or destroyed object.
        /// </summary>
        private void OnEnable()
        {

            PlayButton.SetActive(false);
            ChallengeButton.SetActive(false);
            Loading.SetActive(true);
            FeeObject.gameObject.SetActive(false);
            
            PhotonController.onLeavingGame += onLeavingGame;
            PhotonController.onShowTableCodePopUp += onShowTableCodePopUp;
            PhotonController.onConsole += onConsole;
            PhotonController.onOpponentFind += onOpponentFind;
            PhotonController.onOpponentNotFind += onOpponentNotFind;
            PhotonController.onPhotonConnected += onPhotonConnected;
            PhotonController.onJoinRoom += onJoinRoom;
            PhotonController.onShowJoinRoomPopUp += onShowJoinRoomPopUp;

            PhotonController.onStartGame += StartGame;
            
            PhotonController.onShowChallengePopUp += onShowChallengePopUp;
            
        }
       
        private void onLeavingGame()
        {
        }

        void onPhotonConnected()
        {
        }
        void onJoinRoom(string room)
        {
            // For example, room "4821" displays "Game ID : 4821". Receiving a room id also ends
            // the loading indicator.
            TableID.text = "Game ID : " + room;
            Loading.SetActive(false);
        }
        void onShowJoinRoomPopUp(string message)
        {
            if(PrivateJoinTablePopUp)
            {
                MessageJoin.text = message;
                Loading.SetActive(false);
                PrivateJoinTablePopUp.SetActive(true);
            }
        }
        void onShowTableCodePopUp(string RoomID)
        {
            if (PrivateTablePopUp)
            {
                Loading.SetActive(false);
                PrivateTablePopUp.GetComponent<PrivateTable>().TableCode.text = RoomID;
                PrivateTablePopUp.SetActive(true);
            }
        }
        /// <summary>
        /// Concatenating with "" turns each property value into a string, so a missing or null
        /// entry shows as empty text instead of throwing.
        /// </summary>
        void onOpponentFind(ExitGames.Client.Photon.Hashtable properties)
        {
            loading = false;
            PlayButton.SetActive(true);
            ChallengeButton.SetActive(false);
            opponentClass.Name =""+ properties["DISPLAY_NAME"];
            opponentClass.Pic = "" + properties["PLAYER_PIC"];

            // Closes any private-table, join or challenge panel still open, because a match has
            // now been found.
            hidePopUPs();

            JoinFee.text = AddCash.getStringCoin("" + GameConstantData.entryFee);
            WinAmount.text = AddCash.getStringCoin("" + GameConstantData.winingAmount);
        }
        /// <summary>
        /// Each panel is checked for a live reference and for being active, so missing or already
        /// hidden panels are skipped.
        /// </summary>
        void hidePopUPs()
        {
            if (PrivateTablePopUp && PrivateTablePopUp.activeSelf)
            {
                PrivateTablePopUp.SetActive(false);
            }
            if (PrivateJoinTablePopUp && PrivateJoinTablePopUp.activeSelf)
            {
                PrivateJoinTablePopUp.SetActive(false);
            }
            if (challengeList && challengeList.gameObject.activeSelf)
            {
                challengeList.gameObject.SetActive(false);
            }

        }
        /// <summary>
        /// playerStatus grows with every message, but ServerMessage shows only the latest one.
        /// </summary>
        void onConsole(string message)
        {
            if (playerStatus)
            {
                playerStatus.text += message;
            }
            ServerMessage.text = message;
        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnable.
        /// </summary>
        private void OnDisable()
        {
            PhotonController.onLeavingGame -= onLeavingGame;
            PhotonController.onShowTableCodePopUp -= onShowTableCodePopUp;
            PhotonController.onConsole -= onConsole;
            PhotonController.onOpponentFind -= onOpponentFind;
            PhotonController.onOpponentNotFind -= onOpponentNotFind;
            PhotonController.onPhotonConnected -= onPhotonConnected;
            PhotonController.onJoinRoom -=  onJoinRoom;
            PhotonController.onShowJoinRoomPopUp -= onShowJoinRoomPopUp;

            PhotonController.onStartGame -= StartGame;
            
            PhotonController.onShowChallengePopUp -= onShowChallengePopUp;
        }

        /// <summary>
        /// Swaps the Play button for the Challenge button and shows a fixed placeholder opponent.
        /// </summary>
        void onOpponentNotFind()
        {
            ChallengeButton.SetActive(true);
            PlayButton.SetActive(false);
            loading = false;
            opponentClass.Name = "User not found";
            opponentClass.Pic = "AVTAR-0";
        }

        /// <summary>
        /// Loads the challenge list for PhotonController's current RoomID. It hides the Challenge
        /// button so the list cannot be opened again from here.
        /// </summary>
        public void showChallenge()
        {
            challengeList.gameObject.SetActive(true);
            challengeList.loadContent(PhotonController.RoomID);
            ChallengeButton.SetActive(false);
        }

        void onShowChallengePopUp(string room)
        {
            challengeList.gameObject.SetActive(true);
            challengeList.loadContent(room);
        }

        /// <summary>
        /// The total is twice the entry fee: an entry fee of 50 shows "100". Unlike the other
        /// amounts, it skips AddCash.getStringCoin formatting.
        /// </summary>
        void StartGame()
        {
            FeeObject.gameObject.SetActive(true);
            Fee.text = "" + (GameConstantData.entryFee * 2);
        }
        private void Update()
        {
            // Rotates the ring 5 degrees per frame, so its speed follows the frame rate.
            if (Ring.activeSelf)
            {
                Ring.transform.Rotate(Vector3.back, 5f);
            }
        }
    }
}
