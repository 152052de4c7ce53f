using UnityEngine;

/// <summary>
/// The chosen table's fee, prize and type, and the Android share sheet and toast.
/// </summary>
public static class GameConstantData
{
    public const int OneToOne = 0;
    public const int Private = 1;

    public static int entryFee;
    public static int winingAmount;
    public static int TokenLimit;
    public static int GameType = OneToOne;

    /// <summary>
    /// Opens the phone's share sheet with the text (an ACTION_SEND intent in a chooser).
    /// </summary>
    public static void shareText(string text)
    {
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
        intent.Call<AndroidJavaObject>("setType", "text/plain");
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "Share via");
        currentActivity().Call("startActivity", chooser);
    }

    public static void showToastAndroid(string message)
    {
        AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
        // 0 is Toast.LENGTH_SHORT.
        AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", currentActivity(), message, 0);
        toast.Call("show");
    }

    static AndroidJavaObject currentActivity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }
}
