/*
 * Builds the hidden object trees of five views: the catalogue, its slide-in menu, the product
 * details, the full-screen image and the panorama list. Each view's objects are fetched by field
 * name through Engine.Field, moved under the parents that show, move or clip them, and set to
 * their starting visibility. The List helper fits one WrapContent per list, and SeriesItem gives
 * each series template the level it lists.
 */
using UnityEngine;

/// <summary>
/// The catalogue, its menu, the product details, the full-screen image and the panorama list.
/// </summary>
public static partial class Prefabs
{
    static void RegisterCatalogue()
    {
        GameObject view = View(ViewName.ProductContainerView, typeof(ProductContainerViewModel));
        ProductContainerViewModel catalogue = view.GetComponent<ProductContainerViewModel>();
        // The second and third series panels go under the strip the series tween moves, so all
        // three series lists slide together.
        GameObject strip = Engine.Field<TweenPosition>(catalogue, "_SeriesTween").gameObject;
        UIPanel second = Engine.Field<UIPanel>(catalogue, "_SecendSeriesPanel"), third = Engine.Field<UIPanel>(catalogue, "_ThirdSeriesPanel");
        second.transform.parent = third.transform.parent = strip.transform;
        // Each series level gets 8 items in one column of 230 by 80; only the first level starts
        // visible.
        List(catalogue, "_FirstList", Engine.AddChild(strip, "FirstSeriesPanel"), SeriesItem(0), 8, 1, new Vector2(230, 80));
        List(catalogue, "_SecendList", second.gameObject, SeriesItem(1), 8, 1, new Vector2(230, 80)).SetActive(false);
        List(catalogue, "_ThirdList", third.gameObject, SeriesItem(2), 8, 1, new Vector2(230, 80)).SetActive(false);
        GameObject product = Engine.BuildPrefab(typeof(Product));
        // The border is hidden on the template, so every product clone starts unmarked.
        Engine.Field<UISprite>(product.GetComponent<Product>(), "_Border").gameObject.SetActive(false);
        // 9 product clones in 3 columns of 440 by 300 make three rows.
        List(catalogue, "_ProductList", Engine.AddChild(view, "ProductPanel"), product, 9, 3, new Vector2(440, 300));
        GameObject back = Engine.AddChild(view, "BackLastSeries");
        // The back button is wrapped in BackLastSeries, and hiding that wrapper hides the button.
        Engine.Field<GameObject>(catalogue, "_backLastSeries").transform.parent = back.transform;
        back.SetActive(false);
        GameObject syncFg = Engine.Field<GameObject>(catalogue, "_syncFg");
        // The sync spinner starts hidden along with its foreground.
        Engine.AddChild(syncFg, "Spinner", typeof(UISprite), typeof(SyncGogo));
        syncFg.SetActive(false);
        Engine.Field<GameObject>(catalogue, "_waiting").SetActive(false);
        InputLabels(view);

        // The menu: its buttons slide in with the group tween over the fading backdrop.
        ProductContainerView_Menu menu = Engine.Field<ProductContainerView_Menu>(catalogue, "_menu");
        GameObject open = Engine.Field<GameObject>(menu, "_openMenu");
        Transform group = Engine.Field<TweenPosition>(menu, "_openBtnGroupTween").transform;
        // The backdrop tween and the button group both go under the open object, so hiding it at
        // the end hides the whole menu.
        Engine.Field<TweenAlpha>(menu, "_openFgTween").transform.parent = group.parent = open.transform;
        // All six menu buttons ride on the group tween.
        foreach (string button in new[] { "_back", "_intoHomeView", "_intoSceneView", "_intoFullShot", "_intoGuestView", "_intoMoreView" })
            Engine.Field<GameObject>(menu, button).transform.parent = group;
        GameObject scenes = Engine.Field<GameObject>(menu, "_intoSceneView");
        Engine.AddChild(scenes, "Line");
        // Colliders are added so these two buttons take clicks.
        scenes.AddComponent<BoxCollider>();
        Engine.Field<GameObject>(menu, "_intoMoreView").AddComponent<BoxCollider>();
        open.SetActive(false);

        GameObject details = View(ViewName.ProductDetails, typeof(ProductDetailsViewModel));
        ProductDetailsViewModel model = details.GetComponent<ProductDetailsViewModel>();
        GameObject favorite = Engine.Field<GameObject>(model, "_favorite");
        favorite.AddComponent<UISprite>();
        Engine.AddChild(favorite, "Label", typeof(UILabel));
        Transform photos = Engine.Field<Transform>(model, "_effectImageParent");
        for (int i = 0; i < 5; i++)
            Engine.BuildPrefab(typeof(ProductEffectImage)).transform.parent = photos;
        GameObject bigPhotos = Engine.Field<GameObject>(model, "_bigEffectImageParent");
        UIPanel bigPanel = Engine.Field<UIPanel>(model, "_bigEffectImagePanel");
        // The big-image panel clips a 1280 by 720 area centred on its origin.
        bigPanel.baseClipRegion = new Vector4(0, 0, 1280, 720);
        bigPanel.transform.parent = bigPhotos.transform;
        // The array is sized to 5 first, so the loop below has five textures to move under the
        // clipping panel.
        Engine.SetArray(model, "_bigEffectImageList", 5);
        foreach (UITexture photo in Engine.Field<UITexture[]>(model, "_bigEffectImageList"))
            photo.transform.parent = bigPanel.transform;
        bigPhotos.SetActive(false);

        GameObject full = View(ViewName.FullScreenBigImageView, typeof(FullScreenBigImageView));
        FullScreenBigImageView image = full.GetComponent<FullScreenBigImageView>();
        GameObject backdrop = Engine.Field<GameObject>(image, "_backGroup");
        backdrop.AddComponent<UISprite>();
        backdrop.AddComponent<TweenAlpha>();
        Engine.Field<GameObject>(image, "_loading").SetActive(false);
        FullScreenBigImageZoom zoom = Engine.Field<FullScreenBigImageZoom>(image, "_bigImageZoom");
        // The zoom's own image is detached and its field pointed at the view's main texture, so a
        // pinch scales the texture the view shows.
        zoom.transform.Find("_image").parent = null;
        Engine.SetField(zoom, "_image", Engine.Field<UITexture>(image, "_mainTexture"));

        View(ViewName.FullShotListView, typeof(FullShotListViewModel));
    }

