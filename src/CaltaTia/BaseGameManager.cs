using System;
using UnityEngine;
using UnityEngine.UI;

namespace CaltaTia
{
    /// <summary>
    /// The table's hub: static events that the table scripts subscribe to, each raised by one
    /// static method that the scene's buttons and controls call, and the cue state they share.
    /// </summary>
    public class BaseGameManager : MonoBehaviour
    {
        public static event Action<string> onSelectPocket;
        public static event Action onCallOnPocket;
        public static event Action onremoveCallOnPocket;
        public static event Action onShowController;
        public static event Action onHideController;
        public static event Action<float> onCueRotation;
        public static event Action onFireBall;
        public static event Action<int> onPlayerTurn;
        public static event Action<Cue> onUpdateCue;

        public static float Cue_Power;
        // Set when the power control is let go; BallBehaviour clears it when it fires.
        public static bool fireAction;
        public static bool isCueEnable = true;

        static BaseGameManager instance;
        // Shows the cue's validity on the game screen.
        public Text CueValidity;

        void Awake()
        {
            instance = this;
            isCueEnable = true;
        }

        public static void SelectPocket(string name)
        {
            if (onSelectPocket != null) onSelectPocket(name);
        }

        public static void CallOnPocket()
        {
            if (onCallOnPocket != null) onCallOnPocket();
        }

        public static void RemoveCallOnPocket()
        {
            if (onremoveCallOnPocket != null) onremoveCallOnPocket();
        }

        public static void ShowController()
        {
            if (onShowController != null) onShowController();
        }

        public static void HideController()
        {
            if (onHideController != null) onHideController();
        }

        public static void RotateCue(float degrees)
        {
            if (onCueRotation != null) onCueRotation(degrees);
        }

        public static void FireBall()
        {
            if (onFireBall != null) onFireBall();
        }

        public static void PlayerTurn(int side)
        {
            if (onPlayerTurn != null) onPlayerTurn(side);
        }

        public static void ChangeCue(Cue cue)
        {
            if (onUpdateCue != null) onUpdateCue(cue);
        }

        public static void updateCueValidity(string text)
        {
            if (instance && instance.CueValidity)
            {
                instance.CueValidity.text = text;
            }
        }
    }
}
