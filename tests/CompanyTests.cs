/*
 * Drives the app's company-content screens end to end through AppTest's helpers: logging in,
 * opening views through ViewManager, clicking private button fields by name and stepping frames or
 * seconds with Engine. The tests check the home menu's entry animation and navigation, the child
 * menu's tabs, the company profile, the picture and video resource lists, the big-image pager and
 * pinch zoom, the dealer regions and contact details. Asynchronous loading is awaited with Until
 * rather than a fixed number of frames, so each assertion follows the data actually arriving.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Touch;
using UnityEngine;
using Xunit;

/// <summary>
/// The home menu, the child menu and the company's content from the server stand-in.
/// </summary>
public class CompanyTests : AppTest
{
    /// <summary>
    /// Shows the view, then lets one frame pass so its instance exists before Shown looks it up.
    /// </summary>
    static T Open<T>(ViewName view) where T : Component
    {
        ViewManager.ShowView(view);
        Engine.Frame();
        return Shown<T>();
    }

    /// <summary>
    /// Logs in and opens the home menu from the catalogue's side menu.
    /// </summary>
    static HomeViewModel Home()
    {
        Login();
        // The field name is written exactly as the side-menu button's field is named, because
        // Click resolves it by reflection.
        Click(Shown<ProductContainerViewModel>(), "_openMeun");
        Click(Field<ProductContainerView_Menu>(Shown<ProductContainerViewModel>(), "_menu"), "_intoHomeView");
        Engine.Frame();
        Assert.False(IsShown(ViewName.ProductContainerView));
        return Shown<HomeViewModel>();
    }

    /// <summary>
    /// Reads the toast label under the UI root, giving null while no toast is on screen, so a
    /// caller can poll it until the expected text appears.
    /// </summary>
    static string Toast()
    {
        Transform toast = ViewManager.UIRoot.Find("Toast");
        return toast == null ? null : toast.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// A tile counts as selected when its border sprite carries the shared select colour.
    /// </summary>
    static bool Marked(PictureInfo tile)
    {
        return Field<UISprite>(tile, "_Border").color == Manager.SelectColor;
    }

    /// <summary>
    /// The tiles a list shows, in data order, once every one has its name.
    /// </summary>
    static List<PictureInfo> Tiles(Component view, string list, int count)
    {
        List<Transform> items = Field<WrapContent>(view, list).ItemList;
        Until(() => items.Count(t => t.gameObject.activeSelf && Field<UILabel>(t.GetComponent<PictureInfo>(), "_Name").text != "") == count);
        return items.Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<PictureInfo>()).OrderBy(p => p.Index).ToList();
    }

    [Fact]
    public void Home_ItsButtonsPlayInAfterOneSecond()
    {
        HomeViewModel home = Home();
        Transform more = Field<MyButton_OnOffIcon>(home, "_more").transform;
        // At 0.9 s the last button is still at its start offset of -1000, so the play-in has not
        // reached it; after 0.9 + 0.7 = 1.6 s every button has settled at the origin.
        Engine.Run(0.9f);
        Assert.Equal(-1000, more.localPosition.x);
        Engine.Run(0.7f);
        foreach (string button in new[] { "_intoCompanyContent", "_productCenter", "_interaction", "_more" })
            Assert.Equal(Vector3.zero, Field<MyButton_OnOffIcon>(home, button).transform.localPosition);
    }

    [Theory]
    [InlineData("_intoCompanyContent", ViewName.ChildMenuView, ViewName.CompanyProfileView)]
    [InlineData("_productCenter", ViewName.ProductContainerView, ViewName.None)]
    [InlineData("_interaction", ViewName.SceneView, ViewName.None)]
    [InlineData("_more", ViewName.MoreView, ViewName.None)]
    public void Home_EachButtonShowsItsViewAndHidesHome(string button, ViewName view, ViewName also)
    {
        Click(Home(), button);
        Assert.True(IsShown(view));
        // Only the company button opens a second view, the default child page; for the other
        // buttons the None value skips this check.
        Assert.True(also == ViewName.None || IsShown(also));
        Assert.False(IsShown(ViewName.HomeView));
    }

    [Fact]
    public void ChildMenu_TabsSwitchTheChildViews_AndBackReturnsHome()
    {
        Click(Home(), "_intoCompanyContent");
        Engine.Frame();
        ChildMenuViewModel menu = Shown<ChildMenuViewModel>();
        UILabel company = Field<UILabel>(menu, "_Company"), certificate = Field<UILabel>(menu, "_Certificate");
        // The default company tab is marked by white text and an active first child.
        Assert.Equal(Color.white, company.color);
        Assert.True(company.transform.GetChild(0).gameObject.activeSelf);

        Click(menu, "_Certificate");
        TweenAlpha fade = Field<TweenAlpha>(Shown<CertificateViewModel>().GetComponent<Control_ChildView>(), "_Tween");
        Assert.True(IsShown(ViewName.CertificateView));
        Assert.False(IsShown(ViewName.CompanyProfileView));
        // The certificate child begins fully transparent and fades in over the next 0.5 s; the
        // company tab falls back to the select colour and loses its marker.
        Assert.Equal(0, fade.value);
        Assert.Equal(Color.white, certificate.color);
        Assert.True(certificate.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal((Color)Manager.SelectColor, company.color);
        Assert.False(company.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(1, fade.value);

        // The selected tab again changes nothing: the fade does not start over.
        Click(menu, "_Certificate");
        Assert.Equal(1, fade.value);

        Click(menu, "_Back");
        Engine.Frame();
        // Back first shows the loading overlay and removes the profile at once, while the
        // certificate view stays until the 0.5 s transition ends; after that the child menu, the
        // certificate view and the overlay are all gone and home is shown.
        Assert.NotNull(ViewManager.UIRoot.Find("Loading"));
        Assert.False(Exists(ViewName.CompanyProfileView));
        Assert.True(Exists(ViewName.CertificateView));
        Engine.Run(0.5f);
        Assert.True(IsShown(ViewName.HomeView));
        Assert.False(Exists(ViewName.ChildMenuView));
        Assert.False(Exists(ViewName.CertificateView));
        Assert.Null(ViewManager.UIRoot.Find("Loading"));
    }

    [Fact]
    public void CompanyProfile_ShowsTheIntroAndPicture_AndTheHintUntilTheEnd()
    {
        Click(Home(), "_intoCompanyContent");
        Engine.Frame();
        CompanyProfileViewModel profile = Shown<CompanyProfileViewModel>();
        UILabel content = Field<UILabel>(profile, "_ProfileContent");
        UITexture picture = Field<UITexture>(profile, "_CompanyPicture");
        TweenAlpha hint = Field<TweenAlpha>(profile, "_MoreContent");
        // The picture loads asynchronously, so the timing below starts only once its texture has
        // arrived.
        Until(() => picture.mainTexture != null);
        // By then the hint has faded in and the panel's spring up has ended.
        Engine.Run(1.2f);
        Assert.Equal(1, hint.value);
        Assert.StartsWith("公司创立于二〇〇二年", content.text);
        Assert.Equal(800, picture.width);
        Assert.Equal(450, picture.height);

        // A 400-unit drag does not reach the end (scroll bar below 0.99), so the hint stays; a
        // further 600 units reaches the end and the hint fades out within 1.1 s.
        Engine.Drag(content.gameObject, new Vector2(0, 400));
        Assert.True(Field<UIScrollBar>(profile, "_ScrollBar").value < 0.99f);
        Engine.Run(1.1f);
        Assert.Equal(1, hint.value);
        Engine.Drag(content.gameObject, new Vector2(0, 600));
        Engine.Run(1.1f);
        Assert.Equal(0, hint.value);
    }

    /// <summary>
    /// One case per category view: the list field, how many tiles it holds, and the first tile's
    /// name.
    /// </summary>
    [Theory]
    [InlineData(ViewName.CertificateView, "_cateList", 4, "中国驰名商标")]
    [InlineData(ViewName.ProjectCasesView, "_projectCasesList", 4, "国际会展中心")]
    [InlineData(ViewName.QualificationsView, "_panoramicList", 3, "建筑装饰工程专业承包资质")]
    [InlineData(ViewName.VideoView, "_videoList", 2, "企业宣传片")]
    public void ResourceLists_ShowTheirCategorysPictures(ViewName view, string list, int tiles, string first)
    {
        Login();
        ViewManager.ShowView(view);
        Engine.Frame();
        // An instantiated view is named after its enum value plus "(Clone)", which is how its root
        // is found under the UI root.
        List<PictureInfo> shown = Tiles(ViewManager.UIRoot.Find(view + "(Clone)").GetComponent<MonoBehaviour>(), list, tiles);
        Assert.Equal(first, Field<UILabel>(shown[0], "_Name").text);
        // The thumbnail texture is 192 pixels high while the tile widget is 256 pixels high, so
        // the widget keeps its own size instead of taking the texture's.
        Assert.Equal(192, shown[0].UITex.mainTexture.height);
        Assert.Equal(256, shown[0].UITex.height);
    }

    [Theory]
    [InlineData(ViewName.CertificateView, "荣誉证书没有数据！")]
    [InlineData(ViewName.ProjectCasesView, "工程案例没有数据！")]
    [InlineData(ViewName.QualificationsView, "施工资质没有数据！")]
    [InlineData(ViewName.VideoView, "视频资源没有数据！")]
    [InlineData(ViewName.DealerView, "经销商网络数据为空！")]
    public void CompanyViews_WithoutData_ShowTheToast(ViewName view, string toast)
    {
        ViewManager.ShowView(view);
        Until(() => Toast() == toast);
    }

    /// <summary>
    /// Opens a resource view, clicks the tile at index in data order and waits for the zoom
    /// transition to hand over to the big-image view. It returns the singleton pager once it has
    /// spread out and loading has finished.
    /// </summary>
    BigImageList OpenBigImage(ViewName view, string list, int tiles, int index)
    {
        Login();
        ViewManager.ShowView(view);
        Engine.Frame();
        PictureInfo tile = Tiles(ViewManager.UIRoot.Find(view + "(Clone)").GetComponent<MonoBehaviour>(), list, tiles)[index];
        Engine.Click(tile.gameObject);
        Assert.True(Marked(tile));
        Assert.True(IsShown(ViewName.PictureZoomView));
        BigImageList big = BigImageList.Instance;
        Until(() => big.IsSpread && ViewManager.UIRoot.Find("Loading") == null);
        Assert.True(IsShown(ViewName.BigImageView));
        Assert.False(IsShown(ViewName.PictureZoomView));
        return big;
    }

    [Fact]
    public void BigImageList_PagesThroughTheCategory_AndClosesOntoTheShownPicturesItem()
    {
        // The pager starts at index 1. From there, two Previous clicks stop at index 0, since the
        // second one has nothing before it. Five Next clicks then go 0 to 4 and stay at the last
        // of the five pictures.
        BigImageList big = OpenBigImage(ViewName.ProjectCasesView, "_projectCasesList", 4, 1);
        UILabel name = Field<UILabel>(big, "_Name");
        Assert.Equal("滨海五星酒店", name.text);
        Click(big, "_Previous");
        Click(big, "_Previous");
        Assert.Equal("国际会展中心", name.text);
        for (int i = 0; i < 5; i++)
            Click(big, "_Next");
        Assert.Equal("市民图书馆", name.text);

        // Index 4 of five pictures in four recycled items: the list scrolls and item 0 shows it, marked.
        Click(big, "_Close");
        Assert.False(IsShown(ViewName.BigImageView));
        Assert.True(IsShown(ViewName.PictureZoomView));
        PictureInfo item = Field<WrapContent>(Shown<ProjectCasesViewModel>(), "_projectCasesList").ItemList[0].GetComponent<PictureInfo>();
        // Closing plays the zoom back, and the test waits for it to be removed and for the list to
        // rebind item 0 to index 4. Exactly one tile may be marked afterwards.
        Until(() => !Exists(ViewName.PictureZoomView) && item.Index == 4);
        Assert.True(Marked(item));
        Assert.Equal(1, Shown<ProjectCasesViewModel>().GetComponentsInChildren<PictureInfo>().Count(Marked));
    }

    [Fact]
    public void BigPicture_PinchZoomsBetweenFitAndFiveTimes_AndPansOnlyOverTheOverflow()
    {
        BigImageList big = OpenBigImage(ViewName.CertificateView, "_cateList", 4, 0);
        BigPictureView01 view = Field<BigPictureView01>(big, "_Picture");
        UITexture picture = Field<UITexture>(big, "_Texture");
        Transform panel = Field<UIScrollView>(view, "_ScrollView").transform;
        // The 1024-pixel texture fits to a 960 × 720 widget. Pinching by 2 every frame for a
        // second clamps at five times the fit, 4800 × 3600.
        Until(() => picture.mainTexture.width == 1024);
        Assert.Equal(960, picture.width);

        LeanTouch.PinchScale = 2;
        Engine.Run(1);
        Assert.Equal(4800, picture.width);
        Assert.Equal(3600, picture.height);

        LeanTouch.PinchScale = 1;
        // Panning is limited to half the overflow on each axis: (4800 − 960) / 2 = 1920 and (3600
        // − 720) / 2 = 1440, so the oversized 3000 drag stops at (1920, −1440).
        Engine.Drag(view.gameObject, new Vector2(3000, -3000));
        Engine.Frame();
        Assert.Equal(new Vector3(1920, -1440, 0), panel.localPosition);

        // Shrinking back to the fit size also recentres the panel, as there is no overflow left to
        // pan over.
        LeanTouch.PinchScale = 0.5f;
        Engine.Run(2);
        Assert.Equal(960, picture.width);
        Assert.Equal(Vector3.zero, panel.localPosition);
    }

    [Fact]
    public void Dealers_ListTheRegions_AndShowTheChosenRegionsDealers()
    {
        Login();
        DealerViewModel dealer = Open<DealerViewModel>(ViewName.DealerView);
        GameObject button = Field<GameObject>(dealer, "_currentAreaBtn");
        Transform regions = Field<Transform>(dealer, "_areaNameParent");
        Transform addresses = Field<Transform>(dealer, "_dealerAddressParent");
        Transform dropdown = Field<TweenScale>(dealer, "_areaNameTween").transform;
        // The regions load asynchronously; the first one is chosen by default and its three
        // dealers are listed.
        Until(() => regions.childCount == 4);
        Assert.Equal(new[] { "华南", "华东", "华北", "西南" }, regions.GetComponentsInChildren<UILabel>().Select(l => l.text));
        Assert.Equal("华南", button.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(3, addresses.childCount);
        Assert.Equal("佛山旗舰店\n佛山市禅城区季华五路12号\n0757-82001234", addresses.GetChild(0).GetComponent<UILabel>().text);
        Vector3 top = addresses.GetChild(0).localPosition;

        // The dropdown starts closed, each click on the region button toggles it over 0.3 s, and
        // choosing a region closes it again.
        Engine.Run(0.3f);
        Assert.Equal(0, dropdown.localScale.y);
        Engine.Click(button);
        Engine.Run(0.3f);
        Assert.Equal(1, dropdown.localScale.y);
        Engine.Click(button);
        Engine.Run(0.3f);
        Assert.Equal(0, dropdown.localScale.y);

        Engine.Click(button);
        Engine.Run(0.3f);
        Engine.Click(regions.GetChild(1).gameObject);
        Engine.Run(0.3f);
        Assert.Equal("华东", button.transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "上海徐汇店", "杭州西湖店" }, addresses.GetComponentsInChildren<UILabel>().Select(l => l.text.Split('\n')[0]));
        // The rebuilt list for the new region starts at the same position as the first list did.
        Assert.Equal(top, addresses.GetChild(0).localPosition);
        Assert.Equal(0, dropdown.localScale.y);
    }

    [Fact]
    public void Videos_ClickPlaysTheVideo()
    {
        Login();
        VideoViewModel video = Open<VideoViewModel>(ViewName.VideoView);
        // A tile plays its video before its thumbnail has come, too.
        List<Transform> items = Field<WrapContent>(video, "_videoList").ItemList;
        Until(() => items.Count > 1 && items[1].gameObject.activeSelf);
        Engine.Click(items[1].gameObject);
        PictureInfo second = Tiles(video, "_videoList", 2)[1];
        Engine.Click(second.gameObject);
        Assert.True(Marked(second));
        Assert.Equal(new[] { Server.Url + "video/res4_2.mp4", Server.Url + "video/res4_2.mp4" }, Engine.PlayedMovies);
    }

    [Fact]
    public void ResourceList_ARecycledTile_DropsTheThumbnailOfItsOldIndex()
    {
        Login();
        ProjectCasesViewModel cases = Open<ProjectCasesViewModel>(ViewName.ProjectCasesView);
        WrapContent list = Field<WrapContent>(cases, "_projectCasesList");
        Until(() => list.ItemList.Count > 0 && list.ItemList[0].gameObject.activeSelf);
        // The thumbnails are asked for; tile 0's comes back while the user scrolls it to index 4.
        Engine.Frame();
        System.Threading.Thread.Sleep(500);
        UICamera.currentTouch.delta = new Vector2(0, 300);
        list.ListScrollView.Drag();
        Engine.Frame();
        PictureInfo tile = list.ItemList[0].GetComponent<PictureInfo>();
        UILabel name = Field<UILabel>(tile, "_Name");
        // The reply for the old index must not be written onto the recycled tile; the tile then
        // shows index 4's name.
        Assert.NotEqual("国际会展中心", name.text);
        Until(() => name.text == "市民图书馆");
        Assert.Equal(4, tile.Index);
    }

    [Fact]
    public void ContactUs_ShowsAddressPhoneQrCodeAndLogo()
    {
        Login();
        ContactUsViewModel contact = Open<ContactUsViewModel>(ViewName.ContactUsView);
        UITexture logo = Field<UITexture>(contact, "_Logo"), qrCode = Field<UITexture>(contact, "_QrCode");
        // Both textures load asynchronously; the logo widget is sized to 900 × 225, while the QR
        // texture keeps its own 258-pixel width.
        Until(() => logo.mainTexture != null && qrCode.mainTexture != null);
        Assert.Equal("地址： 广东省佛山市禅城区陶瓷大道88号\n电话： 400-800-8888", Field<UILabel>(contact, "_Address").text);
        Assert.Equal("扫码关注官方公众号", Field<UILabel>(contact, "_QrCodeName").text);
        Assert.Equal(900, logo.width);
        Assert.Equal(225, logo.height);
        Assert.Equal(258, qrCode.mainTexture.width);
    }
}
