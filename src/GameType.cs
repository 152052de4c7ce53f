using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameType : MonoBehaviour
{
    public Text Type;
    public Text EntryFee;
    public Text winnerCoin;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void updateGameType()
    {
        Type.text = "1 on 1";
    }

    public void selectCoin()
    {
        // Fee and prize are parsed from the shown labels. Non-numeric text throws before the scene
        // loads.
        GameConstantData.entryFee = int.Parse(EntryFee.text);
        GameConstantData.winingAmount = int.Parse(winnerCoin.text);

        SceneManager.LoadSceneAsync("GameScene");
    }

}
