using System;
using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// The quit dialog. Its yes button raises onQuiteGame.
    /// </summary>
    public class QuitGameScript : MonoBehaviour
    {
        public static event Action onQuiteGame;

        public void Yes()
        {
            if (onQuiteGame != null)
            {
                onQuiteGame();
            }
        }
    }
}
