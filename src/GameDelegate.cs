/// <summary>
/// Static events shared between screens.
/// </summary>
public static class GameDelegate
{
    public delegate void UserVerificationDone(string message, bool status);
    public static event UserVerificationDone onUserVerificationDone;

    public static void userVerificationDone(string message, bool status)
    {
        if (onUserVerificationDone != null)
        {
            onUserVerificationDone(message, status);
        }
    }

    /// <summary>
    /// The avatar button's name n becomes the current user's Avatar "AVTAR-n".
    /// </summary>
    public static void selectAvtarName(string name)
    {
        PoolGameManager.getInstance.CurrentUser.Avatar = "AVTAR-" + name;
    }
}
