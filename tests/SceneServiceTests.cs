/*
 * Exercises the scene services directly against the Server helper, with no views involved. Each
 * test signs in through ModelManager, fetches room or house lists, downloads and opens scenes, and
 * then checks paving, undo, gap, light and panorama state. The static helpers build on each other:
 * Wait turns a callback API into a return value; SignIn must come before any list call; Room looks
 * a code up in the unfiltered list; OpenRoom downloads and opens it with the camera and pointer
 * aimed at the floor. The state under test lives in singletons, AppConfig and RoomSceneInfo, which
 * the tests read back after each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.sytelor;
using UnityEngine;
using Xunit;
using ZXing;

/// <summary>
/// The data and services under the scene, pave and panorama views: scene lists, downloads and versions,
/// opened rooms and houses, paving and undo, gap and light, areas, panorama slots.
/// </summary>
public class SceneServiceTests : AppTest
{
    /// <summary>
    /// Makes the call on the engine's main thread and waits for its callback.
    /// </summary>
    static T Wait<T>(Action<Action<T>> call)
    {
        Engine.Frame();
        // The callback may fire in a later frame, so its value is held in locals while Until polls
        // done. If the callback never fires, value stays default and Until decides how the test
        // ends.
        bool done = false;
        T value = default(T);
        call(v =>
        {
            value = v;
            done = true;
        });
        Until(() => done);
        return value;
    }

    static void SignIn(string account = "demo")
    {
        // The callback's Key is the success flag and is asserted true, so any test that calls this
        // stops at once if login is refused. The trial test passes "trial" instead of the default
        // "demo".
        Assert.True(Wait<KeyValuePair<bool, TokenResponseModel>>(cb => ModelManager.OnLogin(account, "123456", false, cb)).Key);
    }

    static List<RoomSceneItemModel> Rooms(CacheType cache = CacheType.All, int spaceId = 0, int styleId = 0, SortType sort = SortType.Newest, string search = null)
    {
        // The filters are passed in the service's own argument order, and the search is always by
        // scene name. A null result means the call failed, as SceneLists_FailWithoutASession
        // shows.
        return Wait<List<RoomSceneItemModel>>(cb => ModelManager.GetRoomScenes(cb, spaceId, styleId, cache, sort, search, SceneSearchType.SceneName));
    }

    static RoomSceneItemModel Room(string code)
    {
        // Searches the all-cache, newest-first list with no space, style or name filter, and
        // yields null when no room has the code.
        return Rooms().Find(r => r.code == code);
    }

    /// <summary>
    /// Downloads and opens a room, seen by the main camera from eye height, looking down at 45 degrees.
    /// </summary>
    static RoomSceneItemModel OpenRoom(string code)
    {
        SignIn();
        RoomSceneItemModel room = Room(code);
        // The download callback must report 1, meaning complete, before Open is tried. Opening an
        // undownloaded room yields null, as the opened-room test checks.
        Assert.Equal(1, Wait<float>(room.Download));
        Assert.NotNull(Wait<GameObject>(room.Open));
        // Eye height 1.4 with a 45 degree downward pitch and the pointer at screen centre aims the
        // paving ray at the floor. The paving test turns the camera level to reach the front wall
        // instead.
        Camera.main.transform.position = new Vector3(0, 1.4f, 0);
        Camera.main.transform.rotation = Quaternion.Euler(45, 0, 0);
        Engine.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        return room;
    }

    static PavingAreaInfo Area(PavingAreaType type)
    {
        // Reads the current room's area list and returns the first area of that type, or null if
        // none matches.
        return RoomSceneInfo.Read().List.Find(a => a.Type == type);
    }

    [Theory]
    [InlineData(0, 0, SortType.Newest, null, "R005 R001 R002 R003 R004 R006")]
    [InlineData(0, 0, SortType.Popularity, "", "R005 R001 R002 R004 R003 R006")]
    [InlineData(0, 0, SortType.Area, null, "R005 R001 R002 R003 R006 R004")]
    [InlineData(1, 0, SortType.Newest, null, "R005 R001")]
    [InlineData(0, 2, SortType.Area, null, "R002 R004")]
    [InlineData(0, 0, SortType.Popularity, "客厅", "R005 R001")]
    [InlineData(2, 2, SortType.Newest, "客厅", "")]
    public void RoomScenes_AreFilteredBySpaceStyleAndName_AndSorted(int spaceId, int styleId, SortType sort, string search, string codes)
    {
        SignIn();
        // For example, space 1 leaves only R005 and R001 in newest order. Space 2 with style 2 and
        // the name search match nothing, and joining no codes gives "". An empty search string
        // matches every room, so Popularity lists all six, with R003 and R004 swapped relative to
        // Newest.
        Assert.Equal(codes, string.Join(" ", Rooms(CacheType.All, spaceId, styleId, sort, search).Select(r => r.code)));
    }

    [Fact]
    public void SceneLists_FailWithoutASession()
    {
        // No SignIn has run here, so both the room and the house list callbacks receive null
        // rather than an empty list.
        Assert.Null(Rooms());
        Assert.Null(Wait<List<HouseSceneItemModel>>(cb => ModelManager.GetHouseScenes(cb, 0, 0, CacheType.All, SortType.Newest, null, SceneSearchType.SceneName)));
    }

    [Fact]
    public void Download_StoresTheSceneAtItsVersion_AndANewerVersionIsAnUpdate()
    {
        SignIn();
        RoomSceneItemModel room = Room("R002");
        Assert.False(room.IsDownloaded());
        Assert.Equal(0, room.GetDownloadProgress());

        float progress = -1;
        // Called without Wait so that IsDownloading can be checked while the download runs.
        // Progress starts at -1 so Until waits for the first callback.
        room.Download(p => progress = p);
        Assert.True(room.IsDownloading());
        Until(() => progress >= 0);
        Assert.Equal(1, progress);
        Assert.False(room.IsDownloading());
        Assert.True(room.IsDownloaded());
        Assert.False(room.HasUpdate());
        // Cached and NotCached split the six rooms: only R002 is stored, and the other five keep
        // newest order.
        Assert.Equal("R002", string.Join(" ", Rooms(CacheType.Cached).Select(r => r.code)));
        Assert.Equal("R005 R001 R003 R004 R006", string.Join(" ", Rooms(CacheType.NotCached).Select(r => r.code)));

        // After the server raises R002's version, a fresh lookup still finds the stored copy but
        // reports HasUpdate, and progress reads 0 until the newer version has been downloaded.
        Server.UpdateScene("R002");
        room = Room("R002");
        Assert.True(room.IsDownloaded());
        Assert.True(room.HasUpdate());
        Assert.Equal(0, room.GetDownloadProgress());
        Assert.Equal(1, Wait<float>(room.Download));
        Assert.False(room.HasUpdate());
    }

    [Fact]
    public void House_DownloadsPlanAndRooms_BuildsTheHotspotMap_AndOpensItsRooms()
    {
        SignIn();
        // Space 3 narrows the houses to exactly one, H002; Single throws if the list holds any
        // other count.
        HouseSceneItemModel house = Wait<List<HouseSceneItemModel>>(cb => ModelManager.GetHouseScenes(cb, 3, 0, CacheType.All, SortType.Newest, null, SceneSearchType.SceneName)).Single();
        Assert.Equal("H002", house.code);
        Transform parent = new GameObject("HotSpotParent").transform;
        Assert.False(Wait<bool>(house.IsDownloaded));
        // Before the house is downloaded, its hotspot map cannot open and the callback receives
        // null.
        Assert.Null(Wait<GameObject>(cb => house.OpenHotspotMap(parent, cb)));

        Assert.Equal(1, Wait<float>(house.Download));
        Assert.True(Wait<bool>(house.IsDownloaded));
        Assert.False(Wait<bool>(house.HasUpdate));
        // Downloading the house also downloads both of its rooms, R005 and R006.
        Assert.True(Room("R005").IsDownloaded());
        Assert.True(Room("R006").IsDownloaded());

        GameObject map = Wait<GameObject>(cb => house.OpenHotspotMap(parent, cb));
        Assert.Same(parent, map.transform.parent);
        Assert.Equal(1024, map.GetComponent<UITexture>().width);
        Transform spots = map.transform.GetChild(0);
        Assert.Equal(new[] { "R005", "R006" }, Enumerable.Range(0, spots.childCount).Select(i => spots.GetChild(i).GetComponent<HotSpotInfo>().RoomSceneCode));
        // The plan is 1024 pixels wide, and the expected local position of R006's spot is written
        // as (820 - 512, 384 - 620), which is (308, -236). The 512 is half that width.
        Assert.Equal(new Vector3(820 - 512, 384 - 620, 0), spots.GetChild(1).localPosition);

        Assert.NotNull(Wait<GameObject>(cb => house.OpenRoomScene("R006", cb)));
        Assert.Equal("R006", AppConfig.CurrentRoomSceneInstance.code);
        // Opening a room through the house raises the house's usage count, which is read through a
        // callback and polled until it reaches 31.
        int uses = 0;
        Until(() =>
        {
            house.UsageCount(n => uses = n);
            return uses == 31;
        });
        // CloseRoomScene clears CurrentRoomSceneInstance before any further frame runs, since the
        // assert follows at once.
        house.CloseRoomScene(delegate { });
        Assert.Null(AppConfig.CurrentRoomSceneInstance);

        Server.UpdateScene("H002");
        // Querying with Cached after the server update returns the stored H002, which now reports
        // HasUpdate.
        house = Wait<List<HouseSceneItemModel>>(cb => ModelManager.GetHouseScenes(cb, 3, 0, CacheType.Cached, SortType.Newest, null, SceneSearchType.SceneName)).Single();
        Assert.True(Wait<bool>(house.HasUpdate));
    }

    [Fact]
    public void OpenedRoom_HasAnObjectPerArea_CountsAUse_ShowsAndHidesAreas_AndCloses()
    {
        SignIn();
        RoomSceneItemModel room = Room("R001");
        Assert.Null(Wait<GameObject>(room.Open));
        Assert.Equal(1, Wait<float>(room.Download));

        GameObject obj = Wait<GameObject>(room.Open);
        // The opened object is parented under RoomRoot and also becomes RoomSceneMeshRoot and the
        // current instance. After the open, use_num reads "129" as a string.
        Assert.Same(AppConfig.RoomRoot, obj.transform.parent);
        Assert.Same(obj.transform, AppConfig.RoomSceneMeshRoot);
        Assert.Same(room, AppConfig.CurrentRoomSceneInstance);
        Assert.Equal("129", room.use_num);
        Assert.True(room.IsSupportVR());
        // R001 has four children, one per area, and every mesh renderer under it carries a
        // BoxCollider.
        Assert.Equal(4, obj.transform.childCount);
        Assert.All(obj.GetComponentsInChildren<MeshRenderer>(), r => Assert.NotNull(r.GetComponent<BoxCollider>()));
        List<KeyValuePair<string, PavingAreaType>> areas = Wait<List<KeyValuePair<string, PavingAreaType>>>(PavingAreaUtility.GetAreaList);
        // Areas are listed as floor, front wall, left wall, right wall, each name paired with its
        // type; the fourth maps to WallRight.
        Assert.Equal("地面 正面墙 左墙 右墙", string.Join(" ", areas.Select(a => a.Key)));
        Assert.Equal(PavingAreaType.WallRight, areas[3].Value);

        Assert.True(PavingAreaUtility.IsShow(PavingAreaType.WallLeft));
        // Hiding an area deactivates the child named after it, and Reset shows it again.
        PavingAreaUtility.Show(PavingAreaType.WallLeft, false);
        Assert.False(PavingAreaUtility.IsShow(PavingAreaType.WallLeft));
        Assert.False(obj.transform.Find("左墙").gameObject.activeSelf);
        room.Reset();
        Assert.True(PavingAreaUtility.IsShow(PavingAreaType.WallLeft));

        // The second Close checks that closing twice does not throw. The object is destroyed only
        // after the next frame, and Unity's overloaded == makes a destroyed object equal null.
        room.Close(delegate { });
        room.Close(delegate { });
        Engine.Frame();
        Assert.True(obj == null);
        Assert.Null(AppConfig.CurrentRoomSceneInstance);
        // With no room open, the area list is null and IsShow reports false.
        Assert.Null(Wait<List<KeyValuePair<string, PavingAreaType>>>(PavingAreaUtility.GetAreaList));
        Assert.False(PavingAreaUtility.IsShow(PavingAreaType.Floor));
    }

    [Fact]
    public void Paving_PutsTheLayoutAndChannelProductsOnTheAreaUnderThePointer_AsUndoSteps()
    {
        RoomSceneItemModel room = OpenRoom("R001");
        PavingManager paving = Singleton<PavingManager>.Instance;
        List<bool> undoable = new List<bool>();
        // Records each change of the undo state: true when an undo becomes possible, false when
        // none is left.
        Singleton<UndoCommandManager>.Instance.onUndoStateChanged += undoable.Add;
        GoodsCommonItemModel main = new GoodsCommonItemModel { goods_name = "主砖" }, corner = new GoodsCommonItemModel { goods_name = "角砖" };
        PavingTypeItemModel layout = new PavingTypeItemModel { name = "拼花铺" };
        PavingManager.PavingTypeItem = layout;
        // Main and Red hold the same product while Green holds the corner and Blue nothing. The
        // floor is expected to list [main, corner], with main only once; once Red and Green are
        // cleared, only main remains.
        PavingManager.ProductItem_Main = PavingManager.ProductItem_Red = main;
        PavingManager.ProductItem_Green = corner;
        PavingManager.ProductItem_Blue = null;

        // A release with no drag before it paves nothing.
        paving.OnReleaseTile();
        Assert.Null(Area(PavingAreaType.Floor).PavingType);

        paving.OnDragTile();
        paving.OnReleaseTile();
        Assert.Same(layout, Area(PavingAreaType.Floor).PavingType);
        Assert.Equal(new[] { main, corner }, Area(PavingAreaType.Floor).ProductList);

        // A level camera aims the centre ray at the front wall instead of the floor.
        Camera.main.transform.rotation = Quaternion.identity;
        PavingManager.ProductItem_Red = PavingManager.ProductItem_Green = null;
        paving.OnDragTile();
        paving.OnReleaseTile();
        Assert.Equal(new[] { main }, Area(PavingAreaType.WallFront).ProductList);
        // Two paving steps have produced a single true, because the state changes only when the
        // undo stack goes from empty to non-empty.
        Assert.Equal(new[] { true }, undoable);

        // Undo runs newest first: the wall, then the floor, whose product list is emptied too. The
        // last undo reports false.
        Singleton<UndoCommandManager>.Instance.Undo();
        Assert.Null(Area(PavingAreaType.WallFront).PavingType);
        Assert.Same(layout, Area(PavingAreaType.Floor).PavingType);
        Singleton<UndoCommandManager>.Instance.Undo();
        Assert.Null(Area(PavingAreaType.Floor).PavingType);
        Assert.Empty(Area(PavingAreaType.Floor).ProductList);
        Assert.Equal(new[] { true, false }, undoable);

        // With the front wall hidden, the release paves neither the front wall nor the left wall.
        PavingAreaUtility.Show(PavingAreaType.WallFront, false);
        paving.OnDragTile();
        paving.OnReleaseTile();
        Assert.Null(Area(PavingAreaType.WallFront).PavingType);
        Assert.Null(Area(PavingAreaType.WallLeft).PavingType);

        Camera.main.transform.rotation = Quaternion.Euler(45, 0, 0);
        paving.OnDragTile();
        paving.OnReleaseTile();
        // Reset clears the floor paving and the undo stack, which appends the final false after
        // the true from this paving.
        room.Reset();
        Assert.Null(Area(PavingAreaType.Floor).PavingType);
        Assert.Equal(new[] { true, false, true, false }, undoable);
    }

    [Fact]
    public void GapAndLight_AClickedAreaIsAdjustedWithTheGapTool_AndEachClosedAdjustmentIsOneUndoStep()
    {
        OpenRoom("R001");
        PavingManager paving = Singleton<PavingManager>.Instance;
        UndoCommandManager undo = Singleton<UndoCommandManager>.Instance;
        Renderer clicked = null;
        paving.onAreaSettingEvent += r => clicked = r;
        float light = ShaderUtility.GlobalLightIntensity;

        // A mouse-up over the floor raises onAreaSettingEvent only while IsEnableTileGap is true;
        // the extra frame lets the click be handled.
        Engine.MouseUp(0);
        Engine.Frame();
        Assert.Null(clicked);
        AppConfig.IsEnableTileGap = true;
        Engine.MouseUp(0);
        Engine.Frame();
        AppConfig.IsEnableTileGap = false;
        Assert.Same(Area(PavingAreaType.Floor).Renderer, clicked);
        // A newly clicked area starts at the default gap width.
        Assert.Equal(ShaderUtility.DefaultGapWidth, ShaderUtility.GetGapWidth(clicked));

        // This first OnAdjustEnded, with nothing changed, runs before the listener is attached.
        // The two later calls close one set of changes, which a single undo fully reverts.
        paving.OnAdjustEnded();
        bool undoable = false;
        undo.onUndoStateChanged += b => undoable = b;
        ShaderUtility.SetGapWidth(clicked, 0.6f);
        ShaderUtility.SetGapColor(clicked, new Color32(0xde, 0x22, 0x20, 0xff));
        // A gap colour set on a null renderer is part of the changes and must not throw.
        ShaderUtility.SetGapColor(null, Color.black);
        ShaderUtility.GlobalLightIntensity = 0.9f;
        paving.OnAdjustEnded();
        paving.OnAdjustEnded();
        Assert.True(undoable);

        // One undo restores the default width, a white gap colour and the earlier global light
        // intensity together, and leaves nothing to undo.
        undo.Undo();
        Assert.False(undoable);
        Assert.Equal(ShaderUtility.DefaultGapWidth, ShaderUtility.GetGapWidth(clicked));
        Assert.Equal(Color.white, ShaderUtility.GetGapColor(clicked));
        Assert.Equal(light, ShaderUtility.GlobalLightIntensity);
    }

    [Fact]
    public void Panoramas_NeedABoughtSlot_AndShareTheirAddress()
    {
        SignIn();
        Assert.False(Wait<bool>(ModelManager.IsAllowCreatePanorama));
        Texture2D preview = null;
        List<float> progress = new List<float>();
        // Without a slot, generation still captures a preview as wide as the screen and reports
        // progress 0, 0.5 and 1, but the final result is null.
        Assert.Null(Wait<PanoramaItemModel>(cb => ModelManager.OnGeneratePanorama("客厅", t => preview = t, progress.Add, cb)));
        Assert.Equal(Screen.width, preview.width);
        Assert.Equal(new[] { 0, 0.5f, 1 }, progress);

        // One bought slot allows one panorama; once it is used, creation is refused again.
        Server.GiveSlots("demo", 1);
        Assert.True(Wait<bool>(ModelManager.IsAllowCreatePanorama));
        PanoramaItemModel panorama = Wait<PanoramaItemModel>(cb => ModelManager.OnGeneratePanorama("客厅", t => { }, p => { }, cb));
        Assert.Equal("客厅", panorama.title);
        Assert.False(Wait<bool>(ModelManager.IsAllowCreatePanorama));

        Texture2D qr = Wait<Texture2D>(panorama.GetQRCode);
        // The red channel of each pixel serves as 8-bit grayscale for ZXing, which must decode the
        // panorama's url from it.
        byte[] gray = qr.GetPixels32().Select(c => c.r).ToArray();
        Assert.Equal(panorama.url, new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(gray, qr.width, qr.height, RGBLuminanceSource.BitmapFormat.Gray8)).Text);

        panorama.ShareToWeChat();
        panorama.ShareToQQ();
        // The device sharing log records each share as the platform name, a colon and the url.
        Assert.Equal(new[] { "WeChat:" + panorama.url, "QQ:" + panorama.url }, Device.Sharing.Shared.TakeLast(2));
        panorama.ShareToAlbum(qr);
        Assert.True(File.Exists(Device.Album.Saved.Last()));
        // Open reports 1 once the panorama image has loaded, and the image is as wide as the
        // screen.
        Assert.Equal(1, Wait<float>(panorama.Open));
        Assert.Equal(Screen.width, panorama.Image.width);
    }

    [Fact]
    public void TrialAccount_MayShareOnePanorama_OfTheOpenedRoom_AndOverwriteIt()
    {
        // OpenRoom signs in as demo and opens R005; only then does the session switch to trial.
        // The default title and the style id 3 are checked against that opened room.
        OpenRoom("R005");
        SignIn("trial");
        Assert.True(Wait<bool>(ModelManager.IsAllowCreatePanorama));
        string title = Wait<string>(ModelManager.GetDefaultPanoramaTitle);
        Assert.Equal("新中式客厅", title);
        PanoramaItemModel first = Wait<PanoramaItemModel>(cb => ModelManager.OnGeneratePanorama(title, t => { }, p => { }, cb));
        Assert.Equal(3, first.style_id);
        Assert.False(Wait<bool>(ModelManager.IsAllowCreatePanorama));

        // Although creation was just reported as disallowed, a second generation succeeds by
        // replacing the first: the account's list then holds a single entry with the second one's
        // id.
        PanoramaItemModel second = Wait<PanoramaItemModel>(cb => ModelManager.OnGeneratePanorama("再次", t => { }, p => { }, cb));
        List<PanoramaItemModel> mine = Wait<KeyValuePair<bool, PanoramaResponseModel>>(cb => ModelInfo.GetPanorama(cb, false)).Value.list;
        Assert.Equal(second.id, mine.Single().id);
        // A title made only of a space is refused with null.
        Assert.Null(Wait<PanoramaItemModel>(cb => ModelManager.OnGeneratePanorama(" ", t => { }, p => { }, cb)));
    }
}
