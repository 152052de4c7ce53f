/*
 * Holds the title and detail text references for one bonus entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusCell : MonoBehaviour
{
    public Text title, Detail;
}
