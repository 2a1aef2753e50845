/*
 * Drives the customer view end to end through clicks, typing and drags, then checks both the rows'
 * labels and sprites and the server's own guest list. Most tests start from OpenList, which logs
 * in, opens the view and waits for the four demo rows. They then read rows through Rows and Text.
 * ServerGuests fetches the server's list again, so a test can confirm what a row action stored and
 * not only what the row shows.
 */
using System.Collections.Generic;
using System.Linq;
using com.sytelor;
using UnityEngine;
using Xunit;

/// <summary>
/// The customer list: list, search, add, delete, trial invitation and call, on the server's customers.
/// </summary>
public class CustomerTests : AppTest
{
    /// <summary>
    /// Logs in as the given account, shows the customer view and runs one frame so the view model
    /// exists before it is fetched. It does not wait for the list, which arrives later.
    /// </summary>
    CustomerViewModel Open(string account = "demo")
    {
        Login(account);
        ViewManager.ShowView(ViewName.CustomerView);
        Engine.Frame();
        return Shown<CustomerViewModel>();
    }

    CustomerViewModel OpenList()
    {
        CustomerViewModel view = Open();
        // The demo account has four customers, so four rows means the fetch has finished. The
        // extra frame runs one more update before tests read the rows.
        Until(() => Rows(view).Length == 4);
        Engine.Frame();
        return view;
    }

    static Guest[] Rows(CustomerViewModel view)
    {
        // Rows come back in hierarchy order. After an add, the new row is last in this array even
        // though it is moved to the top, which is why the add test checks positions rather than
        // indices.
        return Field<Transform>(view, "_guestListParent").GetComponentsInChildren<Guest>();
    }

    static string Text(Guest row, string label)
    {
        return Field<UILabel>(row, label).text;
    }

    static string Toast()
    {
        // Scans from the last child backwards, so the most recently added object named Toast wins.
        // Returns null when no toast is present.
        Transform root = ViewManager.UIRoot;
        for (int i = root.childCount - 1; i >= 0; i--)
            if (root.GetChild(i).name == "Toast")
                return root.GetChild(i).GetComponent<UILabel>().text;
        return null;
    }

    static List<GuestItemModel> ServerGuests()
    {
        List<GuestItemModel> list = null;
        // The callback stores the list from the key-value result. Until blocks until it has run,
        // so callers see the server's list as it stands after the preceding action.
        ModelInfo.GetGuest(keyValue => list = keyValue.Value.list, false);
        Until(() => list != null);
        return list;
    }

    [Fact]
    public void List_ShowsEachCustomerWithIconNamePhoneDateAndTrial()
    {
        Guest[] rows = Rows(OpenList());
        Assert.Equal(new[] { "陈女士", "王先生", "李女士", "张先生" }, rows.Select(r => Text(r, "_guestName")));
        Assert.Equal("13800138004", Text(rows[0], "_guestPhone"));
        Assert.Equal("2024-06-10", Text(rows[0], "_creatData"));
        // The first customer has no trial code, so the label shows the dashes.
        Assert.Equal(" - - ", Text(rows[0], "_troutNum"));
        Assert.StartsWith("Icon_Ms", Field<UISprite>(rows[0], "_headPortraits").spriteName);
        Assert.StartsWith("Icon_Man", Field<UISprite>(rows[1], "_headPortraits").spriteName);
        Assert.Equal("ty3", Text(rows[1], "_troutNum"));
        // Width 62 marks an active trial and 58 an inactive one. The trial test sees exactly these
        // widths after turning a trial on and off.
        Assert.Equal(62, Field<UISprite>(rows[1], "_invike").width);
        Assert.Equal("ty2", Text(rows[2], "_troutNum"));
        Assert.Equal(58, Field<UISprite>(rows[2], "_invike").width);
        // Rows are stacked 110 units apart from 0, so row i sits at y = -110 × i and the fourth
        // row is at -330.
        Assert.Equal(new[] { 0f, -110f, -220f, -330f }, rows.Select(r => r.transform.localPosition.y));
    }

    [Fact]
    public void List_WithNoCustomers_ToastsAndHidesTheList()
    {
        // The trial account has no customers, so the view toasts instead of showing rows and
        // deactivates the list parent.
        CustomerViewModel view = Open("trial");
        Until(() => Toast() == "没有客户数据！");
        Assert.False(Field<Transform>(view, "_guestListParent").gameObject.activeSelf);
    }

