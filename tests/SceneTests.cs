/*
 * Drives the scene, pave, hotspot and share views through simulated clicks, long presses, drags
 * and typing, and checks what they show. OpenList logs in, shows the scene view and waits until
 * both the room list and the space menu have six entries. Items, Names, Item and State then read
 * the visible list in screen order, while Type and Filter click menu entries and wait for an exact
 * list of names. Open clicks an item twice: once to download it and once to open the pave view.
 * Tests share the _list field and SceneImage's static delete-mode flag, and Until polls wherever a
 * view updates in later frames.
 */
using System.IO;
using System.Linq;
using com.sytelor;
using Device;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// The scene list, opening rooms and houses from it, delete mode, and sharing a paved room as an image.
/// </summary>
public class SceneTests : AppTest
{
    /// <summary>
    /// The scene view found by OpenList. Every list helper reads through it, so OpenList must run
    /// first.
    /// </summary>
    SceneViewModel _list;

    /// <summary>
    /// Logs in and shows the scene list with its rooms, newest first, and the menu's room spaces.
    /// </summary>
    void OpenList()
    {
        Login();
        ViewManager.ShowView(ViewName.SceneView);
        ViewManager.HideView(ViewName.ProductContainerView);
        Engine.Frame();
        _list = Shown<SceneViewModel>();
        // The room list and the space menu fill separately, so the wait covers both counts.
        Until(() => Names().Length == 6 && Field<UITable>(_list, "_SpaceTypeParent").transform.childCount == 6);
    }

    SceneImage[] Items()
    {
        // The wrap content keeps inactive pooled items, so only active ones count. They are sorted
        // top to bottom, with y negated, and then left to right, giving reading order.
        return _list._SceneListWrapContent.ItemList.Where(t => t.gameObject.activeSelf)
            .OrderBy(t => -t.localPosition.y).ThenBy(t => t.localPosition.x).Select(t => t.GetComponent<SceneImage>()).ToArray();
    }

    string[] Names()
    {
        return Items().Select(i => Field<UILabel>(i, "_name").text).ToArray();
    }

    SceneImage Item(string name)
    {
        return Items().First(i => Field<UILabel>(i, "_name").text == name);
    }

    static string State(SceneImage item)
    {
        // A hidden state label reads as an ellipsis, so no state comparison matches while an item
        // is downloading.
        return item._SceneState.activeSelf ? item._SceneState.GetComponentInChildren<UILabel>().text : "…";
    }

    /// <summary>
    /// Clicks a space or style button by its name, once the menu lists them.
    /// </summary>
    void Type(string table, string name)
    {
        Transform parent = Field<UITable>(_list, table).transform;
        // Menu buttons appear only after a reply, so this waits for the label before clicking its
        // parent object.
        Until(() => parent.GetComponentsInChildren<UILabel>().Any(l => l.text == name));
        Engine.Click(parent.GetComponentsInChildren<UILabel>().First(l => l.text == name).transform.parent.gameObject);
    }

    void Filter(System.Action click, params string[] names)
    {
        click();
        // Called with no names, it waits for the list to become empty.
        Until(() => Names().SequenceEqual(names));
    }

    /// <summary>
    /// Clicks the item until it downloads, then once more to open it in the pave view.
    /// </summary>
    PaveViewModel Open(string name)
    {
        SceneImage item = Item(name);
        Engine.Click(item.gameObject);
        // The first click starts the download; the state label turning to 打开 marks completion, and
        // the second click opens the room.
        Until(() => State(item) == "打开");
        Engine.Click(item.gameObject);
        Until(() => IsShown(ViewName.PaveView));
        return Shown<PaveViewModel>();
    }

