using UnityEngine;

/// <summary>
/// The pave view with its panels, VR, the panorama viewer, and the panorama list's menu and items.
/// </summary>
public static partial class Prefabs
{
    static void RegisterPave()
    {
        GameObject view = View(ViewName.PaveView, typeof(PaveViewModel));
        PaveViewModel pave = view.GetComponent<PaveViewModel>();
        view.AddComponent<UIPanel>();
        InputLabels(view);

        // The side panels start out of the screen: the room opens in full-screen preview.
        Slide(pave, "_seriesAndProductween", new Vector3(-1400, 0, 0), new Vector3(-760, 0, 0));
        Slide(pave, "_rightTween", new Vector3(1400, 0, 0), new Vector3(760, 0, 0));
        GameObject fullScreen = Engine.Field<GameObject>(pave, "_fullScreen");
        Engine.AddChild(Engine.AddChild(fullScreen, "Icon"), "Sprite", typeof(UISprite));
        Engine.AddChild(fullScreen, "Text", typeof(UILabel));
        Engine.Field<ProductModelData>(pave, "_dragProduct").gameObject.SetActive(false);
        GameObject favorites = Engine.Field<GameObject>(pave, "_favorites");
        Engine.AddChild(favorites, "Text", typeof(UILabel));
        Engine.AddChild(favorites, "Icon", typeof(UISprite));

        // Channels: four slots numbered 0 to 3.
        Engine.SetArray(pave, "_pavePassProduct", 4);
        PaveView_PavePassProduct[] passes = Engine.Field<PaveView_PavePassProduct[]>(pave, "_pavePassProduct");
        for (int i = 0; i < passes.Length; i++)
            Engine.SetField(passes[i], "_index", i);

        // The product list; each tile can be dragged onto the room.
        GameObject tile = Engine.BuildPrefab(typeof(Product));
        Engine.SetField(tile.AddComponent<DragProduct>(), "_product", tile.GetComponent<Product>());
        Engine.Field<UISprite>(tile.GetComponent<Product>(), "_Border").gameObject.SetActive(false);
        // Its own selection group, apart from the catalogue grid's tiles (group 0).
        Engine.SetField(tile.GetComponent<Product>(), "_Group", 1);
        List(pave, "_ProductList", Engine.AddChild(view, "ProductPanel"), tile, 6, 1, new Vector2(300, 260));

        foreach (string button in new[] { "_rotate", "_move", "_undo", "_openBrickGap", "_switchArea" })
            Engine.Field<MyButton>(pave, button).gameObject.AddComponent<BoxCollider>();
        Engine.SetField(Engine.Field<MyButton>(pave, "_undo"), "_allowClickAgain", true);

        // The area switch panel, hidden until opened; its close button sits inside it.
        PaveViewModel_AreaSwitch areas = Part<PaveViewModel_AreaSwitch>(view, "_AreaSwitch_Group");
        Engine.SetField(pave, "_AreaSwitch_Group", areas.gameObject);
        Engine.Field<GameObject>(pave, "_backFromSwitchArea").transform.SetParent(areas.transform, false);
        Engine.Field<AreaSwitch>(areas, "_prefab").gameObject.SetActive(false);
        areas.gameObject.SetActive(false);

        // Gap and light panel.
        GameObject adjust = Engine.Field<GameObject>(pave, "_adjustGroup");
        adjust.AddComponent<TweenAlpha>();
        adjust.AddComponent<TweenScale>().from = adjust.transform.localScale = Vector3.one * 0.8f;
        adjust.AddComponent<TweenPosition>();
        adjust.transform.SetParent(Engine.Field<GameObject>(pave, "_adjustRoot").transform, false);
        Engine.Field<GameObject>(pave, "_adjustRoot").SetActive(false);
        Engine.Field<UISprite>(pave, "_switchBtnIcon").gameObject.AddComponent<TweenPosition>();
        Engine.Field<GameObject>(pave, "_switchBtn").AddComponent<BoxCollider>();

        // The layout panel, the series panel and the layout list, reached through their statics.
        PaveView_Pave layouts = Part<PaveView_Pave>(view, "PaveView_Pave");
        Engine.Field<GameObject>(layouts, "_typeList").SetActive(false);
        PaveView_PaveAll all = Part<PaveView_PaveAll>(layouts.gameObject, "PaveView_PaveAll");
        Engine.Field<UIGrid>(all, "_grid").transform.SetParent(Engine.Field<GameObject>(layouts, "_typeList").transform, false);
        Engine.Field<QDPaveType>(all, "_prefab").gameObject.SetActive(false);
        PaveView_SeriesControl series = Part<PaveView_SeriesControl>(view, "PaveView_SeriesControl");
        Engine.SetField(series, "_tween", Engine.Field<TweenPosition>(pave, "_seriesAndProductween"));
        Engine.Field<GameObject>(series, "_seriesList").SetActive(false);
        Engine.Field<UILabel>(series, "_prefab").gameObject.SetActive(false);

        // Panorama share panel.
        FullShot fullShot = Engine.Field<FullShot>(pave, "_fullShot");
        Engine.Field<TweenAlpha>(fullShot, "_tweenAlpha").gameObject.AddComponent<UISprite>();
        foreach (string part in new[] { "_creat", "_progress", "_share" })
            Engine.Field<GameObject>(fullShot, part).SetActive(false);
        InputLabels(fullShot.gameObject);

        View(ViewName.VRView, typeof(VRViewModel));
        View(ViewName.FullShotView, typeof(FullShotViewModel));

        // The panorama list's menu and items.
        FullShotListViewModel panoramas = Resources.Load<GameObject>("View/16-9/FullShotListView").GetComponent<FullShotListViewModel>();
        Engine.Field<GameObject>(panoramas, "_item").SetActive(false);
        Engine.AddChild(Engine.Field<GameObject>(panoramas, "_item"), "Title", typeof(UILabel));
        Engine.AddChild(Engine.Field<GameObject>(panoramas, "_item"), "Thumbnail", typeof(UITexture));
        FullShotMenu menu = Engine.Field<FullShotMenu>(panoramas, "_menu");
        Engine.SetField(menu, "_prefab", Engine.BuildPrefab(typeof(FullShotType)).GetComponent<FullShotType>());
        Engine.Field<GameObject>(menu, "_close").SetActive(false);
        foreach (string list in new[] { "space", "style" })
        {
            // Each button list sits in its switch's background, whose first child is the grid.
            Transform grid = Engine.Field<Transform>(menu, "_" + list + "Parent");
            grid.gameObject.AddComponent<UIGrid>().maxPerLine = 3;
            grid.parent = Engine.Field<UISprite>(Engine.Field<TypeBtnControl>(menu, "_" + list + "Switch"), "_listHeight").transform;
        }
    }

    /// <summary>
    /// A tween between two positions, idle at from.
    /// </summary>
    static void Slide(Component owner, string field, Vector3 from, Vector3 to)
    {
        TweenPosition tween = Engine.Field<TweenPosition>(owner, field);
        tween.from = from;
        tween.to = to;
        tween.transform.localPosition = from;
    }

    /// <summary>
    /// A project component built as its own prefab and put under parent, in place of a child of that name.
    /// </summary>
    static T Part<T>(GameObject parent, string name) where T : Component
    {
        Transform old = parent.transform.Find(name);
        if (old != null)
            old.parent = null;
        GameObject part = Engine.BuildPrefab(typeof(T));
        part.name = name;
        part.transform.SetParent(parent.transform, false);
        return part.GetComponent<T>();
    }
}
