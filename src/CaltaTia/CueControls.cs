using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// The power control. Dragging pulls the cue back; letting go fires. It hides while the balls
    /// run and shows itself again on onShowController, so it listens from Awake to OnDestroy.
    /// </summary>
    public class CueControls : MonoBehaviour
    {
        public float MaxPower = 10;
        static CueControls panel;

        void Awake()
        {
            panel = this;
            BaseGameManager.onShowController += Show;
        }

        void OnDestroy()
        {
            BaseGameManager.onShowController -= Show;
        }

        void Show()
        {
            gameObject.SetActive(true);
        }

        public static void HidePanel()
        {
            if (panel)
            {
                panel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called by the scene's drag trigger with the power dragged to (0 to MaxPower).
        /// </summary>
        public void OnDrag(float power)
        {
            if (!BaseGameManager.isCueEnable) return;
            BaseGameManager.Cue_Power = Mathf.Clamp(power, 0, MaxPower);
            BaseGameManager.FireBall();
        }

        public void OnRelease()
        {
            if (!BaseGameManager.isCueEnable) return;
            BaseGameManager.fireAction = true;
            BaseGameManager.FireBall();
        }
    }
}