    [Fact]
    public void SceneList_ShowsTheRooms_FiltersSortsAndSearches_AndGoesBackHome()
    {
        OpenList();
        Assert.Equal(new[] { "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "北欧卫生间", "欧式阳台" }, Names());
        SceneImage first = Items()[0];
        Assert.Equal("滨江府 B户型", Field<UILabel>(first, "_address").text);
        // The first room's use time is 210. The 720 tag is shown or hidden through its alpha
        // rather than its active state.
        Assert.Equal("210", first._SceneUseTime.text);
        Assert.Equal(1, Field<UISprite>(first, "_tag720").alpha);
        Assert.Equal(0, Field<UISprite>(Items()[2], "_tag720").alpha);
        Until(() => first.MainTexture.mainTexture != null);
        // The thumbnail arrives later than the item, 400 pixels wide, while the state still offers
        // a download.
        Assert.Equal(400, first.MainTexture.mainTexture.width);
        Assert.Equal("下载", State(first));

        // The menu opens over the header, whose buttons are off until it closes.
        Click(_list, "_openSceneMenu");
        Assert.True(Field<GameObject>(_list, "_sceneMenu").activeSelf);
        Assert.False(Field<BoxCollider>(_list, "_backHome").enabled);
        Filter(() => Type("_SpaceTypeParent", "客厅"), "新中式客厅", "现代简约客厅");
        Filter(() => Type("_SpaceTypeParent", "全部"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "北欧卫生间", "欧式阳台");
        Filter(() => Type("_StyleTypeParent", "北欧"), "北欧主卧", "北欧卫生间");
        Filter(() => Type("_StyleTypeParent", "全部"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "北欧卫生间", "欧式阳台");
        // Popularity swaps 简约厨房 and 北欧卫生间 compared with newest order. The chosen sort label turns
        // SelectColor while the others stay white.
        Filter(() => Click(_list, "_popularity"), "新中式客厅", "现代简约客厅", "北欧主卧", "北欧卫生间", "简约厨房", "欧式阳台");
        Assert.Equal((Color)Manager.SelectColor, Field<UILabel>(Field<SceneType>(_list, "_popularity"), "_name").color);
        Assert.Equal(Color.white, Field<UILabel>(Field<SceneType>(_list, "_newest"), "_name").color);
        Filter(() => Click(_list, "_areaSize"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "欧式阳台", "北欧卫生间");
        // Nothing is downloaded yet, so the downloaded list is empty. The not-downloaded list
        // shows all six in area order, because that sort stays selected.
        Filter(() => Click(_list, "_hadDownload"));
        Filter(() => Click(_list, "_noDownload"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "欧式阳台", "北欧卫生间");
        Click(_list, "_closeSceneMenu1");
        // Runs 1.5 seconds of engine time before the menu is checked inactive and the header
        // button enabled again.
        Engine.Run(1.5f);
        Assert.False(Field<GameObject>(_list, "_sceneMenu").activeSelf);
        Assert.True(Field<BoxCollider>(_list, "_backHome").enabled);

        // The search box lists the matching names; its clear button lists all again.
        Filter(() => Engine.Type(Field<UIInput>(_list, "_search"), "客厅"), "新中式客厅", "现代简约客厅");
        Assert.True(Field<GameObject>(_list, "_clearSearch").activeSelf);
        // The full list comes back in area order, since the sort chosen in the menu is still in
        // effect.
        Filter(() => Click(_list, "_clearSearch"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "欧式阳台", "北欧卫生间");
        Assert.False(Field<GameObject>(_list, "_clearSearch").activeSelf);

        Click(_list, "_backHome");
        Until(() => IsShown(ViewName.ProductContainerView));
        Assert.False(IsShown(ViewName.SceneView));
    }

    [Fact]
    public void ARoom_Downloads_ThenOpensInThePaveView_WhoseBackUpdatesItsUsesAndThumbnail()
    {
        OpenList();
        SceneImage item = Item("现代简约客厅");
        Engine.Click(item.gameObject);
        // While downloading, the progress indicator replaces the state label. Afterwards the fill
        // resets to 0 and the border shows the item as downloaded.
        Assert.True(item._DownLoading.activeSelf);
        Assert.False(item._SceneState.activeSelf);
        Until(() => State(item) == "打开");
        Assert.False(item._DownLoading.activeSelf);
        Assert.Equal(0, Field<UISprite>(item, "_progress").fillAmount);
        Assert.True(Field<GameObject>(item, "_border").activeSelf);

        Engine.Click(item.gameObject);
        Until(() => IsShown(ViewName.PaveView));
        Assert.False(IsShown(ViewName.SceneView));
        Assert.Equal("R001", AppConfig.CurrentRoomSceneInstance.code);
        // The thumbnail is kept here so the test can see it replaced after returning. The use time
        // shown afterwards, 129, matches the count the service test reads after one open.
        Texture thumbnail = item.MainTexture.mainTexture;

        Click(Shown<PaveViewModel>(), "_BackSceneView");
        Until(() => IsShown(ViewName.SceneView));
        Assert.False(IsShown(ViewName.PaveView));
        Assert.Null(AppConfig.CurrentRoomSceneInstance);
        Assert.Equal("129", item._SceneUseTime.text);
        Until(() => item.MainTexture.mainTexture != thumbnail);
    }

    [Fact]
    public void TheVRButton_AfterARoomWithoutVR_TurnsVROn()
    {
        OpenList();
        // The first room is one without VR. After backing out of it, the VR button of the next
        // room still turns XRSettings on and shows the VR view.
        Click(Open("北欧主卧"), "_BackSceneView");
        Until(() => IsShown(ViewName.SceneView));
        PaveViewModel pave = Open("北欧卫生间");
        Click(pave, "_VR");
        Assert.True(XRSettings.enabled);
        Assert.True(IsShown(ViewName.VRView));
    }

    [Fact]
    public void DeleteMode_OpensOnALongPressInTheDownloadedList_AndATapElsewhereClosesIt()
    {
        OpenList();
        SceneImage item = Item("北欧主卧");
        Engine.LongPress(item.gameObject);
        // A long press on a room that is not downloaded, in the full list, does not enter delete
        // mode.
        Assert.False(item._Delete.activeSelf);

        Engine.Click(item.gameObject);
        Until(() => State(item) == "打开");
        Click(_list, "_openSceneMenu");
        Filter(() => Click(_list, "_hadDownload"), "北欧主卧");
        Engine.LongPress(Items()[0].gameObject);
        // In the downloaded list, a long press sets the static _IsOpenDelete and shows the delete
        // button on every item.
        Assert.True(SceneImage._IsOpenDelete);
        Assert.All(_list._SceneItemList, i => Assert.True(i._Delete.activeSelf));

        // A tap on the background leaves delete mode and hides every delete button.
        Click(_list, "_background");
        Assert.False(SceneImage._IsOpenDelete);
        Assert.All(_list._SceneItemList, i => Assert.False(i._Delete.activeSelf));
    }

    [Fact]
    public void TheLastSpaceStyleAndHouseType_GetButtons_ThatFilterToTheirScenes()
    {
        OpenList();
        Click(_list, "_openSceneMenu");
        // Each Filter waits for exactly these names after the click. 三室两厅 is the last house type
        // listed; 阳台 and 欧式 are the last space and style.
        Filter(() => Click(_list, "_houseScene"), "滨江府 B户型", "阳光花园 A户型");
        Filter(() => Type("_SpaceTypeParent", "三室两厅"), "滨江府 B户型");
        Filter(() => Click(_list, "_SingleScene"), "简约厨房");
        Filter(() => Type("_SpaceTypeParent", "阳台"), "欧式阳台");
        Filter(() => Type("_StyleTypeParent", "欧式"), "欧式阳台");
    }

    [Fact]
    public void ADownloadedRoom_DeletedInDeleteMode_LeavesTheDownloadedList_AndShowsDownloadAgain()
    {
        OpenList();
        Engine.Click(Item("北欧主卧").gameObject);
        Until(() => State(Item("北欧主卧")) == "打开");
        Click(_list, "_openSceneMenu");
        Filter(() => Click(_list, "_hadDownload"), "北欧主卧");
        Engine.LongPress(Items()[0].gameObject);
        // Deleting the only downloaded room empties the downloaded list and leaves delete mode.
        Filter(() => Engine.Click(Items()[0]._Delete));
        Assert.False(SceneImage._IsOpenDelete);
        // In the full list the deleted room is back in place, and its state offers a download
        // again.
        Filter(() => Click(_list, "_allDownload"), "新中式客厅", "现代简约客厅", "北欧主卧", "简约厨房", "北欧卫生间", "欧式阳台");
        Assert.Equal("下载", State(Item("北欧主卧")));
    }

    [Fact]
    public void Houses_ListWithTheirSpaces_OpenTheirPlan_WhoseHotspotsOpenRooms_AndBackReturns()
    {
        OpenList();
        Filter(() => Click(_list, "_houseScene"), "滨江府 B户型", "阳光花园 A户型");
        Transform spaces = Field<UITable>(_list, "_SpaceTypeParent").transform;
        // Labels are read with inactive ones included, and the space menu now lists the house
        // types in place of room spaces.
        Until(() => spaces.GetComponentsInChildren<UILabel>(true).Select(l => l.text).SequenceEqual(new[] { "全部", "一室一厅", "两室一厅", "三室两厅" }));
        SceneImage house = Item("阳光花园 A户型");
        Assert.Equal("阳光花园 A户型", Field<UILabel>(house, "_address").text);
        // The house's use time starts at 56; opening a room from its plan raises it to 57.
        Assert.Equal("56", house._SceneUseTime.text);

        Engine.Click(house.gameObject);
        Assert.True(house._DownLoading.activeSelf);
        Until(() => State(house) == "打开");
        Until(() => house.MainTexture.mainTexture != null);
        Engine.Click(house.gameObject);
        Assert.True(IsShown(ViewName.SceneHotSpotView));
        SceneHotSpotViewModel plan = Shown<SceneHotSpotViewModel>();
        Assert.Same(house.MainTexture.mainTexture, Field<UITexture>(plan, "_mainTexture").mainTexture);
        // The plan's texture tweens to three times its size before the hotspot map replaces it.
        Assert.Equal(new Vector3(3, 3, 1), Field<TweenScale>(plan, "_mainTexTweenScale").to);
        Until(() => _list._HotSpotImageObject != null && _list._HotSpotImageObject.activeSelf);
        Assert.False(Field<UITexture>(plan, "_mainTexture").gameObject.activeSelf);
        Transform spots = _list._HotSpotImageObject.transform.GetChild(0);
        // The map's first child holds one hotspot per room, each named by room code and in this
        // order.
        Assert.Equal(new[] { "R001", "R002", "R003", "R004" }, spots.GetComponentsInChildren<HotSpotInfo>().Select(h => h.RoomSceneCode));

        Engine.Click(spots.Find("R002").gameObject);
        Until(() => IsShown(ViewName.PaveView));
        Assert.False(IsShown(ViewName.SceneHotSpotView));
        Assert.Equal("R002", AppConfig.CurrentRoomSceneInstance.code);
        // The house model's count is a string and updates on its own, so it is polled until it
        // reads 57 before going back.
        Until(() => house._HouseSceneModel.use_num == "57");
        Click(Shown<PaveViewModel>(), "_BackSceneView");
        Until(() => IsShown(ViewName.SceneHotSpotView));
        Assert.False(IsShown(ViewName.PaveView));
        Assert.Equal("57", house._SceneUseTime.text);

        GameObject map = _list._HotSpotImageObject;
        Click(plan, "_back");
        // Back shows the plain plan texture at once. The hotspot map is destroyed once the view
        // has hidden, and the texture is reset to the default image.
        Assert.True(Field<UITexture>(plan, "_mainTexture").gameObject.activeSelf);
        Until(() => !IsShown(ViewName.SceneHotSpotView));
        Assert.True(map == null);
        Assert.Same(Manager.DefaultImage, Field<UITexture>(plan, "_mainTexture").mainTexture);

        // A search lists houses only: no room reply rebinds the listed houses.
        SceneImage[] houses = Items();
        Engine.Type(Field<UIInput>(_list, "_search"), "北欧");
        Assert.False(Engine.Until(() => houses.Any(h => h._HouseSceneModel == null), 1));
    }

    [Fact]
    public void Share_CapturesThePavedRoom_ListsItsPavedAreas_SharesTheChosenPart_AndBackReturns()
    {
        OpenList();
        PaveViewModel pave = Open("北欧主卧");
        // Only the camera position and the pointer are set so the drag lands on an area; the
        // rotation stays as the pave view left it.
        Camera.main.transform.position = new Vector3(0, 1.4f, 0);
        Engine.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // Searches for each product and clicks it, then waits until a channel slot holds it. The
        // corner tile goes in first.
        foreach (string name in new[] { "雅典白玉角砖", "雅典白玉" })
        {
            Engine.Type(Field<UIInput>(pave, "_search"), name);
            Until(() => Field<WrapContent>(pave, "_ProductList").ItemList.Any(t => t.gameObject.activeSelf && t.GetComponent<Product>().Name.text == name));
            Engine.Click(Field<WrapContent>(pave, "_ProductList").ItemList.First(t => t.GetComponent<Product>().Name.text == name).gameObject);
            Until(() => Field<PaveView_PavePassProduct[]>(pave, "_pavePassProduct").Any(c => c._ProductModel != null && c._ProductModel.goods_name == name));
        }
        GameObject tile = Field<WrapContent>(pave, "_ProductList").ItemList.First(t => t.GetComponent<Product>().Name.text == "雅典白玉").gameObject;
        // Drag messages are sent straight to the tile's object. After the drag ends, exactly one
        // area has a layout.
        tile.SendMessage("OnDragStart");
        tile.SendMessage("OnDrag", new Vector2(0, -50));
        tile.SendMessage("OnDrag", new Vector2(50, 50));
        tile.SendMessage("OnDragEnd");
        Assert.Single(RoomSceneInfo.Read().List, a => a.PavingType != null);

        Click(pave, "_Share");
        Until(() => IsShown(ViewName.ShareView));
        Engine.Frame();
        ShareViewModel share = Shown<ShareViewModel>();
        Assert.Same(pave.Printscreen, Field<UITexture>(share, "_SceneImage").mainTexture);
        Transform schemes = Field<Transform>(share, "_Scheme_Parent");
        // One scheme row stands for the one paved area, under the layout name 自由铺. Its products
        // are numbered with the main tile first, and only the second row shows a cut line.
        Assert.Equal(1, schemes.childCount);
        Transform scheme = schemes.GetChild(0);
        Assert.Equal("自由铺", scheme.Find("PaveName").GetComponent<UILabel>().text);
        PaveProductInfo[] rows = scheme.Find("ProductParent").GetComponentsInChildren<PaveProductInfo>();
        Assert.Equal(new[] { "1 雅典白玉 800x800mm", "2 雅典白玉角砖 200x800mm" }, rows.Select(r => Field<UILabel>(r, "_number").text + " " + Field<UILabel>(r, "_name").text + " " + Field<UILabel>(r, "_size").text));
        Assert.Equal(new[] { false, true }, rows.Select(r => Field<GameObject>(r, "_cutLine").activeSelf));

        // Without details the capture ends at the centre; big doubles it and turns details off.
        Click(share, "_Share");
        Assert.True(Field<TweenPosition>(share, "_ShareWay").gameObject.activeSelf);
        Click(share, "_ShareToWeChat");
        Assert.StartsWith("WeChat:", Sharing.Shared.Last());
        // Substring(7) strips "WeChat:", which is seven characters, leaving the path of the saved
        // image.
        Assert.Equal(540, Png(Sharing.Shared.Last().Substring(7)).height);
        Assert.True(Field<GameObject>(share, "_TopGroup").activeSelf);
        Click(share, "_Share");
        Click(share, "_IsDetailedInfo");
        Click(share, "_IsBigImage");
        Click(share, "_ShareToAlbum");
        Texture2D saved = Png(Album.Saved.Last());
        // The big image, saved without details, is twice the screen width and 1080 tall.
        Assert.Equal((Screen.width * 2, 1080), (saved.width, saved.height));

        Click(share, "_Back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.PaveView));
        // Back destroys the share view rather than hiding it, and the room root is active again.
        Assert.False(Exists(ViewName.ShareView));
        Assert.True(AppConfig.RoomRoot.gameObject.activeSelf);
    }

    [Fact]
    public void DeleteMode_HidesTheUpdateTags_AndWhileOpenAClickOnlyClosesIt()
    {
        OpenList();
        Engine.Click(Item("北欧主卧").gameObject);
        Until(() => State(Item("北欧主卧")) == "打开");
        // 北欧主卧 is the stored copy of R002, so raising R002's version makes its state read 更新 and
        // shows the update tag.
        Server.UpdateScene("R002");
        Click(_list, "_openSceneMenu");
        Filter(() => Click(_list, "_hadDownload"), "北欧主卧");
        SceneImage item = Items()[0];
        Assert.Equal("更新", State(item));
        GameObject tag = Field<GameObject>(item, "_updateTag");
        Assert.True(tag.activeSelf);

        // Delete mode hides the update tag. A click while the mode is open only leaves it: the tag
        // returns and no download starts.
        Engine.LongPress(item.gameObject);
        Assert.False(tag.activeSelf);
        Engine.Click(item.gameObject);
        Assert.False(item._Delete.activeSelf);
        Assert.True(tag.activeSelf);
        Assert.False(item._DownLoading.activeSelf);

        Engine.LongPress(item.gameObject);
        // The list switch is also a click during delete mode, so it only leaves the mode and
        // _CacheType stays Cached.
        Click(_list, "_allDownload");
        Assert.False(item._Delete.activeSelf);
        Assert.Equal(CacheType.Cached, _list._CacheType);

        // Out of delete mode the click downloads the update.
        Engine.Click(item.gameObject);
        Assert.True(item._DownLoading.activeSelf);
        Until(() => State(item) == "打开");
    }

    [Fact]
    public void AHouseWithAnUpdate_DownloadsAgain_InsteadOfOpeningItsPlan()
    {
        OpenList();
        Filter(() => Click(_list, "_houseScene"), "滨江府 B户型", "阳光花园 A户型");
        Engine.Click(Item("滨江府 B户型").gameObject);
        Until(() => State(Item("滨江府 B户型")) == "打开");
        Server.UpdateScene("H002");
        // Clicking the house filter again refreshes the list so the server update shows.
        Click(_list, "_houseScene");
        SceneImage house = Item("滨江府 B户型");
        Until(() => State(house) == "更新");

        // A house with an update downloads on click instead of opening its plan. Only after the
        // download does a click open the hotspot view.
        Engine.Click(house.gameObject);
        Assert.True(house._DownLoading.activeSelf);
        Assert.False(IsShown(ViewName.SceneHotSpotView));
        Until(() => State(house) == "打开");
        Engine.Click(house.gameObject);
        Assert.True(IsShown(ViewName.SceneHotSpotView));
    }

    static Texture2D Png(string path)
    {
        // The 2x2 size is only a starting size; LoadImage resizes the texture to the PNG's own
        // dimensions.
        Texture2D image = new Texture2D(2, 2);
        image.LoadImage(File.ReadAllBytes(path));
        return image;
    }
}
