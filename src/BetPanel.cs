/*
 * Runs a fixed six-button bet panel whose GameObject names are the fee amounts. OnEnable snapshots
 * the balance, shows the table-type panel and preselects the 50 button through ClickOnButton.
 * ClickOnButton resets all six looks, marks the chosen one and stores its fee in gameCoin and the
 * winnings. clicktoPlay checks that fee against the balance and loads PhotonGame, or shows a popup
 * and moves to PaymentPage. joinTable, CreateTable and JoinTableAction set the table mode or the
 * join type before changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BetPanel : MonoBehaviour
{
    /// <summary>
    /// Set only by clicktoPlay and zeroed by ClosedPanelAction; JoinTableAction sends it as the
    /// entry fee, so it is 0 unless clicktoPlay ran first.
    /// </summary>
    int coin;
    /// <summary>
    /// Fee of the selected button, set by ClickOnButton.
    /// </summary>
    int gameCoin;
    public GameObject click50Select;
    public GameObject click100Select;
    public GameObject click200Select;
    public GameObject click500Select;
    public GameObject click2000Select;
    public GameObject click1000Select;
    int currentCoin;
    public Text BetAmount, WinAmount;

    public Sprite NormalBetSprite;
    public Sprite SelectBetSprite;

    public Sprite NormalBetRingSprite;
    public Sprite SelectBetRingSprite;


    public Sprite TokenSelectedSprite;
    public Sprite TokenDeselectedSprite;

    public GameObject TableTypePanel;
    private void Awake()
    {

    }

    /// <summary>
    /// Joining a table clears the entry fee and winnings and uses table mode 3.
    /// </summary>
    public void joinTable()
    {
        GameConstantData.entryFee = 0;
        GameConstantData.winingAmount = 0;
        GameManager.getInstance.Table = 3;
        SceneManager.LoadSceneAsync("PhotonGame");
    }








    /// <summary>
    /// Chooses table mode 2 and hides the type panel, leaving the bet buttons to pick a fee.
    /// </summary>
    public void CreateTable()
    {

        GameManager.getInstance.Table = 2;

        TableTypePanel.SetActive(false);
    }


    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {

        // A balance snapshot that clicktoPlay compares against, refreshed only on enable.
        currentCoin = (PoolGameManager.getInstance.CurrentUser.Coin+PoolGameManager.getInstance.CurrentUser.DepositCoin);


        TableTypePanel.SetActive(true);

        click50Select.GetComponent<Button>().interactable = true;
        click100Select.GetComponent<Button>().interactable = true;
        click50Select.GetComponent<Button>().interactable = true;
        click200Select.GetComponent<Button>().interactable = true;
        click500Select.GetComponent<Button>().interactable = true;
        click1000Select.GetComponent<Button>().interactable = true;
        click2000Select.GetComponent<Button>().interactable = true;
        // Preselecting gives gameCoin and the winnings valid values before the user picks.
        ClickOnButton(click50Select);
    }

    void clearTokenButton()
    {

    }

    public void clicktoPlay()
    {
        // A balance equal to the fee is enough.
        if (currentCoin >= gameCoin)
        {
            GameConstantData.entryFee = gameCoin;
            coin = gameCoin;
            SceneManager.LoadSceneAsync("PhotonGame");
        }
        else
        {
            PopUpController.getInstance.Show("You don't have enough balence to play game.");
            // After the popup, the coroutine waits one second and then opens PaymentPage.
            StartCoroutine(ShowPopup());
        }
    }

    public void ClickOnTokenButton(GameObject btn)
    {
        clearTokenButton();
        btn.GetComponent<Image>().sprite = TokenSelectedSprite;
        // The token button's name must parse as an integer; it becomes the token limit.
        GameConstantData.TokenLimit = int.Parse(btn.name);
        findRoundImage(btn, SelectBetRingSprite, Color.white);
    }

    public void ClickOnButton(GameObject btn)
    {
        DeSelectAll();
        BetAmount.text = "Entry Fee:" + btn.name;
        btn.GetComponent<Image>().sprite = SelectBetSprite;
        findRoundImage(btn, SelectBetRingSprite, Color.white);
        // The button name must be an integer string, such as the 50 button's name "50".
        int fee = int.Parse(btn.name);
        WinAmount.text = "Winning Amt:" + ((fee * 2) - (((fee * 2) * 0.01) * 10));
        // The double result is parsed back as an int through its string form: fee 50 gives 90, and
        // "90" parses to 90.
        GameConstantData.winingAmount = int.Parse("" + ((fee * 2) - (((fee * 2) * 0.01) * 10)));
        gameCoin = fee;
    }

    public void JoinTableAction()
    {
        GameConstantData.entryFee = coin;
        SecurePlayerPrefs.SetString("PRIVATE_TABLE_TYPE", "JOIN_TABLE");
        SceneManager.LoadSceneAsync("GameScene");
    }

    public void ClosedPanelAction()
    {
        coin = 0;
        // Clears the stored game type before returning to the lobby.
        SecurePlayerPrefs.SetString("GAME_TYPE", "");
        SceneManager.LoadSceneAsync("LobiScene");
    }

    public void selectCoin(GameObject background, int value)
    {
        // Loads the sprite by path from a Resources folder and applies it to the given background.
        background.GetComponent<Image>().sprite = Resources.Load<Sprite>("images/Button_coins_selected");
    }

    public void DeSelectAll()
    {
        click50Select.GetComponent<Image>().sprite = NormalBetSprite;
        click100Select.GetComponent<Image>().sprite = NormalBetSprite;
        click200Select.GetComponent<Image>().sprite = NormalBetSprite;
        click500Select.GetComponent<Image>().sprite = NormalBetSprite;
        click2000Select.GetComponent<Image>().sprite = NormalBetSprite;
        click1000Select.GetComponent<Image>().sprite = NormalBetSprite;

        findRoundImage(click50Select, NormalBetRingSprite, Color.white);
        findRoundImage(click100Select, NormalBetRingSprite, Color.white);
        findRoundImage(click200Select, NormalBetRingSprite, Color.white);
        findRoundImage(click500Select, NormalBetRingSprite, Color.white);
        findRoundImage(click2000Select, NormalBetRingSprite, Color.white);
        findRoundImage(click1000Select, NormalBetRingSprite, Color.white);
    }

    /// <summary>
    /// Only direct children are changed: each child Image gets the sprite, and each child Text gets
    /// the colour.
    /// </summary>
    void findRoundImage(GameObject obj, Sprite sp, Color color)
    {
        foreach (Transform child in obj.transform)
        {
            if (child.GetComponent<Image>())
            {
                child.GetComponent<Image>().sprite = sp;
            }
            if (child.GetComponent<Text>())
            {
                child.GetComponent<Text>().color = color;
            }
        }
    }

    IEnumerator ShowPopup()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadSceneAsync("PaymentPage");
    }
}