    static GameObject SeriesItem(int group)
    {
        // Builds a series item template whose _Group is the level, 0 to 2, of its list.
        GameObject item = Engine.BuildPrefab(typeof(ProductSeries));
        Engine.SetField(item.GetComponent<ProductSeries>(), "_Group", group);
        return item;
    }

    /// <summary>
    /// Puts the owner's list under a scroll view on panel, with count clones of item laid out in
    /// columns of cell; the empty state starts hidden. Answers the list's object.
    /// </summary>
    static GameObject List(Component owner, string field, GameObject panel, GameObject item, int count, int columns, Vector2 cell)
    {
        WrapContent list = Engine.Field<WrapContent>(owner, field);
        panel.AddComponent<UIScrollView>();
        // The second and third series panels already are UIPanels, so a second one is added only
        // when missing.
        if (panel.GetComponent<UIPanel>() == null)
            panel.AddComponent<UIPanel>();
        list.transform.parent = panel.transform;
        // The list's own item template is detached and replaced by item.
        list.transform.Find("_item").parent = null;
        Engine.SetField(list, "_item", item);
        Engine.SetField(list, "_itemCount", count);
        Engine.SetField(list, "_columns", columns);
        Engine.SetField(list, "_cellSize", cell);
        list.transform.Find("_noData").gameObject.SetActive(false);
        // Returning the list's object lets callers hide it, as the second and third series lists
        // are.
        return list.gameObject;
    }
}
