using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One payment row in TransactionPanel.
/// </summary>
public class PurchaseCell : MonoBehaviour
{
    public Text Number;
    public Text Amount;
    public Text RequestId;
    public Text Date;
    public Text Status;

    public void UpdateCell(int number, string amount, string requestId, string date, string status)
    {
        Number.text = number + "";
        Amount.text = amount;
        RequestId.text = requestId;
        Date.text = date;
        Status.text = status;
    }
}
