/*
 * Drives the wallet screens through scenes put together by SceneBuilder and advanced by EngineHost
 * frames. These are the cash top-up with coupons, the transaction, purchase and redeem history,
 * game history, password change, contact invites, WhatsApp groups and chat cells. Each test sets
 * the server reply for a tag before the step that sends that request, then lets pending work
 * finish with Settle, Run or RunUntil. It then checks the rows cloned into a container, the active
 * flags, sprites and texts, the form that was sent, and any opened URL or scene. The later tests
 * cover error replies, empty data, missing fields and time boundaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WalletTests : GameTest
{
    /// <summary>
    /// Err is a non-OK reply whose message the tests expect to appear as the popup text. Empty is
    /// an OK reply with an empty data array, used to reach the no-record states.
    /// </summary>
    const string Err = "{\"status\":\"ERROR\",\"message\":\"Try later\"}", Empty = "{\"status\":\"OK\",\"data\":[]}";

    // A prefab kept under an inactive shelf: its clones are active, and FindGameObjectsWithTag never finds it.
    static GameObject Prefab<T>(string tag = "Untagged", Action<T> setup = null) where T : Component
    {
        var shelf = new GameObject("prefabs");
        shelf.SetActive(false);
        // T is inferred from the Action<T> parameter type, so even when setup is null the explicit
        // type argument at the call site still fixes which component is built.
        var p = SceneBuilder.Build(setup);
        // Clones copy this tag, so a search by tag sees the rows a screen creates and never the
        // shelved source.
        p.tag = tag;
        p.transform.SetParent(shelf.transform);
        return p.gameObject;
    }

    /// <summary>
    /// Enumerating a Transform yields only its direct children in sibling order, so this returns
    /// one entry per row and null for a child without T. Grandchildren are not included.
    /// </summary>
    static T[] Rows<T>(Component c) => c.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).ToArray();
    /// <summary>
    /// Forwards the GameObject's transform so containers typed either way can be read.
    /// </summary>
    static T[] Rows<T>(GameObject g) => Rows<T>(g.transform);
    /// <summary>
    /// First throws when no direct child has that name, so a missing child fails the test right
    /// here.
    /// </summary>
    static GameObject Child(Component c, string name) => c.transform.Cast<Transform>().First(t => t.name == name).gameObject;
    /// <summary>
    /// Turning the object off and on again re-runs its disable and enable handlers, so a screen
    /// that loads on enable requests again. Settle then lets that reply land.
    /// </summary>
    static void Reopen(Component c) { c.gameObject.SetActive(false); c.gameObject.SetActive(true); EngineHost.Settle(); }
    /// <summary>
    /// Every request made after this call fails, which is what FailedRequestsLeaveEachScreenUsable
    /// relies on. Screens built before the call have already loaded.
    /// </summary>
    static void FailRequests() => WebRequestManager.getInstance.URL = "http://127.0.0.1:1/";

    static AddCash BuildAddCash(Action<AddCash> setup = null)
    {
        // The coupon page is built first because AddCash takes its GameObject as CouponList.
        var page = SceneBuilder.Build<CouponListPage>(p => p.cell = Prefab<CouponCodeCell>());
        // Each payment row needs an Image to carry the selected sprite and a child Text as its
        // label.
        var cell = Prefab<PaymentCell>(setup: c =>
        {
            c.gameObject.AddComponent<Image>();
            new GameObject("label").AddComponent<Text>().transform.SetParent(c.transform);
        });
        // setup runs last inside the builder delegate, so a caller can override fields such as
        // Selected.
        return SceneBuilder.Build<AddCash>(a => { a.sample = cell; a.CouponList = page.gameObject; setup?.Invoke(a); });
    }

    static TransactionPanel BuildTransactions() => SceneBuilder.Build<TransactionPanel>(p =>
    {
        p.transactionCell = Prefab<TransactionCell>("TransactionCell");
        p.purchase_cell = Prefab<PurchaseCell>("purchase");
        p.redeem_cell = Prefab<RedeemCell>("Redeem");
        p.Selected = new Sprite();
        p.Headers = new[] { new GameObject("h0"), new GameObject("h1"), new GameObject("h2") };
        // Buttons is built from Headers in the same order, so Buttons[i] is the image on
        // Headers[i], and the tab assertions compare the two arrays index by index.
        p.Buttons = p.Headers.Select(h => h.AddComponent<Image>()).ToArray();
    });

    static GameHistory BuildHistory() => SceneBuilder.Build<GameHistory>(g => g.gameCell = Prefab<GameCell>("gamecell"));
    static WhatsAppScript BuildWhatsApp() => SceneBuilder.Build<WhatsAppScript>(w => w.cellSample = Prefab<WhatsAppCell>());

    [Fact]
    public void AddCashListsPricesAppliesACouponAndPays()
    {
        Verify();
        Server.SetReply("MAKE_PAYMENT_REQUEST", "{\"status\":\"OK\",\"data\":{\"order_id\":\"A&B 1\"}}");
        var on = new Sprite();
        var cash = BuildAddCash(a => a.Selected = on);
        var cells = Rows<PaymentCell>(cash.container);
        // Rows are named after their amounts, and the first is preselected, so the payment label
        // starts at ₹100.
        Assert.Equal(new[] { "100", "500", "1000" }, cells.Select(c => c.name));
        Assert.Equal("₹750", cash.MyCoin.text);
        Assert.Equal("₹100", cash.myCoinForPayment.text);
        Assert.Same(on, cells[0].GetComponent<Image>().sprite);
        // Clicking the third row moves the single highlight to it and formats 1000 with a group
        // separator as ₹1,000.
        cells[2].clickOnCell();
        Assert.Equal(new Sprite[] { null, null, on }, cells.Select(c => c.GetComponent<Image>().sprite));
        Assert.Equal("₹1,000", cash.myCoinForPayment.text);
        EngineHost.Settle();
        // Two coupons are counted, matching the two codes the list shows next.
        Assert.Equal("2", cash.NumberOfCoupons.text);

        cash.ShowCouponList();
        var page = cash.CouponList.GetComponent<CouponListPage>();
        Assert.Equal(new[] { "WELCOME10", "POOL50" }, Rows<CouponCodeCell>(page.container).Select(c => c.Code.text));
        Rows<CouponCodeCell>(page.container)[1].applyAction();
        Assert.Equal(("POOL50", true, false), (cash.CouponCode.text, cash.CouponBar.activeSelf, cash.CouponList.activeSelf));
        cash.ClearCouponBar();
        Assert.Equal(("", false), (cash.CouponCode.text, cash.CouponBar.activeSelf));
        cash.ShowCouponList();
        // Opening the list again still gives two rows, not four, so the list is rebuilt rather
        // than appended to.
        Assert.Equal(2, page.container.childCount);
        Rows<CouponCodeCell>(page.container)[0].applyAction();

        // The form carries the code applied last (WELCOME10) and the amount selected earlier
        // (1000).
        cash.MakePayment();
        EngineHost.Settle();
        var f = Sent("MAKE_PAYMENT_REQUEST");
        Assert.Equal(("101", "WELCOME10", "1000"), (f["user_id"], f["coupon"], f["coin"]));
        // The order id "A&B 1" reaches the opened URL escaped, '&' as %26 and the space as %20.
        Assert.Equal(new[] { "https://203.0.113.10/version3.1/app_payment.php?order_id=A%26B%201" }, Application.OpenedURLs);
        Assert.Equal("LobiScene", Scene);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TransactionPanelShowsEachTabsRowsAndNoRecord()
    {
        Verify();
        var p = BuildTransactions();
        EngineHost.Settle();
        var rows = Rows<TransactionCell>(p.container);
        // Server times such as "2024-05-02 18:31:00" are shown as "May 02, 2024 at 06:31 PM", a
        // 12-hour clock with AM/PM.
        Assert.Equal(new[] { "May 02, 2024 at 06:31 PM", "May 02, 2024 at 06:20 PM" }, rows.Select(r => r.Date.text));
        // A positive amount fills only credit, a negative one fills only debit with the minus
        // placed before ₹, and the other field stays empty.
        Assert.Equal(new[] { "₹90", "" }, rows.Select(r => r.credit.text));
        Assert.Equal(new[] { "", "-₹50" }, rows.Select(r => r.debit.text));
        Assert.Equal(("Won game 10158231", "TXN1002", "₹590"), (rows[0].Description.text, rows[0].Transaction.text, rows[0].amount.text));
        Assert.Equal(("₹750", true), (p.UserCoin.text, p.UserCoinPanel.activeSelf));

        // Switching to the purchase tab activates only its header, gives only its button the
        // Selected sprite and hides the coin panel.
        p.CoinPurchaseAction(p.Buttons[1]);
        EngineHost.Settle();
        var buys = Rows<PurchaseCell>(p.container);
        Assert.Equal(new[] { "Success", "Pending", "Failed" }, buys.Select(b => b.Status.text));
        Assert.Equal(("1", "500", "PAY201", "2024-04-28"), (buys[0].Number.text, buys[0].Amount.text, buys[0].RequestId.text, buys[0].Date.text));
        Assert.Equal(new[] { false, true, false }, p.Headers.Select(h => h.activeSelf));
        Assert.Equal(new[] { null, p.Selected, null }, p.Buttons.Select(b => b.sprite));
        Assert.False(p.UserCoinPanel.activeSelf);

        p.CoinRedeemAction(p.Buttons[2]);
        EngineHost.Settle();
        var redeems = Rows<RedeemCell>(p.container);
        Assert.Equal(new[] { "Success", "Pending", "Refund" }, redeems.Select(r => r.Status.text));
        Assert.Equal(("3", "300", "9800000001"), (redeems[2].Number.text, redeems[2].Amount.text, redeems[2].Mobile.text));

        // An OK reply with no data leaves no rows, shows NoRecord and hides loading, and the
        // request still carries the user id.
        Server.SetReply("TRANSACTION_HISTORY", Empty);
        p.loadHostory(p.Buttons[0]);
        EngineHost.Settle();
        Assert.Equal((0, true, false), (p.container.transform.childCount, p.NoRecord.activeSelf, p.loading.activeSelf));
        Assert.Equal("101", Sent("TRANSACTION_HISTORY")["user_id"]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void GameHistoryShowsWinnerAndOpponentWithoutDoubledRows()
    {
        Verify();
        var h = BuildHistory();
        EngineHost.Settle();
        // After the second load there are still two rows, so reloading replaces the earlier rows
        // instead of adding to them.
        Reopen(h);
        var rows = Rows<GameCell>(h.container);
        Assert.Equal(new[] { "rahul", "sara" }, rows.Select(r => r.Winner.text));
        Assert.Equal(new[] { "amit", "rahul" }, rows.Select(r => r.Opponent.text));
        Assert.Equal(("10158231", "90", "2024-05-02 18:30:00"), (rows[0].Room.text, rows[0].Amount.text, rows[0].Date.text));
        // The pictures are checked only by sprite name.
        Assert.Equal(("3", "1"), (rows[0].WinnerPic.sprite.name, rows[0].OpponentPic.sprite.name));
        Assert.Equal((false, false), (h.loading.activeSelf, h.NoRecord.activeSelf));
        Assert.Equal("101", Sent("GAME_HISTORY")["user_id"]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ChangePasswordValidatesThenSendsAndLogsOut()
    {
        Verify();
        var c = SceneBuilder.Build<ChangePassword>();
        var shown = new List<string>();
        // The checks run in order: empty password, then empty confirmation, then mismatch. Each
        // pair fails at a different one, and none sends a request.
        foreach (var (p, q) in new[] { ("", ""), ("abc", ""), ("abc", "abd") })
        {
            c.password.text = p;
            c.Confpassword.text = q;
            c.SendAction();
            shown.Add(Popup);
        }
        Assert.Equal(new[] { "Please enter password.", "Please enter confirm password", "Password not match" }, shown);
        EngineHost.Settle();
        Assert.DoesNotContain(Server.Received, f => f["TAG"] == "NEW_PASSWORD");

        Server.SetReply("NEW_PASSWORD", Err);
        // password still holds "abc" from the last loop pass, so both fields now match.
        c.Confpassword.text = "abc";
        c.SendAction();
        EngineHost.Settle();
        // An error reply shows its message, hides loading, keeps the stored user id and does not
        // leave the scene.
        Assert.Equal(("Try later", false, "101"), (Popup, c.loading.activeSelf, SecurePlayerPrefs.GetString("USER_ID")));
        Assert.NotEqual("LoginScene", Scene);

        Server.SetReply("NEW_PASSWORD", "{\"status\":\"OK\",\"message\":\"Password changed\"}");
        c.SendAction();
        EngineHost.Settle();
        var f = Sent("NEW_PASSWORD");
        Assert.Equal(("9800000001", "abc"), (f["mobile"], f["password"]));
        // On an OK reply the stored user id is cleared before moving to the login scene.
        Assert.Equal(("", "LoginScene"), (SecurePlayerPrefs.GetString("USER_ID"), Scene));
    }

    [Fact]
    public void InviteContactListsThePhonesContactsAndFiltersByName()
    {
        // A name with quotes checks that names pass through unchanged.
        Phone.ContactBook.Entries = new List<(string, string)> { ("Amit Shah", "9800000002"), ("Sara \"K\" Khan", "9800000003"), ("Ravi", "9800000004") };
        SceneBuilder.Build<ConatctList>();
        var inv = SceneBuilder.Build<InviteContact>(i => i.gameCell = Prefab<InviteCell>());
        // Contacts load asynchronously, so frames run until the loading indicator goes off.
        EngineHost.RunUntil(() => !inv.loading.activeSelf);
        var rows = Rows<InviteCell>(inv.container);
        Assert.Equal(new[] { "Amit Shah", "Sara \"K\" Khan", "Ravi" }, rows.Select(r => r.Name.text));
        Assert.Equal("9800000003", rows[1].Number.text);
        Assert.Equal("Success", inv.Result.text);
        // Reuses the rows captured above, so filtering must hide and show those same objects
        // instead of recreating them.
        bool[] Search(string s)
        {
            inv.SearchField.text = s;
            inv.changeInField(inv.SearchField);
            return rows.Select(r => r.gameObject.activeSelf).ToArray();
        }
        // "SH" matches "Amit Shah" only, so the match ignores case. The empty search restores
        // every row.
        Assert.Equal(new[] { true, false, false }, Search("SH"));
        Assert.Equal(new[] { true, true, true }, Search(""));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WhatsAppListsGroupsOpensTheLinkAndTheChat()
    {
        Verify();
        var w = BuildWhatsApp();
        var cells = Rows<WhatsAppCell>(w.Container);
        Assert.Equal(new[] { "Pool Club 1", "Pool Club 2" }, cells.Select(c => c.GetComponentInChildren<Text>().text));
        Assert.True(w.Devider.activeSelf);
        // Each cell opens its own group's link.
        cells[1].JoinGroup();
        Assert.Equal(new[] { "https://chat.whatsapp.com/club2" }, Application.OpenedURLs);
        // ChatOpen is left at its default here, and the scene switches. With it false, as tested
        // later, the scene stays put.
        w.openChat();
        Assert.Equal("ChatPanel", Scene);
    }

    static string Ago(ChatCell cell, TimeSpan t)
    {
        // Builds a timestamp t before now in the pattern the cell parses. Run(0.12f) gives it time
        // to refresh the label.
        cell.updateUI("amit", "hi", (DateTime.Now - t).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
        EngineHost.Run(0.12f);
        return Child(cell, "chatTime").GetComponent<Text>().text;
    }

    [Fact]
    public void ChatCellShowsRelativeTimeAndCopiesTheTableCode()
    {
        var cell = SceneBuilder.Build<ChatCell>();
        var ago = new[] { TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(5), TimeSpan.FromHours(3), TimeSpan.FromDays(2), TimeSpan.FromDays(20), TimeSpan.FromHours(-1) };
        // Twenty days shows "2 weeks ago" because 20/7 rounds down to 2. A time one hour ahead
        // counts as " Now", leading space included.
        Assert.Equal(new[] { "30 seconds ago", "5 minutes ago", "3 hours ago", "2 days ago", "2 weeks ago", " Now" }, ago.Select(t => Ago(cell, t)));
        Assert.Equal("amit", Child(cell, "playerName").GetComponent<Text>().text);
        Child(cell, "copyBtn").SetActive(false);
        // Assigning a room id reactivates the hidden copy button.
        cell.assignRoomID("10158231");
        Assert.True(Child(cell, "copyBtn").activeSelf);
        cell.copyTextAction();
        Assert.Equal("10158231", GUIUtility.systemCopyBuffer);
        // The copy is confirmed by a short Android toast, checked through the last two recorded
        // Java calls.
        Assert.Equal(new[] { "android.widget.Toast.makeText(com.unity3d.player.UnityPlayer.currentActivity, Table Code Copied, 0)", "show()" },
            AndroidJavaObject.Calls.Skip(AndroidJavaObject.Calls.Count - 2));
    }

    // Fault-catching tests for the rules and error paths the jobs rest on.

    [Fact]
    public void FailedRequestsLeaveEachScreenUsable()
    {
        Verify();
        // History loads before requests start failing, so its later reopen is the failing request.
        var history = BuildHistory();
        EngineHost.Settle();
        FailRequests();
        var cash = BuildAddCash();
        var trans = BuildTransactions();
        var pass = SceneBuilder.Build<ChangePassword>(c => { c.password.text = "abc"; c.Confpassword.text = "abc"; });
        EngineHost.Frame();
        pass.SendAction();
        Reopen(history);
        // With failed requests, the coupon count falls back to "0" and the list has no rows.
        Assert.Equal("0", cash.NumberOfCoupons.text);
        cash.ShowCouponList();
        Assert.Equal(0, cash.CouponList.GetComponent<CouponListPage>().container.childCount);
        Assert.Equal((false, false, false), (trans.loading.activeSelf, history.loading.activeSelf, pass.loading.activeSelf));
        // The failed password request keeps the user id and changes no scene.
        Assert.Equal(("101", ""), (SecurePlayerPrefs.GetString("USER_ID"), Scene));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AddCashPaysWithoutACouponAndStaysOnANonOkReply()
    {
        Verify();
        Server.SetReply("MAKE_PAYMENT_REQUEST", Err);
        var cash = BuildAddCash();
        EngineHost.Settle();
        cash.MakePayment();
        EngineHost.Settle();
        var f = Sent("MAKE_PAYMENT_REQUEST");
        // With no coupon applied, the coupon field is empty and the coin is the preselected 100.
        Assert.Equal(("", "100"), (f["coupon"], f["coin"]));
        // A non-OK payment reply opens no URL and stays on the screen.
        Assert.Empty(Application.OpenedURLs);
        Assert.Equal("", Scene);
    }

    [Fact]
    public void TransactionAmountsSplitBySignAndFailedStatusesShowNoRecord()
    {
        Verify();
        Server.SetReply("TRANSACTION_HISTORY", "{\"status\":\"OK\",\"data\":[{\"c_date\":\"2024-05-02 09:05:00\",\"description\":\"Bonus\",\"transaction_id\":\"T9\",\"balance\":\"150000\",\"amount\":\"0\"}]}");
        var p = BuildTransactions();
        EngineHost.Settle();
        var row = Rows<TransactionCell>(p.container).Single();
        // An amount of 0 goes to debit as ₹0, and the balance 150000 is grouped Indian style as
        // ₹1,50,000.
        Assert.Equal(("", "₹0", "₹1,50,000"), (row.credit.text, row.debit.text, row.amount.text));
        Assert.Equal("May 02, 2024 at 09:05 AM", row.Date.text);

        Server.SetReply("TRANSACTION_HISTORY", Err);
        Server.SetReply("REDEEM_HISTORY", Err);
        p.loadHostory(p.Buttons[0]);
        EngineHost.Settle();
        // An error reply ends the same way as empty data: no rows, NoRecord shown, loading hidden.
        Assert.Equal((0, true, false), (p.container.transform.childCount, p.NoRecord.activeSelf, p.loading.activeSelf));
        p.CoinRedeemAction(p.Buttons[2]);
        EngineHost.Settle();
        Assert.Equal((true, false), (p.NoRecord.activeSelf, p.loading.activeSelf));
    }

    [Fact]
    public void GameHistoryEmptyPlayerlessAndNonOkReplies()
    {
        Verify();
        Server.SetReply("GAME_HISTORY", Empty);
        var h = BuildHistory();
        EngineHost.Settle();
        Assert.Equal((0, true), (h.container.transform.childCount, h.NoRecord.activeSelf));

        Server.SetReply("GAME_HISTORY", "{\"status\":\"OK\",\"data\":[{\"room_id\":\"7\",\"winner_player\":\"9\"}]}");
        Reopen(h);
        var row = Rows<GameCell>(h.container).Single();
        // A row with only room and winner ids gets empty names instead of failing.
        Assert.Equal(("7", "", "", false), (row.Room.text, row.Winner.text, row.Opponent.text, h.NoRecord.activeSelf));

        Server.SetReply("GAME_HISTORY", Err);
        Reopen(h);
        // An error reply pops up its message and clears the row left from the previous load.
        Assert.Equal(("Try later", 0), (Popup, h.container.transform.childCount));
    }

    [Fact]
    public void InviteContactOpenedAgainListsTheReadContactsAtOnce()
    {
        Phone.ContactBook.Entries = new List<(string, string)> { ("Amit", "1"), ("Sara", "2") };
        SceneBuilder.Build<ConatctList>();
        var first = SceneBuilder.Build<InviteContact>(i => i.gameCell = Prefab<InviteCell>());
        // The first screen must finish reading contacts before it is destroyed.
        EngineHost.RunUntil(() => !first.loading.activeSelf);
        UnityEngine.Object.Destroy(first.gameObject);
        var again = SceneBuilder.Build<InviteContact>(i => i.gameCell = Prefab<InviteCell>());
        EngineHost.Frame();
        // One frame is enough, and loading stays off, so the second screen lists the contacts
        // already read instead of waiting for another read.
        Assert.Equal(new[] { "Amit", "Sara" }, Rows<InviteCell>(again.container).Select(r => r.Name.text));
        Assert.False(again.loading.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WhatsAppOneGroupNoGroupAndChatClosed()
    {
        Verify();
        PoolGameManager.getInstance.WhatsApp = JSON.Parse("[{\"name\":\"Solo\",\"link\":\"https://chat.whatsapp.com/solo\"}]");
        var one = BuildWhatsApp();
        // With a single group the divider stays hidden.
        Assert.Equal((1, false), (one.Container.childCount, one.Devider.activeSelf));
        PoolGameManager.getInstance.WhatsApp = JSON.Parse("[]");
        var none = BuildWhatsApp();
        // An empty group list creates no cells and shows the popup message.
        Assert.Equal((0, "No whatsapp group found."), (none.Container.childCount, Popup));
        PoolGameManager.getInstance.ChatOpen = false;
        none.openChat();
        Assert.Equal("", Scene);
    }

    [Fact]
    public void ChatTimeBoundariesRefreshAndABadDate()
    {
        var cell = SceneBuilder.Build<ChatCell>();
        // Exactly seven days still reads in days. Ninety minutes rounds down to "1 hours ago", and
        // one second counts as " Now".
        Assert.Equal("7 days ago", Ago(cell, TimeSpan.FromDays(7)));
        Assert.Equal("1 hours ago", Ago(cell, TimeSpan.FromMinutes(90)));
        Assert.Equal(" Now", Ago(cell, TimeSpan.FromSeconds(1)));
        var late = SceneBuilder.Build<ChatCell>();
        Assert.Equal("5 minutes ago", Ago(late, TimeSpan.FromMinutes(5)));
        Child(late, "chatTime").GetComponent<Text>().text = "stale";
        // The overwritten label is restored, so the cell keeps refreshing it after updateUI, not
        // just once.
        EngineHost.Run(60);
        Assert.Equal("5 minutes ago", Child(late, "chatTime").GetComponent<Text>().text);
        late.updateUI("amit", "hi", "yesterday-ish");
        EngineHost.Run(0.12f);
        // An unparsable date leaves the label empty, and the cell keeps running.
        Assert.Equal("", Child(late, "chatTime").GetComponent<Text>().text);
    }
}
