/*
 * Fills one transaction-list row, either from plain strings through Init or from a JSON record
 * through updateCell. updateCell formats the c_date timestamp and places the amount in the credit
 * column or the debit column according to its sign.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class TransactionCell : MonoBehaviour
{
    public Text Description;
    public Text Date;
    public Text amount;
    public Text credit;
    public Text debit;
    public Text Transaction;

    public void Init(string des, string date, string amount, string de, string cr, string transaction)
    {
        Description.text = des;
        Date.text = date;
        this.amount.text = amount;
        credit.text = cr;
        debit.text = de;
        Transaction.text = transaction;
    }

    public void updateCell(JSONNode data)
    {
        // c_date must match yyyy-MM-dd HH:mm:ss exactly, or ParseExact throws FormatException.
        DateTime jsonDate = DateTime.ParseExact((string) data["c_date"] ?? "", "yyyy-MM-dd HH:mm:ss", null);

        string dateString = jsonDate.ToString("MMM dd, yyyy");
        // 12-hour time with AM/PM, for example 02:05 PM.
        string timeString = jsonDate.ToString("hh:mm tt");
        Date.text = dateString + " at " + timeString;

        Description.text = (string) data["description"] ?? "";
        Transaction.text = (string) data["transaction_id"] ?? "";
        amount.text = AddCash.getStringCoin((string) data["balance"] ?? "");

        // Uses the invariant culture so a decimal point parses the same under any device locale;
        // an amount of exactly zero goes to the debit column.
        float ams = float.Parse(((string) data["amount"]), System.Globalization.CultureInfo.InvariantCulture);
        if (ams > 0)
        {
            credit.text = AddCash.getStringCoin((string) data["amount"] ?? "");
            debit.text = "";
        }
        else
        {
            credit.text = "";
            debit.text = AddCash.getStringCoin((string) data["amount"] ?? "");
        }
    }
}
