/*
 * Sets up one bet-table row from a JSON node with the price, an ON flag and a timing label,
 * showing the entry fee and the winnings. A row that is playable raises the static onSelectBet
 * event with its price when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetButtonCell : MonoBehaviour
{
    public Text EntryFee, WinAmount;
    public GameObject OpenStrip, CloseStrip;
    public GameObject PlayNowBtn, Cover;

    public Text OpenText, CloseText;

    int coinValue;
    bool isActive;
    public delegate void SelectBet(int value);
    public static event SelectBet onSelectBet;


    public void setCell(SimpleJSON.JSONNode d)
    {

        coinValue = int.Parse(d["price"]+"");


        // The row is playable when ON is 1 or the game type is private; otherwise Cover is shown
        // and the play button is hidden.
        if (int.Parse(d["ON"] + "") == 1 || GameConstantData.GameType==GameConstantData.Private)
        {
            OpenStrip.SetActive(true);
            OpenText.text = "Open Table";
            CloseStrip.SetActive(true);
            CloseText.text = "" + d["TimingLabel"];



            Cover.SetActive(false);
            PlayNowBtn.SetActive(true);
            isActive = true;
        }
        else
        {
            OpenStrip.SetActive(false);
            OpenText.text = "Open Table";


            Cover.SetActive(true);

            CloseStrip.SetActive(true);
            CloseText.text = "" + d["TimingLabel"];




            PlayNowBtn.SetActive(false);
            isActive = false;
        }
        EntryFee.text = AddCash.getStringCoin("" + coinValue);
        // The winnings are twice the fee minus ten percent of that, which is 1.8 times the fee: 50
        // gives 100 - 10 = 90.
        WinAmount.text = AddCash.getStringCoin("" + (((coinValue * 2) - (((coinValue * 2) * 0.01) * 10))));
    }



    public void onDeselectBet(int value)
    {
        int currentBtn = value;
        int thisBtn = coinValue;
      
    }


    public void clickOnCell()
    {
        


        // Clicks on rows that are not playable, or with no subscriber, raise nothing.
        if (isActive == true && onSelectBet != null)
        {
            
            onSelectBet(coinValue);

        }
    }
}
