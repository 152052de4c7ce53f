/*
 * Whenever enabled, fills the three labels from the title, subtitle and text fields of the shared
 * BonusRules node; the back action hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusRuleScript : MonoBehaviour
{
    public Text title;
    public Text SubTitle, Detail;

    private void OnEnable()
    {
        title.text = (string)PoolGameManager.getInstance.BonusRules["title"];
        
        SubTitle.text = (string)PoolGameManager.getInstance.BonusRules["subtitle"];

        Detail.text = (string)PoolGameManager.getInstance.BonusRules["text"];

    }

    public void backAction()
    {
        this.gameObject.SetActive(false);

    }
}
