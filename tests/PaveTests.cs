/*
 * Drives the pave view against rooms downloaded from the server. Open logs in, finds a room by
 * code, downloads and opens it, shows the pave view, and fixes the camera and mouse so a released
 * drag lands on the front wall. Products are picked through the search box, and clicking one fills
 * the channel slots and may choose a layout. Dragging a tile onto the room writes the layout and
 * products into the room's area info, which the tests read back through Area. Other tests cover
 * the tool flags, the gap and light panel, area visibility, full screen, VR and panorama sharing,
 * and Dispose clears the menu statics between tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.sytelor;
using Device;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// The pave view on the server stand-in's rooms: products, layouts and channels, paving by drag, the
/// tools, gap and light, the area switch, full screen and VR, and panoramas.
/// </summary>
public class PaveTests : AppTest
{
    /// <summary>
    /// Set by Open or Share and read by every helper that looks into the pave view, so those
    /// helpers must run after one of them.
    /// </summary>
    PaveViewModel _pave;

    public override void Dispose()
    {
        // The menu's filter buttons keep the chosen ids and selection in statics for the process.
        BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        // Nulls the static ids and empties _lasts before base.Dispose, so a filter chosen in one
        // test cannot carry into the next.
        typeof(FullShotType).GetField("_spaceId", statics).SetValue(null, null);
        typeof(FullShotType).GetField("_styleId", statics).SetValue(null, null);
        ((List<FullShotType>)typeof(FullShotType).GetField("_lasts", statics).GetValue(null)).Clear();
        base.Dispose();
    }

    /// <summary>
    /// Logs in, downloads and opens the room and shows the pave view, the camera facing the front wall.
    /// </summary>
    void Open(string code = "R001", string account = "demo")
    {
        Login(account);
        RoomSceneItemModel room = null;
        // The callback keeps the room whose code matches. Until blocks until the list has arrived
        // and contains that room.
        ModelManager.GetRoomScenes(list => room = list.Find(r => r.code == code), 0, 0, CacheType.All, SortType.Newest, "", SceneSearchType.SceneName);
        Until(() => room != null);
        // Each step waits for the previous one, and the pave view is shown only after the room's
        // object exists.
        room.Download(p => { });
        Until(() => room.IsDownloaded());
        GameObject opened = null;
        room.Open(g => opened = g);
        Until(() => opened != null);
        ViewManager.ShowView(ViewName.PaveView);
        Engine.Frame();
        _pave = Shown<PaveViewModel>();
        // The camera and mouse are fixed here because a released drag lands on whatever sits under
        // this point. The drag tests expect that to be the front wall.
        Camera.main.transform.position = new Vector3(0, 1.4f, 0);
        Engine.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
    }

    static PavingAreaInfo Area(PavingAreaType type)
    {
        // Takes the area of the given type from the room's saved scene info, or null if the room
        // has none.
        return RoomSceneInfo.Read().List.Find(a => a.Type == type);
    }

    Product[] Tiles()
    {
        // Counts only active items of the wrap list, sorted by descending y, so index 0 is the
        // topmost tile shown.
        return Field<WrapContent>(_pave, "_ProductList").ItemList.Where(t => t.gameObject.activeSelf)
            .OrderBy(t => -t.localPosition.y).Select(t => t.GetComponent<Product>()).ToArray();
    }

    string[] Products()
    {
        return Tiles().Select(p => p.Name.text).ToArray();
    }

    Product Find(string name)
    {
        // Typing filters the list. The wait requires that exact name to be first before the first
        // tile is returned.
        Engine.Type(Field<UIInput>(_pave, "_search"), name);
        Until(() => Products().FirstOrDefault() == name);
        return Tiles()[0];
    }

    string[] Channels()
    {
        // Encodes each channel as '-' when its slot is hidden, '' when it is empty, or else its
        // product's name, so one array describes the whole panel.
        return Field<PaveView_PavePassProduct[]>(_pave, "_pavePassProduct")
            .Select(p => !p.gameObject.activeSelf ? "-" : p._ProductModel == null ? "" : p._ProductModel.goods_name).ToArray();
    }

    [Fact]
    public void SearchAndFavourites_FillTheProductList()
    {
        Open();
        Engine.Type(Field<UIInput>(_pave, "_search"), "雅典");
        Until(() => Products().SequenceEqual(new[] { "雅典白玉", "雅典白玉角砖" }));

        // Favourites replace the list, clear the search box and colour the favourites label with
        // SelectColor.
        Click(_pave, "_favorites");
        Until(() => Products().SequenceEqual(new[] { "雅典白玉", "冰晶白" }));
        Assert.Equal("", Field<UIInput>(_pave, "_search").value);
        UILabel favourites = Field<GameObject>(_pave, "_favorites").GetComponentInChildren<UILabel>();
        Assert.Equal((Color)Manager.SelectColor, favourites.color);

        // A series from the series list fills it too.
        PaveView_SeriesControl series = PaveView_SeriesControl.Instance;
        Click(series, "_seriesBtn");
        Transform list = Field<UIGrid>(series, "_grid").transform;
        Until(() => list.childCount == 4);
        // Picking the second series fills its four products, closes the series list and returns
        // the favourites label to Color51.
        Engine.Click(list.GetChild(1).gameObject);
        Until(() => Products().SequenceEqual(new[] { "冰晶白", "冰晶白腰线", "素色灰", "山水背景墙" }));
        Assert.False(Field<GameObject>(series, "_seriesList").activeSelf);
        Assert.Equal((Color)Manager.Color51, favourites.color);
    }

    [Fact]
    public void Products_TheirLayoutsAndChannels_DragOntoTheRoom_Undo_Reset_AndDetails()
    {
        Open();
        // A corner tile lists its layouts, takes the first and goes to channel 2.
        Engine.Click(Find("雅典白玉角砖").gameObject);
        Until(() => Channels()[2] == "雅典白玉角砖");
        Transform layouts = Field<UIGrid>(PaveView_PaveAll._Instance, "_grid").transform;
        // Passing true includes labels on inactive layout entries, so all three layouts count.
        Assert.Equal(new[] { "自由铺", "收边铺", "双拼铺" }, layouts.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
        Assert.Equal("自由铺", PavingManager.PavingTypeItem.name);
        Assert.Equal(new[] { "", "", "雅典白玉角砖", "-" }, Channels());

        // Its main tile fills channels 0 and 1 and keeps the layout.
        Product main = Find("雅典白玉");
        Engine.Click(main.gameObject);
        Assert.Equal(new[] { "雅典白玉", "雅典白玉", "雅典白玉角砖", "-" }, Channels());
        Assert.Equal("自由铺", PavingManager.PavingTypeItem.name);
        Assert.Same(main.ProductModel, PavingManager.ProductItem_Main);

        // A click on a channel selects it.
        PaveView_PavePassProduct red = Field<PaveView_PavePassProduct[]>(_pave, "_pavePassProduct")[1];
        // Selecting channel 1 shows its select marker and hides channel 0's.
        Engine.Click(red.gameObject);
        Assert.True(Field<GameObject>(red, "_select").activeSelf);
        Assert.False(Field<GameObject>(Field<PaveView_PavePassProduct[]>(_pave, "_pavePassProduct")[0], "_select").activeSelf);

        // Dragged out of the list the copy shows; released over the front wall it paves it.
        Drag(main.gameObject, () => Assert.True(Field<ProductModelData>(_pave, "_dragProduct").gameObject.activeSelf));
        Assert.False(Field<ProductModelData>(_pave, "_dragProduct").gameObject.activeSelf);
        // In this test the front wall takes the corner tile's layout and the filled channels'
        // products, with the repeated main tile listed once.
        PavingAreaInfo wall = Area(PavingAreaType.WallFront);
        Assert.Equal("自由铺", wall.PavingType.name);
        Assert.Equal(new[] { "雅典白玉", "雅典白玉角砖" }, wall.ProductList.Select(p => p.goods_name));
        // A paving enables the undo button's collider. Undoing the only step clears the wall's
        // layout and disables the collider again.
        Assert.True(Field<MyButton>(_pave, "_undo").GetComponent<Collider>().enabled);

        Click(_pave, "_undo");
        Assert.Null(wall.PavingType);
        Assert.False(Field<MyButton>(_pave, "_undo").GetComponent<Collider>().enabled);

        Drag(main.gameObject, () => { });
        Assert.NotNull(wall.PavingType);
        // _restScene clears the wall's layout as well.
        Click(_pave, "_restScene");
        Assert.Null(wall.PavingType);

        // The tile's details open over the pave view and return to it.
        Engine.Click(main.OpenDetails);
        Engine.Frame();
        Assert.True(IsShown(ViewName.ProductDetails));
        Assert.False(IsShown(ViewName.PaveView));
        Click(Shown<ProductDetailsViewModel>(), "_mBack");
        Engine.Frame();
        Assert.True(IsShown(ViewName.PaveView));
    }

    /// <summary>
    /// Drags the tile out of the list (on either screen shape) and releases it; during runs while dragging.
    /// </summary>
    static void Drag(GameObject tile, System.Action during)
    {
        // SendMessage calls the tile's drag handlers directly with plain deltas, so no pointer
        // hit-testing is involved. Where the release lands depends on the camera and mouse that
        // Open set.
        tile.SendMessage("OnDragStart");
        tile.SendMessage("OnDrag", new Vector2(0, -50));
        tile.SendMessage("OnDrag", new Vector2(50, 50));
        during();
        tile.SendMessage("OnDragEnd");
    }

    [Theory]
    [InlineData("冰晶白", "满铺", new[] { "冰晶白", "冰晶白", "", "-" })]
    [InlineData("岩板", null, new[] { "", "", "", "" })]
    public void AProductsKind_DecidesItsLayoutsAndChannels(string product, string layout, string[] channels)
    {
        // 冰晶白 gets the 满铺 layout and fills channels 0 and 1. 岩板 has no layout, so the layout panel
        // hides and all four slots show as empty.
        Open();
        Engine.Click(Find(product).gameObject);
        GameObject panel = Field<GameObject>(PaveView_Pave.Instance, "_group");
        // Both cases wait on the same condition, so the panel's visibility must match whether a
        // layout is expected.
        Until(() => Channels().SequenceEqual(channels) && panel.activeSelf == (layout != null));
        if (layout != null)
            Assert.Equal(layout, PavingManager.PavingTypeItem.name);
    }

    [Fact]
    public void ACornerTile_AfterItsMainTile_GoesToTheCornerChannel()
    {
        Open();
        // When the main tile is clicked first, its corner-type tile goes into channel 2, and
        // channels 0 and 1 keep the main tile.
        Engine.Click(Find("冰晶白").gameObject);
        Until(() => Channels()[0] == "冰晶白");
        Engine.Click(Find("冰晶白腰线").gameObject);
        Until(() => Channels()[2] == "冰晶白腰线");
        Assert.Equal(new[] { "冰晶白", "冰晶白", "冰晶白腰线", "-" }, Channels());
    }

    [Fact]
    public void MainTiles_PaveWhatTheirChannelsShow()
    {
        // After 复古青石 and then 卡拉拉白 are chosen, dragging 复古青石 paves the wall in channel order, so
        // the channels decide, not the dragged tile.
        Open("R003");
        Engine.Click(Find("复古青石").gameObject);
        Until(() => Channels()[0] == "复古青石");
        Engine.Click(Find("卡拉拉白").gameObject);
        Drag(Find("复古青石").gameObject, () => { });
        Assert.Equal(new[] { "卡拉拉白", "复古青石", "", "-" }, Channels());
        Assert.Equal(new[] { "卡拉拉白", "复古青石" }, Area(PavingAreaType.WallFront).ProductList.Select(p => p.goods_name));
    }

    [Fact]
    public void AProductWithoutALayout_PavesItAlone()
    {
        Open("R003");
        Engine.Click(Find("复古青石").gameObject);
        Until(() => Channels()[0] == "复古青石");
        // A product without a layout hides the layout panel. Dragging it leaves the wall with no
        // paving type and only that product, even though channel 0 held another tile.
        Product slab = Find("岩板");
        Engine.Click(slab.gameObject);
        Until(() => !Field<GameObject>(PaveView_Pave.Instance, "_group").activeSelf);
        Drag(slab.gameObject, () => { });
        PavingAreaInfo wall = Area(PavingAreaType.WallFront);
        Assert.Null(wall.PavingType);
        Assert.Equal(new[] { "岩板" }, wall.ProductList.Select(p => p.goods_name));
    }

    [Fact]
    public void ALayoutClicked_BecomesThePavingType_AndOpensItsChannels()
    {
        Open();
        Engine.Click(Find("冰晶白").gameObject);
        Until(() => Channels()[0] == "冰晶白");
        // Opening the layout list and picking its third entry selects 三色拼, closes the list and
        // fills three channels with the main tile.
        Click(PaveView_Pave.Instance, "_typeBtn");
        Transform layouts = Field<UIGrid>(PaveView_PaveAll._Instance, "_grid").transform;
        Engine.Click(layouts.GetChild(2).gameObject);
        Assert.Equal("三色拼", PavingManager.PavingTypeItem.name);
        Assert.False(Field<GameObject>(PaveView_Pave.Instance, "_typeList").activeSelf);
        Assert.Equal(new[] { "冰晶白", "冰晶白", "冰晶白", "-" }, Channels());
        // The channel background is 136 per open channel plus 10, so three channels give 418.
        Assert.Equal(3 * 136 + 10, Field<UISprite>(_pave, "_pavePassBg").height);
    }

    [Fact]
    public void Tools_MoveRotateAndGap_SetTheirFlags_OneAtATime()
    {
        Open();
        // Move and rotate exclude each other: choosing rotate clears the offset flag and becomes
        // MyButton.LastButton.
        Click(_pave, "_move");
        Assert.True(AppConfig.IsEnableTileOffset);
        Click(_pave, "_rotate");
        Assert.False(AppConfig.IsEnableTileOffset);
        Assert.True(AppConfig.IsEnableTileRotation);
        Assert.Same(Field<MyButton>(_pave, "_rotate"), MyButton.LastButton);

        // Full screen resets the selected tool.
        Click(_pave, "_fullScreen");
        Assert.False(AppConfig.IsEnableTileRotation);
        Assert.Null(MyButton.LastButton);
    }

    [Fact]
    public void GapTool_OpensThePanelForTheClickedArea_AndLightSetsTheGlobalLight()
    {
        Open();
        Click(_pave, "_openBrickGap");
        Assert.True(AppConfig.IsEnableTileGap);
        // With the gap flag set, a mouse-up at the screen centre opens the adjust panel for the
        // front wall, in width mode.
        Engine.MouseUp(0);
        Engine.Frame();
        GameObject panel = Field<GameObject>(_pave, "_adjustRoot");
        Assert.True(panel.activeSelf);
        Assert.Equal("宽度", Field<UILabel>(_pave, "_switchBtnText").text);

        Renderer wall = Area(PavingAreaType.WallFront).Renderer;
        // The width slider changes only the selected area's renderer, and the floor keeps
        // DefaultGapWidth.
        Field<UISlider>(_pave, "_brickGapWidthAndLightSlider").value = 0.6f;
        Assert.Equal(0.6f, ShaderUtility.GetGapWidth(wall));
        Assert.Equal(ShaderUtility.DefaultGapWidth, ShaderUtility.GetGapWidth(Area(PavingAreaType.Floor).Renderer));

        // The palette's ten colours: slider 3/9 is the fourth.
        Click(_pave, "_switchBtn");
        Assert.Equal("颜色", Field<UILabel>(_pave, "_switchBtnText").text);
        Field<UISlider>(_pave, "_brickGapColorSlider").value = 3 / 9f;
        Assert.Equal(new Color32(0xde, 0x22, 0x20, 0xff), (Color32)ShaderUtility.GetGapColor(wall));

        Click(_pave, "_adjustGroupBg");
        // A click on the panel's background closes it. The run lets its animation finish before
        // the check.
        Engine.Run(1.1f);
        Assert.False(panel.activeSelf);

        // Light reuses the same panel and width slider in brightness mode. The slider now sets
        // GlobalLightIntensity and leaves the wall's gap at 0.6.
        Click(_pave, "_light");
        Assert.True(panel.activeSelf);
        Assert.Equal("亮度", Field<UILabel>(_pave, "_switchBtnText").text);
        Field<UISlider>(_pave, "_brickGapWidthAndLightSlider").value = 0.8f;
        Assert.Equal(0.8f, ShaderUtility.GlobalLightIntensity);
        Assert.Equal(0.6f, ShaderUtility.GetGapWidth(wall));
        Click(_pave, "_adjustGroupBg");
        Engine.Run(1.1f);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void AreaSwitch_ListsTheRoomsAreas_AndTogglingOneHidesIt()
    {
        Open();
        Click(_pave, "_switchArea");
        // The room lists four areas, floor first, each starting selected. Clicking one hides its
        // renderer's object and its select sprite, and a second click shows the object again.
        AreaSwitch[] areas = PaveViewModel_AreaSwitch.Instance.GetComponentsInChildren<AreaSwitch>();
        Assert.Equal(new[] { "地面", "正面墙", "左墙", "右墙" }, areas.Select(a => Field<UILabel>(a, "_areaName").text));
        Assert.All(areas, a => Assert.True(Field<UISprite>(a, "_select").enabled));

        Engine.Click(areas[1].gameObject);
        Assert.False(Area(PavingAreaType.WallFront).Renderer.gameObject.activeSelf);
        Assert.False(Field<UISprite>(areas[1], "_select").enabled);
        Engine.Click(areas[1].gameObject);
        Assert.True(Area(PavingAreaType.WallFront).Renderer.gameObject.activeSelf);

        // Clicking a product closes the panel.
        Engine.Click(Find("冰晶白").gameObject);
        Assert.False(PaveViewModel_AreaSwitch.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void AreaSwitch_IsOff_WithoutAreas()
    {
        Open();
        // With the area list emptied and the view shown again, the switch button leaves the area
        // group inactive.
        RoomSceneInfo.Read().List.Clear();
        ViewManager.HideView(ViewName.PaveView);
        ViewManager.ShowView(ViewName.PaveView);
        Click(_pave, "_switchArea");
        Assert.False(Field<GameObject>(_pave, "_AreaSwitch_Group").activeSelf);
    }

    [Fact]
    public void FullScreen_SlidesTheSidePanelsInAndOut_AndSwapsItsIconAndText()
    {
        Open();
        // Full screen tweens the right panel and the series-and-product panel to their 'to'
        // positions and hides back and share. A second click returns both to 'from', restores the
        // icon and label and turns on automatic camera rotation.
        TweenPosition right = Field<TweenPosition>(_pave, "_rightTween"), series = Field<TweenPosition>(_pave, "_seriesAndProductween");
        GameObject button = Field<GameObject>(_pave, "_fullScreen");
        Click(_pave, "_fullScreen");
        Engine.Run(1.1f);
        Assert.Equal((right.to, series.to), (right.transform.localPosition, series.transform.localPosition));
        Assert.Equal(("Icon_Eyes", "预览"), (button.GetComponentInChildren<UISprite>().spriteName, button.GetComponentInChildren<UILabel>().text));
        Assert.False(Field<GameObject>(_pave, "_BackSceneView").activeSelf);
        Assert.False(Field<GameObject>(_pave, "_Share").activeSelf);

        Click(_pave, "_fullScreen");
        Engine.Run(1.1f);
        Assert.Equal((right.from, series.from), (right.transform.localPosition, series.transform.localPosition));
        Assert.Equal(("Icon_TrayToDecoration", "试装"), (button.GetComponentInChildren<UISprite>().spriteName, button.GetComponentInChildren<UILabel>().text));
        Assert.True(Field<GameObject>(_pave, "_BackSceneView").activeSelf);
        Assert.True(AppConfig.IsAutoRotateCamera);
    }

    [Theory]
    [InlineData("R001", true)]
    [InlineData("R002", false)]
    public void VR_WhereTheRoomSupportsIt_EntersVRAndShowsVRView(string room, bool vr)
    {
        Open(room);
        // R001 shows the VR button; R002 hides it, and the test ends there.
        Assert.Equal(vr, Field<GameObject>(_pave, "_VR").activeSelf);
        if (!vr)
            return;
        // Entering VR enables XR and hides the full-screen button. Back disables XR, hides the VR
        // view and shows both buttons again.
        Click(_pave, "_VR");
        Assert.True(IsShown(ViewName.VRView));
        Assert.True(XRSettings.enabled);
        Assert.False(Field<GameObject>(_pave, "_fullScreen").activeSelf);
        Engine.Frame();
        Click(Shown<VRViewModel>(), "_Back");
        Assert.False(XRSettings.enabled);
        Assert.False(IsShown(ViewName.VRView));
        Assert.True(Field<GameObject>(_pave, "_fullScreen").activeSelf && Field<GameObject>(_pave, "_VR").activeSelf);
    }

    FullShot Share(string account = "demo")
    {
        // Opens the share panel, which hides the full-screen button and has faded fully in after
        // 1.1 seconds. The share tests call this in place of Open.
        Open("R001", account);
        Click(_pave, "_Share");
        FullShot share = Field<FullShot>(_pave, "_fullShot");
        Engine.Run(1.1f);
        Assert.False(Field<GameObject>(_pave, "_fullScreen").activeSelf);
        Assert.Equal(1, Field<TweenAlpha>(share, "_tweenAlpha").GetComponent<UISprite>().alpha);
        return share;
    }

    /// <summary>
    /// Chooses 720°, keeps the default name and waits for the QR code.
    /// </summary>
    static void Make(FullShot share)
    {
        // Keeps the default name: it waits for the naming step, confirms and waits for the share
        // step.
        Click(share, "_share720");
        Until(() => Field<GameObject>(share, "_creat").activeSelf);
        Click(share, "_sureShare");
        Until(() => Field<GameObject>(share, "_share").activeSelf);
    }

    [Fact]
    public void Panorama_WithASlot_IsNamed_MadeWithProgress_AndSharedByItsQRCode()
    {
        // One free slot lets the demo account reach the naming step without the slots-full
        // message. The name field starts filled.
        Server.GiveSlots("demo", 1);
        FullShot share = Share();
        Click(share, "_share720");
        Until(() => Field<GameObject>(share, "_creat").activeSelf);
        Assert.Equal("现代简约客厅", Field<UIInput>(share, "_input").value);

        Engine.Type(Field<UIInput>(share, "_input"), "我的客厅");
        Click(share, "_sureShare");
        // Progress shows as soon as the request starts and reads full once the share step appears.
        // The QR texture is 256 wide.
        Assert.True(Field<GameObject>(share, "_progress").activeSelf);
        Until(() => Field<GameObject>(share, "_share").activeSelf);
        Assert.Equal(1, Field<UISprite>(share, "_progressing").fillAmount);
        Assert.Equal(256, Field<UITexture>(share, "_QRCode").mainTexture.width);

        // WeChat sharing records an entry starting with 'WeChat:', closes the share step and
        // brings back the full-screen button.
        Click(share, "_wechat");
        Assert.StartsWith("WeChat:", Sharing.Shared.Last());
        Assert.False(Field<GameObject>(share, "_share").activeSelf);
        Assert.True(Field<GameObject>(_pave, "_fullScreen").activeSelf);
    }

    [Fact]
    public void Panorama_SeeIt_ShowsTheList_WhoseBackReturnsToTheRoom()
    {
        Server.GiveSlots("demo", 1);
        FullShot share = Share();
        Make(share);
        // Seeing the result hides the pave view and the room root while the list shows four
        // panoramas. Back restores both and destroys the list view.
        Click(share, "_gotoSee");
        Until(() => IsShown(ViewName.FullShotListView));
        Assert.False(IsShown(ViewName.PaveView));
        Assert.False(AppConfig.RoomRoot.gameObject.activeSelf);
        Until(() => Field<UIGrid>(FullShotListViewModel._instance, "_grid").transform.childCount == 4);

        Click(FullShotListViewModel._instance, "_back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.PaveView));
        Assert.False(Exists(ViewName.FullShotListView));
        Assert.True(AppConfig.RoomRoot.gameObject.activeSelf);
    }

    [Fact]
    public void Panorama_SlotsFull_GoesToTheList_WhoseBackReturnsToTheRoom()
    {
        // Without GiveSlots, asking for a 720° share raises the confirmation, and confirming goes
        // straight to the panorama list.
        FullShot share = Share();
        Click(share, "_share720");
        Until(() => GameObject.Find("ConfirmWithoutTitle") != null);
        Click(GameObject.Find("ConfirmWithoutTitle").GetComponent<MessageBox>(), "_sure");
        Engine.Frame();
        Assert.True(IsShown(ViewName.FullShotListView));
        Assert.False(IsShown(ViewName.PaveView));

        Click(FullShotListViewModel._instance, "_back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.PaveView));
        Assert.False(Exists(ViewName.FullShotListView));
    }

    [Fact]
    public void Panorama_OfTheTrialAccount_SeeItOpensIt_AndBackReturnsToTheRoom()
    {
        // For the trial account, seeing the result opens that panorama in the full-shot view,
        // titled with the default name.
        FullShot share = Share("trial");
        Make(share);
        Click(share, "_gotoSee");
        Until(() => IsShown(ViewName.FullShotView));
        Assert.Equal("现代简约客厅", Field<UILabel>(FullShotViewModel._instance, "_title").text);
        Assert.False(AppConfig.RoomRoot.gameObject.activeSelf);

        Click(FullShotViewModel._instance, "_back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.PaveView));
        Assert.True(AppConfig.RoomRoot.gameObject.activeSelf);

        // A second share asks to overwrite the first.
        Click(_pave, "_Share");
        Click(share, "_share720");
        Until(() => GameObject.Find("ConfirmWithoutTitle") != null);
        Click(GameObject.Find("ConfirmWithoutTitle").GetComponent<MessageBox>(), "_sure");
        // Confirming the overwrite goes on to the naming step.
        Assert.True(Field<GameObject>(share, "_creat").activeSelf);
    }

    [Fact]
    public void Panorama2D_CapturesTheRoom_ForTheShareView()
    {
        FullShot share = Share();
        // The 2D share replaces Printscreen with a new capture, hides the room root and opens the
        // share view.
        Texture shot = _pave.Printscreen;
        Click(share, "_share2D");
        Assert.NotSame(shot, _pave.Printscreen);
        Assert.False(AppConfig.RoomRoot.gameObject.activeSelf);
        Assert.True(Field<GameObject>(_pave, "_fullScreen").activeSelf);
        Assert.True(IsShown(ViewName.ShareView));
    }

    [Fact]
    public void PanoramaList_FilteredByTheMenu_OpensOneInFullShotView()
    {
        Login();
        ViewManager.ShowView(ViewName.FullShotListView);
        FullShotListViewModel list = FullShotListViewModel._instance;
        Transform grid = Field<UIGrid>(list, "_grid").transform;
        System.Func<string[]> titles = () => grid.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        // The list loads three panoramas. The menu's space and style buttons filter them, and the
        // two filters combine.
        Until(() => titles().Length == 3);
        Assert.Equal(new[] { "现代客厅", "北欧卧室", "新中式客厅" }, titles());

        Click(list, "_openMenu");
        FullShotMenu menu = Field<FullShotMenu>(list, "_menu");
        System.Func<string, string, GameObject> button = (parent, name) => Field<Transform>(menu, parent).GetComponentsInChildren<FullShotType>()
            .First(t => Field<UILabel>(t, "_name").text == name).gameObject;
        Until(() => Field<Transform>(menu, "_spaceParent").childCount == 6 && Field<Transform>(menu, "_styleParent").childCount == 5);
        Engine.Click(button("_spaceParent", "客厅"));
        Assert.Equal(new[] { "现代客厅", "新中式客厅" }, titles());
        Engine.Click(button("_styleParent", "新中式"));
        Assert.Equal(new[] { "新中式客厅" }, titles());
        Engine.Click(button("_spaceParent", "全部"));
        // After two clicks on 全部, it keeps its highlight colour and only the style filter still
        // applies.
        Engine.Click(button("_spaceParent", "全部"));
        Assert.Equal(new[] { "新中式客厅" }, titles());
        Assert.Equal(new Color32(252, 157, 21, 255), (Color32)Field<UILabel>(button("_spaceParent", "全部").GetComponent<FullShotType>(), "_name").color);

        // Clicking the first item opens it in the full-shot view with a 2048-wide image. Back
        // returns to the list and destroys the full-shot view.
        Engine.Click(grid.GetComponentsInChildren<UILabel>()[0].transform.parent.gameObject);
        Until(() => IsShown(ViewName.FullShotView));
        Assert.False(IsShown(ViewName.FullShotListView));
        Assert.Equal(2048, Field<UITexture>(FullShotViewModel._instance, "_image").mainTexture.width);
        Click(FullShotViewModel._instance, "_back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.FullShotListView));
        Assert.False(Exists(ViewName.FullShotView));
    }
}
