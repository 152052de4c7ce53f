using UnityEngine;

namespace CaltaTia
{
    /// <summary>
    /// Marks a cushion line of the table. BallRigid collects them; nothing of it is called yet.
    /// </summary>
    public class LineSolid : MonoBehaviour
    {
    }
}