    [Fact]
    public void Search_RefetchesAndShowsTheNameOrPhoneMatches()
    {
        CustomerViewModel view = OpenList();
        UIInput search = Field<UIInput>(view, "_search");
        // Each change of the search text triggers a new fetch. A name fragment keeps the two rows
        // whose names contain it.
        Engine.Type(search, "女士");
        Until(() => Rows(view).Length == 2);
        Assert.Equal(new[] { "陈女士", "李女士" }, Rows(view).Select(r => Text(r, "_guestName")));

        Engine.Type(search, "0013800");
        // The row count is already 2 from the previous search, so the wait also checks the second
        // name to be sure the phone search has landed.
        Until(() => Rows(view).Length == 2 && Text(Rows(view)[1], "_guestName") == "王先生");
        Assert.Equal(new[] { "13800138004", "13800138003" }, Rows(view).Select(r => Text(r, "_guestPhone")));

        // Clearing the search brings back all four customers.
        Engine.Type(search, "");
        Until(() => Rows(view).Length == 4);
    }

    [Fact]
    public void Add_SendsTheCustomer_PutsItOnTop_AndWarnsOnRefusal()
    {
        CustomerViewModel view = OpenList();
        Guest first = Rows(view)[0];
        Click(view, "_openAddGuest");
        Engine.Frame();
        AddGuestViewModel add = Shown<AddGuestViewModel>();
        UILabel warning = Field<UILabel>(add, "_waringText");

        // With only a phone entered, submit shows the empty-name warning and adds no row.
        Engine.Type(Field<UILabel>(add, "_phoneNum").GetComponent<UIInput>(), "13600136005");
        Click(add, "_submit");
        Until(() => warning.text == "客户姓名不能为空");

        Engine.Type(Field<UILabel>(add, "_name").GetComponent<UIInput>(), "赵女士");
        Click(add, "_sex_girl");
        Click(add, "_submit");
        // A valid submit grows the list to five. The new row is the last Guest in hierarchy order.
        Until(() => Rows(view).Length == 5);
        Assert.Equal("", warning.text);
        Guest added = Rows(view)[4];
        Assert.Equal("赵女士", Text(added, "_guestName"));
        Assert.StartsWith("Icon_Ms", Field<UISprite>(added, "_headPortraits").spriteName);
        GuestItemModel saved = ServerGuests()[0];
        // The server lists the new customer first, and IsMale is false to match the _sex_girl
        // choice.
        Assert.Equal(("赵女士", "13600136005", false), (saved.guest_name, saved.guest_mobile, saved.IsMale()));

        // Two seconds lets the move finish: the new row ends at y 0, and the former first row at
        // -110 with index 1.
        Engine.Run(2f);
        Assert.Equal(0, added.transform.localPosition.y, 1);
        Assert.Equal(-110, first.transform.localPosition.y, 1);
        Assert.Equal(1, first._index);

        // The fade that opened the view leaves it; the one the close button plays closes it.
        Field<TweenAlpha>(add, "_backgroundAlpha").Play(true);
        Engine.Run(1.1f);
        Assert.True(Exists(ViewName.AddGuestView));
        Click(add, "_close");
        Engine.Run(1.1f);
        Assert.False(Exists(ViewName.AddGuestView));
    }

    [Fact]
    public void Delete_DragLeftShowsTheButton_DeleteRemovesTheCustomerAndMovesTheRowsBelowUp()
    {
        Guest[] rows = Rows(OpenList());
        // Two leftward drag steps leave the row open at x -120 and make it the static current row.
        Engine.Drag(rows[1].gameObject, new Vector2(-50, 0), new Vector2(-90, 0));
        Assert.Equal(-120, rows[1].transform.localPosition.x);
        Assert.Equal(rows[1], Guest._currentGuest);

        Click(rows[1], "_delete");
        // Delete destroys the row's object. Unity's overloaded equality then makes the stale
        // reference compare equal to null.
        Until(() => rows[1] == null);
        Assert.DoesNotContain(ServerGuests(), g => g.guest_name == "王先生");
        Engine.Run(2f);
        // Positions are rounded before comparing. The rows below the deleted one have moved up, so
        // the old third row now has index 1.
        Assert.Equal(new[] { 0f, -110f, -220f }, Rows(Shown<CustomerViewModel>()).Select(r => (float)Mathf.RoundToInt(r.transform.localPosition.y)));
        Assert.Equal(1, rows[2]._index);
    }

