/*
 * Runs the add-cash screen: it builds one PaymentCell per entry in Payment_Price, tracks the
 * selected amount, and sends a payment request. Selection flows through the static
 * PaymentCell.onSelectPrice event into onSelectPrice, which resets every cell and then highlights
 * the match. Coupons come from a COUPON_CODE request made on enable; picking one from the list
 * arrives through CouponCodeCell.onApplyCode and fills the coupon bar. MakePayment posts the user,
 * the coupon text and the amount. An OK reply opens the payment page in the browser and loads the
 * lobby. OnEnable and OnDisable must stay paired because both events are static.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AddCash : MonoBehaviour
{
    public Text CouponCode;
    public Text CouponDetail;
    public Sprite Selected;
    public Sprite NotSelected;
    public Text MyCoin;
    public Text myCoinForPayment;
    int paymentNumber;
    public GameObject CouponList;
    public GameObject CouponBar;
    public Text NumberOfCoupons;
    GameObject[] CoinCell;
    public GameObject sample;
    public Transform container;


    /// <summary>
    /// Holds the data array from the last COUPON_CODE reply and stays null until that reply
    /// arrives, so opening the list earlier hands null to CouponListPage.
    /// </summary>
    SimpleJSON.JSONNode TotalCoupons;
    public void ShowCouponList()
    {
        CouponList.SetActive(true);
        CouponList.GetComponent<CouponListPage>().ShowRecords(TotalCoupons);
    }
    public GameObject FirstPanel, AddMoneyPanel;
    public void AddMoneyAction()
    {
        FirstPanel.SetActive(false);
        AddMoneyPanel.SetActive(true);
    }
    public void BackToFirstPanel()
    {
        FirstPanel.SetActive(true);
        AddMoneyPanel.SetActive(false);
    }
    private void OnEnable()
    {
        BackToFirstPanel();
        PaymentCell.onSelectPrice += onSelectPrice;
        CouponBar.SetActive(false);

        CouponCode.text = "";

        // The balance shown is Coin plus DepositCoin, formatted as currency by getStringCoin.
        MyCoin.text = getStringCoin((PoolGameManager.getInstance.CurrentUser.Coin+PoolGameManager.getInstance.CurrentUser.DepositCoin) + "");
        NumberOfCoupons.text = "0";
        CouponCodeCell.onApplyCode += onApplyCode;
        // Clears the cells from an earlier enable so that reopening the screen does not stack a
        // second set.
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
        CoinCell = new GameObject[PoolGameManager.getInstance.Payment_Price.Count];
        for (int i = 0; i < PoolGameManager.getInstance.Payment_Price.Count; i++)
        {
            // Each price entry must be an integer string, or int.Parse throws and the later cells
            // are never built.
            int tmp = int.Parse((PoolGameManager.getInstance.Payment_Price[i]));

            GameObject serv = Instantiate(sample);
            serv.transform.SetParent(container);
            serv.transform.localScale = new Vector3(1, 1, 1);
            serv.transform.localPosition = new Vector3(0, 0, 0);
            serv.GetComponent<PaymentCell>().setCell(tmp);
            CoinCell[i] = serv;
        }

        // Preselects the first new cell so an amount is chosen before the user taps.
        CoinCell[0].GetComponent<PaymentCell>().clickOnCell();

        checkCoupon();


    }

    /// <summary>
    /// Passes the newly chosen amount to every cell, so each cell can restore its own unselected
    /// look before SelectBtn highlights the match.
    /// </summary>
    void DeSelectAll(int value)
    {

        foreach (GameObject child in CoinCell)
        {
            child.GetComponent<PaymentCell>().onDeselectPrice(value);
        }


    }
    /// <summary>
    /// Stores the amount for MakePayment and highlights each cell whose GameObject name equals the
    /// amount string; for example, 500 matches a cell named "500".
    /// </summary>
    private void SelectBtn(string btn)
    {
        myCoinForPayment.text = getStringCoin((btn));


        paymentNumber = int.Parse(btn);


        foreach (GameObject child in CoinCell)
        {


            if (child.name.Equals(btn))
            {


                child.transform.GetComponent<Image>().sprite = Selected;

                child.transform.GetChild(0).GetComponent<Text>().color = Color.white;


            }


        }


    }

    /// <summary>
    /// The static events keep their handlers after this object is disabled, so each subscription
    /// made in OnEnable is removed here.
    /// </summary>
    private void OnDisable()
    {
        CouponCodeCell.onApplyCode -= onApplyCode;
        PaymentCell.onSelectPrice -= onSelectPrice;
    }
    /// <summary>
    /// Called when a coupon is applied from the list: it shows the code and its detail, closes the
    /// list and reveals the bar.
    /// </summary>
    void onApplyCode(string code, string deta)
    {

        CouponCode.text = code;
        CouponDetail.text = deta;
        CouponList.SetActive(false);
        CouponBar.SetActive(true);

    }
    /// <summary>
    /// Emptying CouponCode means MakePayment then sends an empty coupon field.
    /// </summary>
    public void ClearCouponBar()
    {
        CouponCode.text = "";
        CouponDetail.text = "";
        CouponBar.SetActive(false);
    }
    /// <summary>
    /// Parses with the invariant culture, so a dot is the decimal mark, then formats as currency
    /// with no decimals in the hi-IN culture. Other screens call this too, and non-numeric text
    /// throws FormatException.
    /// </summary>
    public static string getStringCoin(string text)
    {
        decimal d = decimal.Parse((text), CultureInfo.InvariantCulture);


        text = string.Format(new CultureInfo("hi-IN"),
            "{0:c0}", d);

        return text;
    }
    public void checkCoupon()
    {
        WWWForm form = new WWWForm();
        form.AddField("TAG", "COUPON_CODE");

        WebRequestManager.getInstance.startRequest(form, getResponseCoupon);
    }
    void getResponseCoupon(bool e, string response)
    {
        GameController.print(response);
        if (e)
        {
            SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(response);
            if (data != null)
            {
                try
                {
                    string status = (string)data["status"];
                     
                    TotalCoupons = data["data"];
                    // The coupon counter shows the element count of the data node.
                    NumberOfCoupons.text = TotalCoupons.Count + "";

                }
                catch (System.Exception e1)
                {
                    print(e1);
                }

            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }


    public void closepanel()
    {

        SceneManager.LoadSceneAsync("LobiScene");
    }


    public void FreeCoin()
    {

        SceneManager.LoadSceneAsync("Advertise");
    }


    /// <summary>
    /// The coupon value is whatever the coupon label shows, and the coin value is the last amount
    /// stored by SelectBtn.
    /// </summary>
    public void MakePayment()
    {


        WWWForm form = new WWWForm();
        form.AddField("TAG", "MAKE_PAYMENT_REQUEST");

        form.AddField("user_id", PoolGameManager.getInstance.CurrentUser.ID);
        form.AddField("coupon", CouponCode.text);
        form.AddField("coin", paymentNumber+"");
        WebRequestManager.getInstance.startRequest(form,this.getResponse);
    }



    public void onSelectPrice(int btn)
    {

        DeSelectAll(btn);

        SelectBtn("" + btn);
    }


    /// <summary>
    /// Acts only on status OK: it reads order_id, logs a purchase event with the amount, opens the
    /// payment page and returns to the lobby. Other statuses do nothing, and exceptions are
    /// printed.
    /// </summary>
    private void getResponse(bool e, string response)
    {
        GameController.print(response);
        if (e)
        {
            SimpleJSON.JSONNode data = SimpleJSON.JSON.Parse(response);
            if (data != null)
            {
                try
                {

                    string status = (string)data["status"];
                     
                    SimpleJSON.JSONNode orderData = data["data"];
                    
                    if (status.Equals("OK"))
                    {

                        string order_id = (string)orderData["order_id"];
                        GameController.print("order id " + order_id);
                        WebRequestManager.getInstance.sendEventWithValue("purchase",""+paymentNumber);
                        // Escaping keeps spaces or '&' in the order id from breaking the query
                        // string.
                        Application.OpenURL("https://203.0.113.10/version3.1/app_payment.php?order_id=" + Uri.EscapeDataString(order_id));
                         closepanel();
                    }

                }
                catch (System.Exception e1)
                {
                    print(e1);

                }

            }
        }

    }



}
