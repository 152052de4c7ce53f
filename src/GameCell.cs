using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One past match in GameHistory.
/// </summary>
public class GameCell : MonoBehaviour
{
    public Text Room;
    public Text Winner;
    public Text Opponent;
    public Text Date;
    public Text Amount;
    public Image WinnerPic;
    public Image OpponentPic;

    public void UpdateCell(string room, string winner, string opponent, string date, string amount, string winnerImage, string opponentImage)
    {
        Room.text = room;
        Winner.text = winner;
        Opponent.text = opponent;
        Date.text = date;
        Amount.text = amount;
        setAvtar(WinnerPic, winnerImage);
        setAvtar(OpponentPic, opponentImage);
    }

    /// <summary>
    /// As TopBar does: "AVTAR-3" shows Resources "Avtar/3"; any other value leaves the sprite.
    /// </summary>
    public static void setAvtar(Image pic, string avatar)
    {
        if (avatar != null && avatar.Contains("AVTAR"))
        {
            pic.sprite = Resources.Load<Sprite>("Avtar/" + avatar.Split('-')[1]);
        }
    }
}