    [Fact]
    public void Drag_AnotherDragClosesTheOpenRow_AndAVerticalOneLeavesTheRowsToTheScroll()
    {
        CustomerViewModel view = OpenList();
        Guest[] rows = Rows(view);
        // Opening row 0 with a long drag and then dragging row 1 only a little closes row 0,
        // leaves row 1 shut and clears the current row.
        Engine.Drag(rows[0].gameObject, new Vector2(-130, 0));
        Engine.Drag(rows[1].gameObject, new Vector2(-30, 0));
        Assert.Equal(0, rows[0].transform.localPosition.x, 1);
        Assert.Equal(0, rows[1].transform.localPosition.x);
        Assert.Null(Guest._currentGuest);

        // When the first step is mostly vertical, the drag is left to the scroll view. The row
        // stays at x 0 and the scroll view stays enabled, even though the next step is horizontal.
        Engine.Drag(rows[1].gameObject, new Vector2(-1, 5), new Vector2(-40, 0));
        Assert.Equal(0, rows[1].transform.localPosition.x);
        Assert.True(Field<Transform>(view, "_guestListParent").parent.GetComponent<UIScrollView>().enabled);
    }

    [Fact]
    public void Trial_InviteTurnsItOn_AndConfirmingTurnsAnActiveOneOff()
    {
        Guest[] rows = Rows(OpenList());
        UISprite invite = Field<UISprite>(rows[0], "_invike");
        // Clicking an inactive trial invites at once, with no confirmation. The row gets a new
        // trial code, the selection colour and width 62, and the server marks the trial enabled.
        Click(rows[0], "_invike");
        Until(() => invite.width == 62);
        Assert.Equal("ty4", Text(rows[0], "_troutNum"));
        Assert.Equal((Color)Manager.SelectColor, invite.color);
        Assert.True(ServerGuests()[0].tryoutItem.IsEnabled());

        // An active trial asks for confirmation first, with a message that names the customer.
        // Confirming turns it white at width 58.
        Click(rows[1], "_invike");
        Engine.Frame();
        MessageBox confirm = ViewManager.UIRoot.Find("ConfirmWithoutTitle").GetComponent<MessageBox>();
        Assert.Equal("取消客户 王先生 的体验", Field<UILabel>(confirm, "_message").text);
        Click(confirm, "_sure");
        Until(() => Field<UISprite>(rows[1], "_invike").width == 58);
        Assert.Equal(Color.white, Field<UISprite>(rows[1], "_invike").color);
        Assert.False(ServerGuests()[1].tryoutItem.IsEnabled());

        // Each row keeps its new state, so a second click does the reverse; a cancel that gets no
        // answer says so and leaves the trial on.
        Click(rows[1], "_invike");
        Until(() => Field<UISprite>(rows[1], "_invike").width == 62);
        Click(rows[0], "_invike");
        Engine.Frame();
        confirm = ViewManager.UIRoot.Find("ConfirmWithoutTitle").GetComponent<MessageBox>();
        // Disposing the server makes the cancel request fail, so the failure toast appears and the
        // width stays at 62.
        Server.Dispose();
        Click(confirm, "_sure");
        Until(() => Toast() == "取消失败，请再试一试！");
        Assert.Equal(62, invite.width);
    }

    [Fact]
    public void Failures_OnACustomerGoneFromTheServer_ShowTheServersMessage()
    {
        Guest[] rows = Rows(OpenList());
        bool gone = false;
        // Removes the first row's customer on the server directly and waits for the success flag.
        // The row itself stays in the list.
        ModelInfo.OnDeleteGuest(4, keyValue => gone = keyValue.Key);
        Until(() => gone);

        Click(rows[0], "_invike");
        Until(() => Toast() == "客户不存在");
        // Runs past the invite's toast before deleting, so the second wait is met by the delete's
        // own toast.
        Engine.Run(2.1f);
        Click(rows[0], "_delete");
        Until(() => Toast() == "客户不存在");
        Engine.Run(0.1f);
        // The failed delete keeps the row, and the failed invite leaves it inactive at width 58.
        Assert.True(rows[0] != null);
        Assert.Equal(58, Field<UISprite>(rows[0], "_invike").width);
    }

    [Fact]
    public void Call_TapOnThePhoneNumberCallsIt()
    {
        Guest[] rows = Rows(OpenList());
        Click(rows[2], "_guestPhone");
        // Tapping the phone label opens a tel: URL with the third row's number, and that is the
        // only URL opened.
        Assert.Equal(new[] { "tel:13900139002" }, Engine.OpenedUrls);
    }
}
