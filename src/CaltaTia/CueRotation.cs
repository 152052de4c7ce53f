using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// The drag control that turns the cue. angle holds the last drag's turn; BallBehaviour
    /// applies it and sets it back to 0.
    /// </summary>
    public class CueRotation : MonoBehaviour
    {
        public static float angle;

        /// <summary>
        /// Called by the scene's drag trigger with the degrees dragged.
        /// </summary>
        public void OnDrag(float degrees)
        {
            angle = degrees;
            BaseGameManager.RotateCue(degrees);
        }
    }
}
