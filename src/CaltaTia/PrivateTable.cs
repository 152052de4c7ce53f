using UnityEngine;
using UnityEngine.UI;

namespace ProPool
{
    /// <summary>
    /// The pop-up that shows the code of a created private table.
    /// </summary>
    public class PrivateTable : MonoBehaviour
    {
        public Text TableCode;
    }
}
