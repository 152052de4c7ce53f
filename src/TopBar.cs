/*
 * Drives a top bar that shows the current user's name, combined coin balance, bonus and avatar,
 * shows or hides the chat, WhatsApp and challenge buttons from flags on PoolGameManager, and
 * rotates image ads. Each time it is enabled it refreshes the game server, redraws the user info,
 * starts the ad slider when ads are running, and subscribes to user verification so that a
 * successful verification redraws the info again. OnDisable removes that subscription. The buttons
 * load the payment or share scenes, open the profile panel, or open the ad link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using SimpleJSON;

public class TopBar : MonoBehaviour
{
    public Image Pic;
    public Text Name;
    public Text Coin;
    public Text Bonus;
    public GameObject userProfilePanel;
    public GameObject CueShop;
    public GameObject challengeBtn;
    public Image ads_Object;
    public GameObject whatsAppButton;
    public GameObject gameChatButton;
    public GameObject Loading;

    public Text timer2PegText;
    /// <summary>
    /// Start runs after the first OnEnable, so the ad image stays hidden until loadImageAds reaches
    /// its slider loop and shows it again.
    /// </summary>
    void Start() {
        userProfilePanel.SetActive(false);
        ads_Object.gameObject.SetActive(false);
        timer2PegText.text = "";
    }
    void Update() { }

    void OnApplicationFocus(bool hasFocus)
    {
    }

    public void showCueShop() {
        CueShop.SetActive(true);
    }
    void OnEnable() {

        if (PoolGameManager.getInstance.Ad_Running) {
            StartCoroutine(loadImageAds());
        }
        else {
            ads_Object.gameObject.SetActive(false);
        }

        PoolGameManager.getInstance.RefreshGameServer();
        updateUserInfo();
        // Paired with the removal in OnDisable, so repeated enable and disable cycles never leave
        // more than one handler attached.
        GameDelegate.onUserVerificationDone += onUserVerificationDone;
    }

    private void onUserVerificationDone(string message, bool status) {

        if (status) {
            updateUserInfo();
        }
    }

    /// <summary>
    /// Reads every value from PoolGameManager.CurrentUser on each call, so it can be rerun after
    /// verification to pick up changed data.
    /// </summary>
    private void updateUserInfo() {
        string Nm = UppercaseFirst(PoolGameManager.getInstance.CurrentUser.Name);

        Name.text = Nm;
        // The shown balance is Coin plus DepositCoin, so 150 and 50 display as 200. Bonus is shown
        // on its own.
        Coin.text = (PoolGameManager.getInstance.CurrentUser.Coin + PoolGameManager.getInstance.CurrentUser.DepositCoin).ToString();
        Bonus.text = PoolGameManager.getInstance.CurrentUser.Bonus.ToString();
        
        String pic = PoolGameManager.getInstance.CurrentUser.Avatar;
        if (PoolGameManager.getInstance.ChatOpen)
        {
            gameChatButton.SetActive(true);
        }
        else {
            gameChatButton.SetActive(false);
        }
        if (PoolGameManager.getInstance.WhatAppOpen)
        {
            whatsAppButton.SetActive(true);
        }
        else {
            whatsAppButton.SetActive(false);
        }
        if (PoolGameManager.getInstance.isChallenge)
        {
            challengeBtn.SetActive(true);
        }
        else {
            challengeBtn.SetActive(false);
        }
        // Avatar strings containing AVTAR are split on '-', and the second piece names a sprite
        // under Resources/Avtar, so AVTAR-3 loads Avtar/3. Empty or other values leave the current
        // sprite as it is.
        if (pic.Length > 0 && pic.Contains("AVTAR"))
        {
            string[] s = pic.Split('-');
            Pic.sprite = Resources.Load<Sprite>("Avtar/" + s[1]);
        }
    }

  
    void OnDisable()
    {
        GameDelegate.onUserVerificationDone -= onUserVerificationDone;
    }

    public void clickOnAds()
    {
        string url = PoolGameManager.getInstance.AdURL;
        // An empty AdURL opens nothing.
        if (url.Length > 0)
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// Capitalises only the first character and leaves the rest unchanged, so player becomes
    /// Player. Null or empty input gives an empty string.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        char[] a = s.ToCharArray();
        a[0] = char.ToUpper(a[0]);
        return new string(a);
    }

    /// <summary>
    /// The returned operation is not awaited; the scene switches when loading completes.
    /// </summary>
    public void BuyCoinAction()
    {
        AsyncOperation asyncLoad;
        asyncLoad = SceneManager.LoadSceneAsync("PaymentPage");
    }

    public void ReferAction()
    {
        AsyncOperation asyncLoad;
        asyncLoad = SceneManager.LoadSceneAsync("ShareApp");
    }

    public void UserProfileAction()
    {
        userProfilePanel.SetActive(true);
    }
    /// <summary>
    /// Images are downloaded only when the cached AdArray holds fewer entries than the ad list in
    /// Ad_Data. Otherwise the cache from an earlier enable is reused after a one-second wait.
    /// </summary>
    IEnumerator loadImageAds() {
        int imageCounter = 0;
        bool startSlider = false;
        JSONNode urlData = PoolGameManager.getInstance.Ad_Data["ad"];
        if (PoolGameManager.getInstance.AdArray.Count < urlData.Count)
        {
            PoolGameManager.getInstance.AdArray.Clear();
            for (int i = 0; i < urlData.Count; i++) {
                string url = ((string)urlData[i]["image"]) ?? "";
                UnityWebRequest web = UnityWebRequestTexture.GetTexture(url);
                // Downloads run one at a time; each yield waits for its request to finish before
                // the next URL is tried.
                yield return web.SendWebRequest();
                if (web.error == null)
                {
                    Texture2D img = DownloadHandlerTexture.GetContent(web);
                    AdClass ads = new AdClass();
                    ads.image = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0, 0));
                    ads.link = ((string)urlData[i]["link"]) ?? "";
                    PoolGameManager.getInstance.AdArray.Add(ads);
                }
                else
                {
                    // A failed download adds nothing to AdArray and shows the default image
                    // instead. AdArray can then stay shorter than the ad list, which makes the
                    // next enable download everything again.
                    ads_Object.sprite = Resources.Load<Sprite>("images/user-default");
                }
            }
            startSlider = true;
        }
        else {
            yield return new WaitForSeconds(1f);
            startSlider = true;
        }
        // Cycles through AdArray every three seconds and wraps the index, so three ads show as 0,
        // 1, 2, 0 and so on. Each shown image's link is passed to AdScript.
        while (startSlider) {
            if (!ads_Object.gameObject.activeSelf)
            {
                ads_Object.gameObject.SetActive(true);
            }
            if (PoolGameManager.getInstance.AdArray.Count > 0)
            {
                ads_Object.sprite = PoolGameManager.getInstance.AdArray[imageCounter].image;
                ads_Object.gameObject.GetComponent<AdScript>().init(PoolGameManager.getInstance.AdArray[imageCounter].link);
                imageCounter++;
                if (PoolGameManager.getInstance.AdArray.Count == imageCounter)
                {
                    imageCounter = 0;
                }
                yield return new WaitForSeconds(3f);
            }
            else {
                // With no downloaded ads, the loop ends after showing the ad image once.
                break;
            }
        }
    }
}
