/*
 * Fills the bet list with one BetButtonCell per GamePrice entry and handles the chosen price. When
 * there is enough coin it sets the entry fee and a table mode from the game type, then loads
 * PhotonGame. The challenge flag in SecurePlayerPrefs turns the game into a private multiplayer
 * create-table game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BetButtons : MonoBehaviour
{

    public GameObject cell;
    public Transform container;

    int currentCoin;
    private void OnEnable()
    {
        // The balance is captured only on enable, so later changes are not seen until the panel is
        // enabled again.
        currentCoin = (PoolGameManager.getInstance.CurrentUser.Coin+PoolGameManager.getInstance.CurrentUser.DepositCoin);

        BetButtonCell.onSelectBet += onSelectBet1;

        // Removes the rows of an earlier enable before rebuilding.
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
        



        for (int Index = 0; Index < PoolGameManager.getInstance.GamePrice.Count; Index++)
        {
            GameObject serv = Instantiate(cell);
            serv.transform.SetParent(container);
            serv.transform.localScale = new Vector3(1, 1, 1);
            serv.transform.localPosition = new Vector3(0, 0, 0);
            serv.GetComponent<BetButtonCell>().setCell(PoolGameManager.getInstance.GamePrice[Index]);
        }




    }

    private void OnDisable()
    {

        BetButtonCell.onSelectBet -= onSelectBet1;
    }
    public void onSelectBet1(int value)
    {

        // Same rule as BetButtonCell (100 gives 180); a fractional result is cut to whole coins.
        GameConstantData.winingAmount = (int)(((value * 2) - (((value * 2) * 0.01) * 10)));

        // winingAmount is set before this check, so it changes even when play is refused.
        if (currentCoin >= value)
        {
            GameConstantData.entryFee = value;
            // Private games use table 2 and one-to-one games use table 1; other game types leave
            // Table as it was.
            if (GameConstantData.GameType == GameConstantData.Private)
            {
                GameManager.getInstance.Table = 2;
            }
            if (GameConstantData.GameType == GameConstantData.OneToOne)
            {
                GameManager.getInstance.Table = 1;
            }
            // Challenge mode overrides the choice above, setting Table to 2, the private game
            // type, and the stored flags for creating a table.
            if (SecurePlayerPrefs.GetInt("CHALLENGE_GAME") == 1)
            {
                GameManager.getInstance.Multiplayer = true;
                GameManager.getInstance.FeeKey = "entry";
                SecurePlayerPrefs.SetInt("INVITATION_PANEL", 0);
                SecurePlayerPrefs.SetInt("CHALLENGE_GAME", 1);
                SecurePlayerPrefs.SetInt("CHALLENGE_ACCEPT", 0);
                GameConstantData.GameType = GameConstantData.Private;
                SecurePlayerPrefs.SetString("GAME_TYPE", "PRIVATE");
                SecurePlayerPrefs.SetString("PRIVATE_TABLE_TYPE", "CREATE_TABLE");
                GameManager.getInstance.Table = 2;
            }
            SceneManager.LoadSceneAsync("PhotonGame");
        }
        else
        {

            PopUpController.getInstance.Show("You don't have enough balence to play game.");

        }
    }
}
