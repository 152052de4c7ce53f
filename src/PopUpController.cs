/*
 * Keeps one popup controller that persists across scenes, with a message panel and a yes/no ask
 * panel, and reports button clicks through static events. A caller opens a panel with a type code,
 * which is stored in popUpType. The button handler that runs hides both panels and passes that
 * code to subscribers of the matching event, so listeners can tell which prompt was answered.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpController : MonoBehaviour
{
    public delegate void ClickOkayAction(int type);

    public delegate void ClickYesAction(int type);

    public delegate void ClickNoAction(int type);

    private static PopUpController _instance;

    public Text message;
    public Text title;
    public Text askMessage;
    public GameObject Panel;
    public GameObject AskPanel;

    public static event ClickYesAction onClickYes;
    public static event ClickNoAction onClickNo;
    public static event ClickOkayAction onClickOkay;

    public static PopUpController getInstance
    {
        get { return _instance; }
    }

    public const int QUITE_POP = 1;
    public const int Error_POP = 2;
    private int popUpType;

    void Awake()
    {
        // A second copy destroys its own GameObject and returns early, so the first instance stays
        // the one that getInstance returns.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        popUpType = 0;

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Leaves popUpType unchanged, so ClickOkay reports the code from the last typed call, or 0 if
    /// there was none.
    /// </summary>
    public void Show(string msg)
    {
        message.text = msg;
        Panel.SetActive(true);
    }

    public void Show(string msg, int y)
    { popUpType = y;
       message.text = msg;
        Panel.SetActive(true);
    }
    
    public void ShowAskPop(string tite, string msg, int y)
    {
        popUpType = y;
        title.text = tite;
        askMessage.text = msg;
        AskPanel.SetActive(true);
    }

    public void ClickOkay()
    {
        Panel.SetActive(false);
        AskPanel.SetActive(false);
        // The event is null when nobody has subscribed, and invoking it then would throw.
        if (onClickOkay != null)
        {
            onClickOkay(popUpType);
        }
    }

    public void ClickYes()
    {
        Panel.SetActive(false);
        AskPanel.SetActive(false);
        if (onClickYes!=null)
        {
            onClickYes(popUpType);
        }
    }
    
    public void ClickNo()
    {
        Panel.SetActive(false);
        AskPanel.SetActive(false);
        if (onClickNo !=null)
        {
            onClickNo(popUpType);
        }

    }
}
