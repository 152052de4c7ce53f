using UnityEngine;

/// <summary>
/// The game scene's controller. Other screens leave it a status Message to show.
/// </summary>
public class GameController : MonoBehaviour
{
    public static string Message;
}
