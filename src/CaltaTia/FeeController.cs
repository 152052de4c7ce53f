using UnityEngine;

namespace ProPool
{
    /// <summary>
    /// The fee panel of the matchmaking screen. SearchScript only shows and hides it.
    /// </summary>
    public class FeeController : MonoBehaviour
    {
    }
}
