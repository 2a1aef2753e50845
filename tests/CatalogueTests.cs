/*
 * Drives the logged-in catalogue through engine frames and simulated clicks, and checks what it
 * shows against the test server's products: the category levels, the recycling product grid,
 * search, favourites, sync, the product details with their photos and full-screen image, saving
 * and sharing, and the side menu. Private controls are reached by field name through Field and
 * Click, so renaming a field in a view model breaks these tests at run time, not at compile time.
 * Open logs in, waits for all products and thumbnails, and sets _catalogue, which List, Pick and
 * the catalogue clicks rely on. Loads are asynchronous, so most checks poll with Until.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.sytelor;
using UnityEngine;
using Xunit;

/// <summary>
/// The product catalogue, its menu and the product details, on the server stand-in's products.
/// </summary>
public class CatalogueTests : AppTest
{
    /// <summary>
    /// Set by Open, or directly by tests that log in themselves; List, Pick on catalogue lists and
    /// the catalogue's field clicks all read it, so it must be set first.
    /// </summary>
    ProductContainerViewModel _catalogue;

    WrapContent List(string field)
    {
        return Field<WrapContent>(_catalogue, field);
    }

    static string Name(Transform item)
    {
        ProductSeries series = item.GetComponent<ProductSeries>();
        return series != null ? series.Name.text : item.GetComponent<Product>().Name.text;
    }

    /// <summary>
    /// Only active tiles count. They are sorted by descending y, so the top row comes first, then
    /// by x from left to right. ItemList order is not screen order, because recycled tiles keep
    /// their slot in ItemList but move to new rows.
    /// </summary>
    static string[] Names(WrapContent list)
    {
        return list.ItemList.Where(t => t.gameObject.activeSelf)
            .OrderBy(t => -t.localPosition.y).ThenBy(t => t.localPosition.x).Select(Name).ToArray();
    }

    /// <summary>
    /// First throws when no active tile has the name, so a missing item fails the test at this
    /// call.
    /// </summary>
    static void Pick(WrapContent list, string name)
    {
        Engine.Click(list.ItemList.First(t => t.gameObject.activeSelf && Name(t) == name).gameObject);
    }

    /// <summary>
    /// Logs in and waits until the top categories are listed and the grid shows all products.
    /// </summary>
    void Open(string account = "demo")
    {
        Login(account);
        // One frame runs after the login finishes before the catalogue's script is looked up under
        // the UI root.
        Engine.Frame();
        _catalogue = Shown<ProductContainerViewModel>();
        Until(() => Names(List("_FirstList")).Length == 4);
        // Right after the top categories appear, the grid has no products yet; the full product
        // list only arrives during the next few seconds.
        Assert.Empty(Names(List("_ProductList")));
        Engine.Run(5);
        // Twelve products must be in the catalogue's data, though the grid itself shows only nine
        // tiles at a time.
        Until(() => Field<List<GoodsCommonItemModel>>(_catalogue, "_productDataList").Count == 12);
        // Every tile shows its thumbnail.
        Until(() => List("_ProductList").ItemList.All(t => t.GetComponent<Product>().UITex.mainTexture != Manager.DefaultImage));
    }

    [Fact]
    public void Categories_LoadTheirProducts_AndSlideToTheirChildren_AndBack()
    {
        Open();
        WrapContent first = List("_FirstList"), second = List("_SecendList"), third = List("_ThirdList"), grid = List("_ProductList");
        Assert.Equal(new[] { "地砖系列", "墙砖系列", "特价专区", "新品推荐" }, Names(first));
        // Nine active tiles for twelve loaded products: the grid reuses these tiles while
        // scrolling instead of making one per product.
        Assert.Equal(9, Names(grid).Length);

        // Picking a top category replaces the grid with its four products, hides the first list
        // and shows the second with its children.
        Pick(first, "墙砖系列");
        Until(() => Names(grid).Length == 4 && !first.gameObject.activeSelf);
        Assert.Equal(new[] { "冰晶白", "冰晶白腰线", "素色灰", "山水背景墙" }, Names(grid));
        UITexture thumbnail = grid.ItemList[0].GetComponent<Product>().UITex;
        Until(() => thumbnail.mainTexture.width == 128);
        // The thumbnail first shows the default image, so the test waits for the 128-wide one
        // before checking the widget's 128 by 256 size.
        Assert.Equal((128, 256), (thumbnail.width, thumbnail.height));
        Assert.Equal(new[] { "厨卫墙砖", "背景墙" }, Names(second));
        // The label above the second list names the category that was picked to reach it.
        Assert.Equal("墙砖系列", Field<UILabel>(_catalogue, "_LastSeriesName").text);

        // Each deeper pick narrows the grid: three products for the second-level category, then
        // one for the third-level one.
        Pick(second, "厨卫墙砖");
        Until(() => Names(grid).Length == 3 && !second.gameObject.activeSelf);
        Assert.Equal(new[] { "亮光", "哑光" }, Names(third));
        Pick(third, "哑光");
        Until(() => Names(grid).Length == 1);
        Assert.Equal("哑光", Field<UILabel>(_catalogue, "_currentSeriesName").text);

        // Each click on _backLastSeries goes up one level: the third list is hidden and the second
        // shown, then the second hidden and the first shown.
        Click(_catalogue, "_backLastSeries");
        Until(() => !third.gameObject.activeSelf);
        Assert.True(second.gameObject.activeSelf);
        Click(_catalogue, "_backLastSeries");
        Until(() => !second.gameObject.activeSelf);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal("产品系列", Field<UILabel>(_catalogue, "_LastSeriesName").text);
        ProductSeries kitchen = second.ItemList[0].GetComponent<ProductSeries>();
        // After both steps back, the second-level item picked earlier has Manager.Color51 on its
        // name and Manager.Color201 on its arrow.
        Assert.Equal(((Color)Manager.Color51, (Color)Manager.Color201), (kitchen.Name.color, kitchen.Arrow.color));
    }

    [Fact]
    public void ACategoryPickedBeforeTheFullListLoads_KeepsItsProducts()
    {
        // Open is not used, so the category is picked before the full product list has loaded.
        Login();
        Engine.Frame();
        _catalogue = Shown<ProductContainerViewModel>();
        Until(() => Names(List("_FirstList")).Length == 4);
        Pick(List("_FirstList"), "特价专区");
        Until(() => Names(List("_ProductList")).Length == 1);
        // The full list arrives during these six seconds, and the grid must still show only the
        // picked category's product.
        Engine.Run(6);
        Assert.Equal(new[] { "仿古红" }, Names(List("_ProductList")));
    }

    [Fact]
    public void TheGrid_RecyclesItsTilesAsItScrolls()
    {
        Open();
        WrapContent grid = List("_ProductList");
        // The drag reads its movement from the shared current touch, so the delta is set before
        // Drag is called.
        UICamera.currentTouch.delta = new Vector2(0, 300);
        grid.ListScrollView.Drag();
        Assert.Equal(new[] { "柚木纹", "复古青石", "复古青石角砖", "冰晶白", "冰晶白腰线", "素色灰", "山水背景墙", "仿古红", "岩板" }, Names(grid));
        // The first row went out of view, so its tiles took the rows after the last: index 9 is tile 0.
        Assert.Equal("山水背景墙", Name(grid.ItemList[0]));
        Assert.Equal(-900, grid.ItemList[0].localPosition.y);

        // Scrolled back once index 9's thumbnail is on its way: it must not land on tile 0.
        Engine.Frame();
        // The real-time sleep gives tile 0's download of index 9's thumbnail time to start. The
        // engine clock does not move during it.
        System.Threading.Thread.Sleep(200);
        UICamera.currentTouch.delta = new Vector2(0, -300);
        grid.ListScrollView.Drag();
        UITexture thumbnail = grid.ItemList[0].GetComponent<Product>().UITex;
        Until(() => thumbnail.mainTexture != Manager.DefaultImage);
        // After scrolling back, tile 0 shows index 0 again, so its texture must be that product's
        // 256-wide thumbnail, not the one fetched for index 9.
        Assert.Equal(256, thumbnail.mainTexture.width);
    }

    [Fact]
    public void Search_AndFavourites_ListFromAllProducts_AndPickingACategoryClearsBoth()
    {
        Open();
        WrapContent grid = List("_ProductList");
        UIInput search = Field<UIInput>(_catalogue, "_search");
        UILabel favorite = Field<UILabel>(_catalogue, "_favorite");
        // The search runs over all products, not only the current category: two names match.
        Engine.Type(search, "冰晶");
        Until(() => Names(grid).Length == 2);
        Assert.Equal(new[] { "冰晶白", "冰晶白腰线" }, Names(grid));

        // Switching to favourites replaces the search results, empties the search box and gives
        // the favourites label Manager.SelectColor.
        Click(_catalogue, "_favorite");
        Until(() => Names(grid).Length == 2 && Names(grid)[1] == "冰晶白");
        Assert.Equal(new[] { "雅典白玉", "冰晶白" }, Names(grid));
        Assert.Equal("", search.value);
        Assert.Equal((Color)Manager.SelectColor, favorite.color);

        // Picking a category while search text is typed clears the text and sets the favourites
        // label back to Manager.MainColor.
        Engine.Type(search, "白");
        Pick(List("_FirstList"), "特价专区");
        Until(() => Names(grid).Length == 1);
        Assert.Equal("仿古红", Names(grid)[0]);
        Assert.Equal("", search.value);
        Assert.Equal((Color)Manager.MainColor, favorite.color);
    }

    [Fact]
    public void Favourites_OfAnAccountWithNone_ShowTheNoDataState()
    {
        Open("trial");
        Click(_catalogue, "_favorite");
        // This account has no favourites, so the grid is empty and its _noData child is shown.
        Until(() => Names(List("_ProductList")).Length == 0);
        Assert.True(List("_ProductList").transform.Find("_noData").gameObject.activeSelf);
    }

    [Fact]
    public void Sync_StoresTheServersNewCatalogue_AndReloadsTheGrid()
    {
        Open();
        WrapContent grid = List("_ProductList");
        // The server now has a new product, but the app has not synced. After 0.2 s the category's
        // grid must still hold only its one product.
        int added = Server.AddProduct("新品仿古", 3);
        Pick(List("_FirstList"), "特价专区");
        Until(() => Names(grid).Length == 1);
        Engine.Run(0.2f);
        Assert.Single(Names(grid));

        Click(_catalogue, "_sync");
        // The spinner is found before any frame has run; one frame later the overlay is shown and
        // the spinner has turned.
        Transform spinner = Field<GameObject>(_catalogue, "_syncFg").GetComponentInChildren<SyncGogo>().transform;
        Engine.Frame();
        Assert.True(Field<GameObject>(_catalogue, "_syncFg").activeSelf);
        Assert.NotEqual(Quaternion.identity, spinner.rotation);
        Until(() => Names(grid).Length == 2);
        Assert.Equal(new[] { "仿古红", "新品仿古" }, Names(grid));
        // Once the new product is listed, the overlay is hidden, the spinner's rotation is reset,
        // and Goods.json under the persistent data path holds the new product's id.
        Assert.False(Field<GameObject>(_catalogue, "_syncFg").activeSelf);
        Assert.Equal(Quaternion.identity, spinner.rotation);
        Assert.Contains("\"goods_commonid\":" + added, File.ReadAllText(Path.Combine(Application.persistentDataPath, "Goods.json")));
    }

    /// <summary>
    /// Searches the product, waits for its tile's thumbnail and opens its details.
    /// </summary>
    ProductDetailsViewModel Details(string product)
    {
        // Calls Open itself, so tests that use Details must not call Open again; this also sets
        // _catalogue.
        Open();
        Engine.Type(Field<UIInput>(_catalogue, "_search"), product);
        WrapContent grid = List("_ProductList");
        Until(() => Names(grid).FirstOrDefault() == product);
        Product tile = grid.ItemList[0].GetComponent<Product>();
        // The tile is clicked only after its thumbnail has replaced the default image.
        Until(() => tile.UITex.mainTexture != Manager.DefaultImage);
        Engine.Click(tile.gameObject);
        Engine.Frame();
        return Shown<ProductDetailsViewModel>();
    }

    static string Text(ProductDetailsViewModel details, string field)
    {
        return Field<UILabel>(details, field).text;
    }

    [Fact]
    public void Details_ShowTheProduct_ItsScenePhotos_AndItsFullScreenImage()
    {
        ProductDetailsViewModel details = Details("冰晶白");
        // Opening the details hides the catalogue. The five labels are compared in the order of
        // the field names on the next line.
        Assert.False(IsShown(ViewName.ProductContainerView));
        Assert.Equal(new[] { "冰晶白", "亮光", "300x600mm", "46.00", "墙面主砖" },
            new[] { "_productName", "_productSeries", "_productSize", "_productPrice", "_productUse" }.Select(f => Text(details, f)));
        UITexture image = Field<UITexture>(details, "_productImage");
        Until(() => image.mainTexture.width == 256);
        Assert.Equal((256, 512), (image.width, image.height));

        Transform photos = Field<Transform>(details, "_effectImageParent");
        // Only the first four of the five scene-photo slots are active for this product.
        Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => photos.GetChild(i).gameObject.activeSelf));
        Engine.Click(photos.GetChild(2).gameObject);
        Assert.True(Field<GameObject>(details, "_bigEffectImageParent").activeSelf);
        // Clicking photo 2 opens the large viewer, with its panel's clip offset at 2 × 1280 =
        // 2560, one 1280-wide page per photo.
        Assert.Equal(2 * 1280, Field<UIPanel>(details, "_bigEffectImagePanel").clipOffset.x);
        Engine.Click(Field<UITexture[]>(details, "_bigEffectImageList")[0].gameObject);
        Assert.False(Field<GameObject>(details, "_bigEffectImageParent").activeSelf);

        Click(details, "_productImage");
        FullScreenBigImageView full = Shown<FullScreenBigImageView>();
        UITexture big = Field<UITexture>(full, "_mainTexture");
        // The full-screen view first shows the same texture as the details, then swaps in the
        // 1024-high original when it arrives.
        Assert.Same(image.mainTexture, big.mainTexture);
        Until(() => big.mainTexture.height == 1024);
        Assert.Equal("高清大图加载完成", Field<UILabel>(full, "_prompt").text);
        Engine.Frame();
        Click(full, "_backGroup");
        Engine.Run(0.5f);
        Assert.False(IsShown(ViewName.FullScreenBigImageView));

        Click(details, "_mBack");
        Engine.Frame();
        Assert.True(IsShown(ViewName.ProductContainerView));
        // Going back from the details removes their view from the UI root, not just hides it.
        Assert.False(Exists(ViewName.ProductDetails));
    }

    [Fact]
    public void Details_HiddenBeforeTheImageArrives_StayBlank_AndShownAgain_WireEachPhotoOnce()
    {
        ProductDetailsViewModel details = Details("冰晶白");
        UITexture image = Field<UITexture>(details, "_productImage");
        Click(details, "_gotoPaveView");
        // Engine.Until with a one-second limit returns false here, because the image never
        // replaces the default while the details are hidden.
        Assert.False(Engine.Until(() => image.mainTexture != Manager.DefaultImage, 1));

        Click(Shown<SceneViewModel>(), "_backHome");
        Until(() => IsShown(ViewName.ProductContainerView));
        Engine.Click(List("_ProductList").ItemList[0].gameObject);
        // Coming back through the scene view and the grid reuses the same details script instead
        // of creating a new one.
        Assert.Same(details, Shown<ProductDetailsViewModel>());
        GameObject photo = Field<Transform>(details, "_effectImageParent").GetChild(0).gameObject;
        // Showing the details again must not add a second click handler to a photo: exactly one
        // delegate is attached.
        Assert.Single(UIEventListener.Get(photo).onClick.GetInvocationList());
    }

    [Fact]
    public void AnOriginal8PixelsWide_CountsAsFailed_AndTheShownImageStays()
    {
        ProductDetailsViewModel details = Details("岩板");
        UITexture image = Field<UITexture>(details, "_productImage");
        Until(() => image.mainTexture.width == 512);
        Click(details, "_productImage");
        FullScreenBigImageView full = Shown<FullScreenBigImageView>();
        UILabel prompt = Field<UILabel>(full, "_prompt");
        // The shown texture stays in place when the original is rejected, and only the prompt
        // changes.
        Until(() => prompt.text == "已经是最高清的图了！");
        Assert.Same(image.mainTexture, Field<UITexture>(full, "_mainTexture").mainTexture);
    }

    [Fact]
    public void Favourite_TheStarAddsAndRemoves_AndTheFavouritesListFollows()
    {
        ProductDetailsViewModel details = Details("卡拉拉白");
        UILabel star = Field<GameObject>(details, "_favorite").GetComponentInChildren<UILabel>();
        // The star's label is read only after the product's favourite state has loaded.
        Until(() => star.text == "收藏");
        Click(details, "_favorite");
        Until(() => star.text == "已收藏");
        Assert.Equal("Icon_FullStart", Field<GameObject>(details, "_favorite").GetComponent<UISprite>().spriteName);

        Click(details, "_mBack");
        // Going back keeps the catalogue script set by Details, so _catalogue still points at the
        // live catalogue.
        Click(_catalogue, "_favorite");
        WrapContent grid = List("_ProductList");
        // This account's favourites grow from two to three with the starred product, and fall back
        // to two when it is unstarred.
        Until(() => Names(grid).Length == 3);
        Assert.Contains("卡拉拉白", Names(grid));

        Pick(grid, "卡拉拉白");
        Engine.Frame();
        details = Shown<ProductDetailsViewModel>();
        star = Field<GameObject>(details, "_favorite").GetComponentInChildren<UILabel>();
        Until(() => star.text == "已收藏");
        Click(details, "_favorite");
        Until(() => star.text == "收藏");
        Click(details, "_mBack");
        Click(_catalogue, "_favorite");
        Until(() => Names(grid).Length == 2);
        Assert.DoesNotContain("卡拉拉白", Names(grid));
    }

    /// <summary>
    /// Clicks the button and then the confirm popup's button (_sure or _cancel).
    /// </summary>
    static void Confirm(ProductDetailsViewModel details, string button, string answer)
    {
        Click(details, button);
        // One frame lets the confirm box appear under the UI root before its button is looked up.
        Engine.Frame();
        Click(Shown<MessageBox>(), answer);
    }

    [Fact]
    public void SaveAndShare_AskFirst_AndHandTheOriginalToTheDevice_AndShopOpensTheProductsPage()
    {
        ProductDetailsViewModel details = Details("卡拉拉白");
        Confirm(details, "_saveToAlbum", "_cancel");
        Engine.Run(0.5f);
        // Cancelling writes no PNG anywhere under the persistent data path.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.png", SearchOption.AllDirectories));

        Confirm(details, "_saveToAlbum", "_sure");
        string saved = Path.Combine(Application.persistentDataPath, "Album", "卡拉拉白.png");
        Until(() => Device.Album.Saved.Contains(saved));
        Texture2D original = new Texture2D(2, 2);
        original.LoadImage(File.ReadAllBytes(saved));
        // The saved file is the 1024-wide original image, not the 256-wide image shown in the
        // details.
        Assert.Equal(1024, original.width);

        string url = Server.Url + "img/goods2_o_1024x1024.png";
        Confirm(details, "_shareToWeChat", "_sure");
        Confirm(details, "_shareToQQ", "_sure");
        Until(() => Device.Sharing.Shared.Contains("QQ:" + url));
        // Each share is recorded as the platform name, a colon and the original image's URL on the
        // server.
        Assert.Contains("WeChat:" + url, Device.Sharing.Shared);

        Click(details, "_intoShop");
        // Application.OpenURL only records the URL, so the last recorded one is the shop page of
        // this product.
        Assert.Equal("https://shop.example.com/goods/2", Engine.OpenedUrls.Last());
    }

    [Fact]
    public void OnTheWindowsPlayer_TheShareButtonsAreHidden()
    {
        // The platform is set before Details builds the view, so the view reads it when it is
        // shown.
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        ProductDetailsViewModel details = Details("卡拉拉白");
        Assert.False(Field<GameObject>(details, "_shareToWeChat").activeSelf);
        Assert.False(Field<GameObject>(details, "_shareToQQ").activeSelf);
        Assert.True(Field<GameObject>(details, "_saveToAlbum").activeSelf);
    }

    [Fact]
    public void Menu_OpensAndClosesWithItsTweens()
    {
        Open();
        ProductContainerView_Menu menu = Field<ProductContainerView_Menu>(_catalogue, "_menu");
        GameObject group = Field<GameObject>(menu, "_openMenu");
        Click(_catalogue, "_openMeun");
        Assert.True(group.activeSelf);
        // Each check comes 1.1 s after its click, giving the menu's tweens time to finish.
        Engine.Run(1.1f);
        Assert.True(group.activeSelf);
        Click(menu, "_back");
        Engine.Run(1.1f);
        Assert.False(group.activeSelf);
    }

    [Theory]
    [InlineData("_intoSceneView", ViewName.SceneView)]
    [InlineData("_intoFullShot", ViewName.FullShotListView)]
    [InlineData("_intoGuestView", ViewName.CustomerView)]
    [InlineData("_intoMoreView", ViewName.MoreView)]
    public void MenuEntries_ShowTheirViews_AndHideTheCatalogue(string entry, ViewName view)
    {
        Open();
        ProductContainerView_Menu menu = Field<ProductContainerView_Menu>(_catalogue, "_menu");
        Click(_catalogue, "_openMeun");
        Click(menu, entry);
        Engine.Frame();
        // Each menu entry shows its own view and hides the catalogue.
        Assert.True(IsShown(view));
        Assert.False(IsShown(ViewName.ProductContainerView));
    }

    [Fact]
    public void PanoramaList_BackReturnsToTheCatalogue()
    {
        Open();
        Click(_catalogue, "_openMeun");
        Click(Field<ProductContainerView_Menu>(_catalogue, "_menu"), "_intoFullShot");
        Engine.Frame();
        Click(Shown<FullShotListViewModel>(), "_back");
        Engine.Frame();
        Assert.True(IsShown(ViewName.ProductContainerView));
        // Going back from the panorama list shows the catalogue again and removes the list's view.
        Assert.False(Exists(ViewName.FullShotListView));
    }

    [Fact]
    public void Menu_ForTheTrialAccount_HidesCustomersAndPanoramas_AndMovesTheOtherTwo()
    {
        Open("trial");
        ProductContainerView_Menu menu = Field<ProductContainerView_Menu>(_catalogue, "_menu");
        // The trial account's menu settles after login, so the test waits for the customer entry
        // to be hidden.
        Until(() => !Field<GameObject>(menu, "_intoGuestView").activeSelf);
        Assert.False(Field<GameObject>(menu, "_intoFullShot").activeSelf);
        Assert.Equal(249, Field<GameObject>(menu, "_intoSceneView").transform.localPosition.y);
        Assert.Equal(-256, Field<GameObject>(menu, "_intoMoreView").transform.localPosition.y);
    }
}
