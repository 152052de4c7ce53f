/*
 * Shows three tabs of account history: transactions, purchases and redeems. Each is fetched
 * through WebRequestManager with a TAG field and the user's ID. Choosing a tab clears existing
 * cells, gives its button the Selected sprite, shows the matching header and sends the request.
 * The callback parses the JSON reply and instantiates one cell per record under container. The
 * loading spinner shows while a request is pending and is hidden on every callback path, while
 * NoRecord shows for empty results. Enabling the panel shows the combined coin balance and opens
 * the transaction tab.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class TransactionPanel : MonoBehaviour
{

	public Sprite Selected;
	public Sprite NotSelected;
	public Image[] Buttons;
	public GameObject[] Headers;
	public GameObject NoRecord;
	public GameObject loading;
	public GameObject UserCoinPanel;
	public Text UserCoin;
	public GameObject container;
	public GameObject purchase_cell;
	public GameObject transactionCell;
	public GameObject redeem_cell;
	void Start() {
		
	}

	void OnEnable(){
		// The balance is Coin plus DepositCoin, formatted by AddCash.getStringCoin.
		UserCoin.text = AddCash.getStringCoin ((PoolGameManager.getInstance.CurrentUser.Coin+PoolGameManager.getInstance.CurrentUser.DepositCoin).ToString());
		loading.SetActive (false);
		NoRecord.SetActive (false);
		// Buttons[0] and Headers[0] belong to the transaction tab, Headers[1] to purchases and
		// Headers[2] to redeems.
		loadHostory (Buttons [0]);

	}
	void ShowHeader(GameObject obj){
		foreach (GameObject o in Headers) {
			o.SetActive (false);
		}
		obj.SetActive (true);


	}
	void SelectLast(Image img){
		foreach(Image i in Buttons){
			i.sprite = NotSelected;
		}
		img.sprite = Selected;
	}
	void Update(){
		if (loading.activeSelf) {
			// Spins the loading image three degrees per frame while it is active.
			loading.transform.Rotate (Vector3.back, 3f);
		}
	}

	public void ClosePanel() {
		SceneManager.LoadSceneAsync ("LobiScene");
	}
	/// <summary>
	/// Finds cells by tag across the whole scene, so every object tagged Redeem, TransactionCell or
	/// purchase is destroyed, not only the children of container. The coin panel is hidden here and
	/// only loadHostory shows it again.
	/// </summary>
	void clearUserPanel(){
		NoRecord.SetActive (false);
		UserCoinPanel.SetActive (false);
		try {
			//DestroyObjects everything 
			GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Redeem");
			foreach (GameObject gameObject in gameObjects) {
				Destroy(gameObject);
			}
			GameObject[] gameTransObjects = GameObject.FindGameObjectsWithTag("TransactionCell");
			foreach (GameObject gameTransObject in gameTransObjects) {
				Destroy(gameTransObject);
			}

			GameObject[] gameObjects1 = GameObject.FindGameObjectsWithTag("purchase");
			foreach (GameObject gameObject in gameObjects1) {
				Destroy(gameObject);
			}
		} catch (System.Exception e) {
			
		}

	}

	public void CoinPurchaseAction(Image img)
	{

		clearUserPanel ();
		SelectLast(img);
		ShowHeader(Headers[1]);
		getPurchaseHistory ();
	}
public void CoinRedeemAction(Image img)
	{
		clearUserPanel ();
		SelectLast(img);
		ShowHeader(Headers[2]);
		getRedeemHistory ();
	}
	public void loadHostory(Image img)
	{
		clearUserPanel ();
		SelectLast(img);
		ShowHeader(Headers[0]);
		UserCoinPanel.SetActive (true);
		getTransactionHistory ();

	}
	void getTransactionHistory(){
		loading.SetActive (true);
		WWWForm form = new WWWForm();
		form.AddField("TAG", "TRANSACTION_HISTORY");
		form.AddField ("user_id", (PoolGameManager.getInstance.CurrentUser.ID).ToString());
		WebRequestManager.getInstance.startRequest (form, ServerRequestTransaction);
	}
	/// <summary>
	/// e is the success flag from WebRequestManager. When it is false, the spinner is hidden and
	/// the list stays empty.
	/// </summary>
	void ServerRequestTransaction(bool e, string response){
		if (e)
		{
			try {
				JSONNode json = JSON.Parse(response);
				if (json != null)
				{
					try {
						string status = (string)json ["status"];
						JSONNode data = json ["data"];
						if (status.Equals ("OK")) {
							if (data.Count <= 0) {
								NoRecord.SetActive (true);
							} else {
								NoRecord.SetActive (false);
							}
							for (int i = 0; i < data.Count; i++) {
								JSONNode node = data[i];
								// SetParent keeps the world transform by default, so scale and
								// local position are reset to one and zero after parenting.
								GameObject obj = Instantiate (transactionCell) as GameObject;
								obj.transform.SetParent (container.transform);
								obj.transform.localScale = new Vector3 (1f, 1f, 1f);
								obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
								// Each record node goes to TransactionCell.updateCell unchanged;
								// this handler maps no fields.
								obj.GetComponent<TransactionCell>().updateCell(node);

							}
							loading.SetActive (false);
						} else {
							// A status other than OK is shown the same way as an empty result.
							NoRecord.SetActive (true);
							loading.SetActive (false);
						}
					} catch (System.Exception) {
						loading.SetActive (false);
					}

				} else {
					loading.SetActive (false);
				}

			} catch (System.Exception) {
				loading.SetActive (false);
			}
		}
		else {
			
			loading.SetActive (false);
		}
	}

	void getPurchaseHistory() {
		WWWForm form = new WWWForm();
		form.AddField("TAG", "PAYMENT_HISTORY");
		form.AddField ("user_id", (PoolGameManager.getInstance.CurrentUser.ID).ToString());
		WebRequestManager.getInstance.startRequest (form, ServerRequestPurchase);
		loading.SetActive (true);
	}
	void ServerRequestPurchase(bool e, string response){
		if (e)
		{
			
		loading.SetActive (false);
		JSONNode json = JSON.Parse(response);
			loading.SetActive (false);
		if (json != null)
		{
			try {
				string status = (string)json ["status"];
				JSONNode data = json ["data"];
				if (status.Equals ("OK")) {
					if (data.Count <= 0) {
						NoRecord.SetActive (true);
					} else {
						NoRecord.SetActive (false);
					}
					for (int i = 0; i < data.Count; i++) {
					string stus="";
							JSONNode node = data[i];

							string requestId = (string)node["request_id"];
							string pay_amount = (string)node["payed_amount"];
							string date = (string)node["payment_date"];
							string status1 = (string)node["status"];
					GameObject obj = Instantiate (purchase_cell) as GameObject;
						obj.transform.SetParent (container.transform);
						obj.transform.localScale = new Vector3 (1f, 1f, 1f);
						obj.transform.localPosition = new Vector3 (0f, 0f, 0f);

					// Purchase status codes: 1 shows Success, 0 shows Pending, and any other value
					// shows Failed.
					if(status1.Equals("1")){
							stus = "Success";
					}
						else if(status1.Equals("0"))
					{
							stus = "Pending";
					}else{
							stus = "Failed";
						}
					
						// Rows are numbered from 1 in the order the server sends them.
						obj.GetComponent<PurchaseCell>().UpdateCell(i+1,pay_amount,requestId,date,stus);
					
				}
				}
			}catch(System.Exception){
			
			}
		}
		}
		else{
			loading.SetActive (false);
		}
	}
	void getRedeemHistory() {
		loading.SetActive (false);
		WWWForm form = new WWWForm();
		form.AddField("TAG", "REDEEM_HISTORY");
		form.AddField ("user_id", (PoolGameManager.getInstance.CurrentUser.ID).ToString());
		WebRequestManager.getInstance.startRequest (form, ServerRequestRedeem);
		loading.SetActive (true);
	}
	void ServerRequestRedeem(bool e, string response){
		if (e)
		{
			loading.SetActive (false);
		JSONNode json = JSON.Parse(response);
			loading.SetActive (false);
			if (json != null)
			{
				string status = (string)json ["status"];
				JSONNode data = json ["data"];
				if (status.Equals ("OK")) {
					if (data.Count <= 0) {
						NoRecord.SetActive (true);
					} else {
						NoRecord.SetActive (false);
					}
					for (int i = 0; i < data.Count; i++) {
						string stus="";
						JSONNode node = data[i];
						
						string amount = (string)node["amount"];
						string date = (string)node["date"];
						string status1 = (string)node["status"];
						string mobile = (string)node["mobile_number"];
				// Redeem status codes: 1 is Success, 0 is Pending, 8 is Refund, and anything else
				// is Failed.
				if(status1.Equals("1")){
								stus = "Success";
						}
						else if(status1.Equals("0"))
						{
								stus = "Pending";
							}
						else if(status1.Equals("8"))
						{
							stus = "Refund";
						}else{
								stus = "Failed";
							}
						
						GameObject obj = Instantiate (redeem_cell) as GameObject;
						obj.transform.SetParent (container.transform);
						obj.transform.localScale = new Vector3 (1f, 1f, 1f);
						obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
						// The row number and the mapped status label are passed along with the raw
						// amount, date and mobile strings.
						obj.GetComponent<RedeemCell>().UpdateCell(i+1,amount,date,stus,mobile);

					}
				}
				else{
					// A status other than OK shows NoRecord and creates no cells.
					NoRecord.SetActive (true);
				}
		}
		}
		else{
			loading.SetActive (false);
		}
	}

}
