/*
 * Keeps one UserActions alive across scenes, reached through getInstance. Its Action property
 * holds one of the integer codes below for connection, room and game steps.
 */
using UnityEngine;

public class UserActions : MonoBehaviour
{

    public int Action { get; set; }
    private static UserActions _instance;
    public static UserActions getInstance { get { return _instance; } }

    void Awake()
    {
        // A second copy destroys its own game object, so getInstance keeps pointing at the first
        // one.
        if (_instance != null && _instance !=this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void ClearAll()
    {
        Destroy(_instance.gameObject);
    }
    public const int FIRST_CONNECT = 1;
    public const int SERVER_CONNECTED = 2;
    public const int WANT_TO_JOIN_NEW_ROOM = 3;
    public const int WANT_TO_JOIN_OLD_ROOM = 4;
    public const int WANT_TO_LEAVE_ROOM = 5;
    public const int LEAVE_GAME = 6;
    public const int GAME_OVER = 7;

    public const int SERVER_DISCONNECT = 9;

    public const int WANT_TO_JOIN_LOBBY = 8;
}
