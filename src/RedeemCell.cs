using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One redeem row in TransactionPanel.
/// </summary>
public class RedeemCell : MonoBehaviour
{
    public Text Number;
    public Text Amount;
    public Text Date;
    public Text Status;
    public Text Mobile;

    public void UpdateCell(int number, string amount, string date, string status, string mobile)
    {
        Number.text = number + "";
        Amount.text = amount;
        Date.text = date;
        Status.text = status;
        Mobile.text = mobile;
    }
}
