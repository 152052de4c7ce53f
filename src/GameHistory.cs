/*
 * Fetches the current user's game history from the server and fills a scrolling container with one
 * GameCell per record. Each time the object is enabled, getGameHistory destroys cells tagged
 * "gamecell" from an earlier load. It then calls getPurchaseHistory, which posts a GAME_HISTORY
 * request and shows a spinner that Update rotates while it is visible. The reply arrives in
 * ServerRequestPurchase, which hides the spinner and shows the empty-state object when the data
 * array is empty. For each record it splits the embedded player list into the winner and the other
 * player, then hands everything to a new cell.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameHistory : MonoBehaviour
{
    public GameObject CloseBtn;
    public GameObject NoRecord;
    public GameObject loading;
    public GameObject container;
    public GameObject gameCell;
    // Awake runs before the first OnEnable, which shows the loader
    void Awake()
    {
        // Both start hidden; getPurchaseHistory turns the spinner on once the request has been
        // started.
        loading.SetActive(false);
        NoRecord.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Turns the loader 3 degrees per frame only while it is visible, so its speed follows the
        // frame rate.
        if (loading.activeSelf)
        {
            loading.transform.Rotate(Vector3.back, 3);
        }
    }
    private void OnEnable()
    {
        getGameHistory();
    }

    public void ClosePanel()
    {
        SceneManager.LoadSceneAsync("LobiScene");
    }
    public void getGameHistory()
    {
        try
        {
            // Only objects carrying the "gamecell" tag are removed, so rows from an earlier
            // opening are cleared only if the gameCell prefab has that tag.
            foreach (GameObject al in GameObject.FindGameObjectsWithTag("gamecell"))
            {
                Destroy(al);
            }
        }
        catch (Exception)
        {

        }
        getPurchaseHistory();
    }

    private void getPurchaseHistory()
    {
        WWWForm data = new WWWForm();
        data.AddField("TAG", "GAME_HISTORY");
        data.AddField("user_id", "" + PoolGameManager.getInstance.CurrentUser.ID);
        // ServerRequestPurchase is called back later with a success flag and the raw response
        // text.
        WebRequestManager.getInstance.startRequest(data, new WebRequestManager.RequestData(ServerRequestPurchase));
        loading.SetActive(true);
    }

    void ServerRequestPurchase(bool e, string response)
    {
        // On a failed request the spinner is hidden and nothing else changes; no message is shown.
        if (e)
        {
            try
            {
                loading.SetActive(false);
                JSONNode N = JSON.Parse(response);
                loading.SetActive(false);
                if (N != null)
                {
                    try
                    {
                        var result = (string)N["status"];
                        JSONNode data = N["data"];
                        // Any status other than "OK" shows the server's message in a popup instead
                        // of building rows.
                        if (result.Equals("OK"))
                        {
                            if (data.Count <= 0)
                            {
                                NoRecord.SetActive(true);
                            }
                            else
                            {
                                NoRecord.SetActive(false);
                            }
                            for (int i = 0; i < data.Count; i++)
                            {
                                JSONNode item = data[i];

                                string Room_id = (string)item["room_id"];
                                string Winning_amount = (string)item["winning_amount"];
                                string Date = (string)item["date"];
                                string winner = (string)item["winner_player"] ?? "";
                                string oprid = "";
                                string opprimg = "";
                                string prid = "";
                                string primg = "";
                                // The "player" field holds a JSON string rather than a nested
                                // array, so it is parsed a second time.
                                JSONNode players = JSON.Parse((string)item["player"] ?? "");
                                for (int p = 0; p < players.Count; p++)
                                {
                                    JSONNode item1 = players[p];
                                    // A player whose id differs from winner_player becomes the
                                    // opponent, and with more than two players only the last such
                                    // one is kept. Example: players A (id 7) and B (id 9) with
                                    // winner "9" give prid = B's name and oprid = A's name.
                                    if (!((string)item1["player_id"] ?? "").Equals(winner))
                                    {
                                        oprid = (string)item1["player_name"] ?? "";
                                        opprimg = (string)item1["player_image"] ?? "";
                                    }
                                    else
                                    {
                                        prid = (string)item1["player_name"] ?? "";
                                        primg = (string)item1["player_image"] ?? "";
                                    }
                                }
                                GameObject info = Instantiate(gameCell) as GameObject;

                                // Scale and position are reset after parenting so the cell uses
                                // the container's local space rather than keeping world values.
                                info.transform.SetParent(container.transform);
                                info.transform.localScale = new Vector3(1, 1, 1);
                                info.transform.localPosition = new Vector3(0, 0, 0);

                                info.GetComponent<GameCell>().UpdateCell(Room_id, prid, oprid, Date, Winning_amount, primg, opprimg);
                            }
                        }
                        else
                        {
                            PopUpController.getInstance.Show((string)N["message"]);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            catch (Exception)
            {

            }
        }
        else
        {
            loading.SetActive(false);
        }
    }
}
