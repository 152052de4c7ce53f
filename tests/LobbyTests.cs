using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// A path relative to the working folder; tests that change or move this file put it back in a
    /// finally block.
    /// </summary>
    const string TestTxt = "Assets/Resources/Test.txt";

    // The lobby's top bar; its banner image carries the AdScript the banner's button calls.
    static TopBar Bar() => SceneBuilder.Build<TopBar>(t => t.ads_Object.gameObject.AddComponent<AdScript>());

    /// <summary>
    /// Runs a share action and returns the text it put in the intent, after checking that the last
    /// Java call opened the chooser.
    /// </summary>
    static string Shared(Action share)
    {
        AndroidJavaObject.Calls.Clear();
        share();
        Assert.Equal("startActivity(android.content.Intent.createChooser(android.content.Intent, Share via))", AndroidJavaObject.Calls.Last());
        // 36 is the length of the prefix "putExtra(android.intent.extra.TEXT, " (9 + 25 + 2), and
        // ^1 drops the closing parenthesis; Single fails if the text extra was put zero or several
        // times.
        return AndroidJavaObject.Calls.Single(c => c.StartsWith("putExtra(android.intent.extra.TEXT, "))[36..^1];
    }

    [Fact]
    public void WelcomePageGreetsTheUserAndProceedsToTheLobby()
    {
        // Verification comes first, so the page has the user's name when its first frame runs; the
        // greeting keeps the name's lower case as in the reply.
        Verify();
        var page = SceneBuilder.Build<WelcomePage>();
        EngineHost.Frame();
        Assert.Equal("Hello rahul,", page.Name.text);
        Assert.Equal("Play and win every day.", page.message.text);
        page.proceed();
        Assert.Equal("LobiScene", Scene);
    }

    [Fact]
    public void TopBarShowsTheVerifiedUserAndOpensPaymentAndSharing()
    {
        var bar = Bar();
        // Before the verification reply is taken in, the bar shows empty name, zero coins and
        // hidden buttons.
        Assert.Equal(("", "0", false, false, false), (bar.Name.text, bar.Coin.text,
            bar.gameChatButton.activeSelf, bar.whatsAppButton.activeSelf, bar.challengeBtn.activeSelf));
        EngineHost.Settle();
        Assert.Equal("101", Sent("USER_VERIFICATION")["user_id"]);
        // The bar shows the name capitalised, and the picture is the sprite named after the number
        // in the reply's AVTAR-3 avatar.
        Assert.Equal(("Rahul", "750", "40", "3"), (bar.Name.text, bar.Coin.text, bar.Bonus.text, bar.Pic.sprite.name));
        Assert.True(bar.gameChatButton.activeSelf && bar.whatsAppButton.activeSelf && bar.challengeBtn.activeSelf);
        bar.BuyCoinAction();
        Assert.Equal("PaymentPage", Scene);
        bar.ReferAction();
        Assert.Equal("ShareApp", Scene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TopBarKeepsWhatIsShownUntilAGoodVerificationWhileEnabled()
    {
        var bar = Bar();
        EngineHost.Settle();
        // Neither a changed local name, an ERROR reply nor a non-numeric coin value alters what
        // the bar shows.
        PoolGameManager.getInstance.CurrentUser.Name = "zed";
        Server.SetReply("USER_VERIFICATION", "{\"status\":\"ERROR\",\"message\":\"Blocked\"}");
        Verify();
        VerifyWith("\"coin\":\"500\"", "\"coin\":\"lots\"");
        Assert.Equal(("Rahul", "750"), (bar.Name.text, bar.Coin.text));
        // While the bar is inactive a new verification leaves its text alone; re-enabling it
        // applies the latest reply.
        bar.gameObject.SetActive(false);
        VerifyWith("\"rahul\"", "\"amit\"", "AVTAR-3", "photo.png", "\"chat_open\":\"1\"", "\"chat_open\":\"0\"",
            "\"challenge\":\"1\"", "\"challenge\":\"0\"");
        Assert.Equal("Rahul", bar.Name.text);
        bar.gameObject.SetActive(true);
        // An avatar that is no AVTAR-<n> keeps the picture shown; each button follows its own flag.
        Assert.Equal(("Amit", "3"), (bar.Name.text, bar.Pic.sprite.name));
        Assert.Equal((false, true, false), (bar.gameChatButton.activeSelf, bar.whatsAppButton.activeSelf, bar.challengeBtn.activeSelf));
    }

    [Fact]
    public void AdBannersTurnEveryThreeSecondsAndOpenTheirLinks()
    {
        Verify();
        var ad = Bar().ads_Object;
        var ads = PoolGameManager.getInstance.AdArray;
        // Waits for the banner images to download; their widths, 8 and 6, tell the two images
        // apart.
        EngineHost.RunUntil(() => ad.sprite != null);
        Assert.Equal(new[] { 8f, 6f }, ads.Select(a => a.image.rect.width));
        void Shows(int i)
        {
            Assert.True(ad.gameObject.activeSelf);
            Assert.Same(ads[i].image, ad.sprite);
            ad.GetComponent<AdScript>().ClickMe();
        }
        // Timeline: ad 0 at the start and still at 2.9 s, ad 1 at 3.1 s, ad 0 again at 6.1 s; each
        // check clicks, so the URLs opened follow the order 0, 0, 1, 0.
        Shows(0);
        EngineHost.Run(2.9f);
        Shows(0);
        EngineHost.Run(0.2f);
        Shows(1);
        EngineHost.Run(3f);
        Shows(0);
        Assert.Equal(new[] { "https://example.com/offer1", "https://example.com/offer1", "https://example.com/offer2",
            "https://example.com/offer1" }, Application.OpenedURLs);
    }

    [Fact]
    public void AdsNeedALinkAreDownloadedOnceAndFallBackWhenImagesFail()
    {
        // With an empty ad link neither the bar's click nor the banner's click opens anything.
        VerifyWith("\"ad_url\":\"https://example.com/offers\"", "\"ad_url\":\"\"");
        var bar = Bar();
        var ad = bar.ads_Object;
        var ads = PoolGameManager.getInstance.AdArray;
        bar.clickOnAds();
        ad.GetComponent<AdScript>().ClickMe();
        Assert.Empty(Application.OpenedURLs);
        EngineHost.RunUntil(() => ad.sprite != null);
        var first = ads[0];
        // After one turn, reopening the bar and running on does not download again: the first ad
        // object and its image stay in place.
        EngineHost.Run(3.1f);
        Reopen(bar);
        EngineHost.Run(1.1f);
        Assert.Same(first, ads[0]);
        Assert.Same(first.image, ad.sprite);
        // Only the image path is swapped, so the ad link is back from the sample reply and the
        // bar's click opens it.
        VerifyWith("$SERVER/ads/", "$SERVER/none/");
        bar.clickOnAds();
        Assert.Equal("https://example.com/offers", Application.OpenedURLs.Single());
        // With the list emptied and every image failing, the banner falls back to the user-default
        // sprite and the list stays empty.
        ads.Clear();
        Reopen(bar);
        EngineHost.Settle();
        Assert.Equal("user-default", ad.sprite.name);
        Assert.Empty(ads);
        // With ads switched off in the reply, the banner is hidden on the next open.
        VerifyWith("\"ad_running\":\"1\"", "\"ad_running\":\"0\"");
        Reopen(bar);
        Assert.False(ad.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SharingHandsTheTextWithTheDownloadUrlAndReferralCodeToTheShareSheet()
    {
        Verify();
        const string App = "Play Real- Pool Game & Earn Money. Download Now: https://example.com/download";
        Assert.Equal(App, Shared(SceneBuilder.Build<BottomScript>().PeopleAction));
        Assert.Equal(App, Shared(SceneBuilder.Build<Challenge_Script>().shareApp));
        string invite = Shared(SceneBuilder.Build<InviteCell>().InviteAction);
        Assert.StartsWith("I won 1000/- Rs. yesterday", invite);
        Assert.EndsWith("Download Now: https://example.com/download. Use Refer Code:- 'RAHUL101'.", invite);
    }

    [Fact]
    public void SettingsOpenWithTheStoredSoundSwitchAndStoreItsChanges()
    {
        SettingPanelScript panel = null;
        // The settings panel's script is added inside the build callback and captured in panel for
        // later checks.
        var bottom = SceneBuilder.Build<BottomScript>(b => SceneBuilder.Fill(panel = b.Settingpanel.AddComponent<SettingPanelScript>()));
        EngineHost.Frame();
        Assert.False(bottom.Settingpanel.activeSelf);
        // The stored value is set after the first frame but before opening, so the toggle reads it
        // when the panel opens.
        SecurePlayerPrefs.SetInt("SOUND_ON", 1);
        bottom.SettingAction();
        Assert.True(bottom.Settingpanel.activeSelf && panel.Sound.isOn);
        // Toggle raises its event only on a real change, so each assignment here stores exactly
        // one new value, 0 then 1.
        panel.Sound.isOn = false;
        Assert.Equal(0, SecurePlayerPrefs.GetInt("SOUND_ON"));
        panel.Sound.isOn = true;
        Assert.Equal(1, SecurePlayerPrefs.GetInt("SOUND_ON"));
    }

    [Fact]
    public void BonusRulesShowTheServersTextOnEveryOpen()
    {
        Verify();
        var rules = SceneBuilder.Build<BonusRuleScript>();
        Assert.Equal(("Bonus", "How bonus works", "10% of each fee comes from bonus."), (rules.title.text, rules.SubTitle.text, rules.Detail.text));
        rules.backAction();
        Assert.False(rules.gameObject.activeSelf);
        // The panel reads the server's text again on every enable, so the swapped title shows once
        // it is activated.
        VerifyWith("\"title\":\"Bonus\"", "\"title\":\"Bonus 2\"");
        rules.gameObject.SetActive(true);
        Assert.Equal("Bonus 2", rules.title.text);
    }

    [Fact]
    public void TappedAvatarAloneStandsOutAndBecomesTheUsersAvatar()
    {
        // Three children, each with an Image and a Button, named after their index.
        var pick = SceneBuilder.Build<AvtarSelection>(s =>
        {
            for (int i = 0; i < 3; i++)
            {
                var g = new GameObject(i.ToString());
                g.AddComponent<Image>();
                g.AddComponent<Button>();
                g.transform.SetParent(s.transform);
            }
        });
        Button B(int i) => pick.transform.GetChild(i).GetComponent<Button>();
        float[] Alphas() => Enumerable.Range(0, 3).Select(i => B(i).GetComponent<Image>().color.a).ToArray();
        Assert.Equal(new[] { 0.8f, 0.8f, 0.8f }, Alphas());
        // After two taps only the last tapped child is at alpha 1, the others at 0.8, and the
        // user's avatar becomes AVTAR-2.
        pick.ClickOnAvtar(B(1));
        pick.ClickOnAvtar(B(2));
        Assert.Equal(new[] { 0.8f, 0.8f, 1f }, Alphas());
        Assert.Equal("AVTAR-2", PoolGameManager.getInstance.CurrentUser.Avatar);
    }

    [Fact]
    public void PopupsShowAndAnswerWithTheCallersType()
    {
        var p = PopUpController.getInstance;
        p.Panel.SetActive(false);
        p.AskPanel.SetActive(false);
        var got = new List<string>();
        PopUpController.ClickOkayAction ok = t => got.Add("ok" + t);
        PopUpController.ClickYesAction yes = t => got.Add("yes" + t);
        PopUpController.ClickNoAction no = t => got.Add("no" + t);
        PopUpController.onClickOkay += ok;
        PopUpController.onClickYes += yes;
        PopUpController.onClickNo += no;
        // The answers recorded show Error_POP as type 2 and QUITE_POP as 1, while 7 passes through
        // unchanged.
        p.Show("Low balance", PopUpController.Error_POP);
        bool shown = p.Panel.activeSelf;
        p.ClickOkay();
        p.ShowAskPop("Quit", "Leave the table?", PopUpController.QUITE_POP);
        var asked = (p.title.text, p.askMessage.text, p.AskPanel.activeSelf);
        p.ClickYes();
        p.ShowAskPop("Rematch", "Play again?", 7);
        p.ClickNo();
        // Show without a type keeps the last one; any answer closes both panels.
        p.ShowAskPop("Quit", "Sure?", PopUpController.QUITE_POP);
        p.Show("Sure?");
        p.ClickOkay();
        // Handlers are detached before any assert, so a failure cannot leave them on the static
        // events for later tests.
        PopUpController.onClickOkay -= ok;
        PopUpController.onClickYes -= yes;
        PopUpController.onClickNo -= no;
        Assert.True(shown);
        Assert.Equal("Sure?", Popup);
        Assert.Equal(("Quit", "Leave the table?", true), asked);
        Assert.Equal(new[] { "ok2", "yes1", "no7", "ok1" }, got);
        Assert.False(p.Panel.activeSelf || p.AskPanel.activeSelf);
    }

    [Fact]
    public void PersistentObjectsKeepTheirFirstCopyAndClearAllFreesUserActions()
    {
        Te.live = false;
        var te = SceneBuilder.Build<Te>();
        Component[] firsts = { UserActions.getInstance, GameManager.getInstance, PopUpController.getInstance, te };
        Component[] copies = { SceneBuilder.Build<UserActions>(), SceneBuilder.Build<GameManager>(), SceneBuilder.Build<PopUpController>(), SceneBuilder.Build<Te>() };
        // A destroyed object compares as false, so each second copy was destroyed while each first
        // copy lives on.
        Assert.All(copies, c => Assert.False(c.gameObject));
        Assert.All(firsts, c => Assert.True(c.gameObject));
        Assert.Equal(firsts[..3], new Component[] { UserActions.getInstance, GameManager.getInstance, PopUpController.getInstance });
        // ClearAll destroys the current UserActions object, after which a new build becomes the
        // instance.
        UserActions.getInstance.ClearAll();
        Assert.False(firsts[0].gameObject);
        var next = SceneBuilder.Build<UserActions>();
        Assert.Same(next, UserActions.getInstance);
        Assert.True(next.gameObject);
    }

    [Fact]
    public void HandleDataWritesToTestTxtAndReadsIt()
    {
        string before = File.ReadAllText(TestTxt);
        try
        {
            // Starting from an empty file, the first write yields a one-element JSON array.
            File.WriteAllText(TestTxt, "");
            HandleData.WriteString("{\"score\":5}");
            HandleData.ReadString();
            string once = File.ReadAllText(TestTxt);
            HandleData.WriteString("{\"score\":6}");
            // Text that is not JSON leaves the file as it was, so it still holds the two scores.
            HandleData.WriteString("{score");
            Assert.Equal("[{\"score\":5}]" + Environment.NewLine, once);
            Assert.Equal("[{\"score\":5},{\"score\":6}]" + Environment.NewLine, File.ReadAllText(TestTxt));
        }
        finally { File.WriteAllText(TestTxt, before); }
    }

    [Fact]
    public void CellIndexComesFromTheObjectsName()
    {
        var cell = SceneBuilder.Build<CellScript>(null, "7");
        EngineHost.Frame();
        // The index is parsed from the object name "7" during the first frame.
        Assert.Equal(7, cell.cellIndex);
    }

    [Fact]
    public void ABadCellNameOrAMissingTestTxtFailsLoudly()
    {
        var cell = SceneBuilder.Build<CellScript>(null, "Cell");
        EngineHost.Frame();
        // A name that is no number leaves the index at 0, and the FormatException is recorded in
        // EngineHost.Errors instead of reaching the test.
        Assert.Equal(0, cell.cellIndex);
        Assert.IsType<FormatException>(EngineHost.Errors.Single());
        // With Test.txt moved away, both the write and the read throw FileNotFoundException.
        File.Move(TestTxt, TestTxt + ".away");
        try
        {
            Assert.Throws<FileNotFoundException>(() => HandleData.WriteString("{}"));
            Assert.Throws<FileNotFoundException>(HandleData.ReadString);
        }
        finally { File.Move(TestTxt + ".away", TestTxt); }
    }
}
