/// <summary>
/// Lists players that can be challenged, one instantiated cell per entry. loadContent posts the
/// current user and entry fee, and getResponse parses the reply and adds a cell for each entry in
/// "data" under container. The room saved by loadContent is passed to every cell, so loadContent
/// must run before the response comes back.
/// </summary>
public class Challenge_Script : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform container;

	public UnityEngine.GameObject cell;

	public UnityEngine.UI.Text InviteMessage;

	private string currentRoom;

	private void OnEnable()
	{
		InviteMessage.text = PoolGameManager.getInstance.ChallengeInviteText;
	}

	public void shareApp()
	{
		GameConstantData.shareText("Play Real- Pool Game & Earn Money. Download Now: " + SecurePlayerPrefs.GetString("APP_DOWNLOAD_URL"));
	}

	public void loadContent(string room)
	{
		// Kept in a field because the callback only receives the response and needs the room for
		// each cell.
		currentRoom = room;
		UnityEngine.WWWForm wWWForm = new UnityEngine.WWWForm();
		wWWForm.AddField("TAG", "FREE_USER");
		wWWForm.AddField("user_id", PoolGameManager.getInstance.CurrentUser.ID);
		wWWForm.AddField("price", string.Concat(GameConstantData.entryFee));
		WebRequestManager.getInstance.startRequest(wWWForm, getResponse);
	}

	private void getResponse(bool e, string response)
	{
		// A false flag from the request manager ends handling silently.
		if (!e)
		{
			return;
		}
		try
		{
			SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(response);
			if (!(jSONNode != null))
			{
				return;
			}
			try
			{
				string text = (string)jSONNode["status"];
				SimpleJSON.JSONNode jSONNode2 = jSONNode["data"];
				if (!text.Equals("OK"))
				{
					PopUpController.getInstance.Show((string)jSONNode["message"]);
					return;
				}
				for (int i = 0; i < jSONNode2.Count; i++)
				{
					SimpleJSON.JSONNode jSONNode3 = jSONNode2[i];
					// A missing or non-numeric id throws here, and the inner catch stops all
					// remaining entries from being added.
					int id = int.Parse((string)jSONNode3["id"] ?? "");
					string image = jSONNode3["image"];
					string name = jSONNode3["name"];
					UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(cell);
					// Parenting before resetting scale and position makes both values relative to
					// container.
					gameObject.transform.SetParent(container);
					gameObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
					gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
					gameObject.GetComponent<ChallengePlayerPanel>().init(name, id, image, currentRoom);
				}
			}
			catch (System.Exception)
			{
			}
		}
		catch (System.Exception)
		{
		}
	}

	public void close()
	{
		base.gameObject.SetActive(value: false);
	}
}
