/*
 * Builds and registers the scene list, the floor plan view and the share view, filling in the
 * children and templates their scripts reach through serialized fields. The scene menu gets a
 * Slide child that holds the Cache and Sort button groups made by Group, plus the space and style
 * scroll panels. For three template fields, the child found under the field's name is detached and
 * the field is set to a prefab built here.
 */
using com.sytelor;
using UnityEngine;

/// <summary>
/// The scene list with its menu, a house's floor plan view and the share view.
/// </summary>
public static partial class Prefabs
{
    static void RegisterScenes()
    {
        GameObject view = View(ViewName.SceneView, typeof(SceneViewModel));
        SceneViewModel scenes = view.GetComponent<SceneViewModel>();
        InputLabels(view);
        foreach (string hidden in new[] { "_clearSearch", "_closeSceneMenu1", "_closeSceneMenu2", "_sceneMenu" })
            Engine.Field<GameObject>(scenes, hidden).SetActive(false);
        // The back-to-top button goes into a BackToTop holder that starts inactive, so the button
        // is hidden along with it.
        GameObject backToTop = Engine.AddChild(view, "BackToTop");
        Engine.Field<GameObject>(scenes, "_backToTopBtn").transform.parent = backToTop.transform;
        backToTop.SetActive(false);
        Engine.Field<GameObject>(scenes, "_SingleScene").AddComponent<UILabel>();
        Engine.Field<GameObject>(scenes, "_houseScene").AddComponent<UILabel>();

        // The menu slides in with its first child; each button group is its own parent.
        GameObject menu = Engine.AddChild(Engine.Field<GameObject>(scenes, "_sceneMenu"), "Slide", typeof(TweenPosition));
        // Cache group: _allDownload gets no _cacheType here, so it keeps the enum's default value.
        Group(scenes, menu, "Cache", "_allDownload", "_hadDownload", "_noDownload");
        Engine.SetField(Engine.Field<SceneType>(scenes, "_hadDownload"), "_cacheType", CacheType.Cached);
        Engine.SetField(Engine.Field<SceneType>(scenes, "_noDownload"), "_cacheType", CacheType.NotCached);
        // Sort group: _newest likewise keeps SortType's default value.
        Group(scenes, menu, "Sort", "_newest", "_popularity", "_areaSize");
        Engine.SetField(Engine.Field<SceneType>(scenes, "_popularity"), "_sortType", SortType.Popularity);
        Engine.SetField(Engine.Field<SceneType>(scenes, "_areaSize"), "_sortType", SortType.Area);
        // Each type panel gets a scroll view and moves under Slide so it slides with the menu; its
        // table goes under the panel so the table scrolls.
        foreach (string list in new[] { "Space", "Style" })
        {
            UIPanel panel = Engine.Field<UIPanel>(scenes, "_" + list + "Panel");
            panel.gameObject.AddComponent<UIScrollView>();
            panel.transform.parent = menu.transform;
            Engine.Field<UITable>(scenes, "_" + list + "TypeParent").transform.parent = panel.transform;
        }
        // The found _Prefab child is detached from the view, and the field is set to a template
        // built from the SceneType script instead.
        view.transform.Find("_Prefab").parent = null;
        Engine.SetField(scenes, "_Prefab", Engine.BuildPrefab(typeof(SceneType)).GetComponent<SceneType>());

        GameObject item = Engine.BuildPrefab(typeof(SceneImage));
        SceneImage image = item.GetComponent<SceneImage>();
        Engine.Field<UITexture>(image, "_mainImage").width = 400;
        GameObject state = Engine.Field<GameObject>(image, "_state");
        state.AddComponent<UISprite>();
        Engine.AddChild(state, "Text", typeof(UILabel));
        foreach (string hidden in new[] { "_downloading", "_updateTag", "_mDelete", "_border" })
            Engine.Field<GameObject>(image, hidden).SetActive(false);
        List(scenes, "_sceneMinImageList", Engine.Field<UIPanel>(scenes, "_SceneList_Panel").gameObject, item, 6, 3, new Vector2(420, 360));

        // The floor plan grows from the thumbnail on its panel, beside its waiting sign.
        GameObject hotSpot = View(ViewName.SceneHotSpotView, typeof(SceneHotSpotViewModel));
        SceneHotSpotViewModel plan = hotSpot.GetComponent<SceneHotSpotViewModel>();
        GameObject planPanel = Engine.AddChild(hotSpot, "SceneImagePanel");
        Engine.Field<UITexture>(plan, "_mainTexture").transform.parent = planPanel.transform;
        Engine.AddChild(planPanel, "Waiting").SetActive(false);
        Engine.SetField(plan, "_maxWidth", 1200);

        GameObject share = View(ViewName.ShareView, typeof(ShareViewModel));
        ShareViewModel model = share.GetComponent<ShareViewModel>();
        Engine.Field<Transform>(model, "_Scheme_Parent").gameObject.AddComponent<UITable>();
        share.transform.Find("_Scheme_Prefab").parent = null;
        // The scheme template is a plain object named Scheme with a texture, a label, an empty
        // ProductParent and a background sprite; the field stores its Transform.
        GameObject scheme = Engine.BuildPrefab("Scheme");
        Engine.AddChild(scheme, "PaveTex", typeof(UITexture));
        Engine.AddChild(scheme, "PaveName", typeof(UILabel));
        Engine.AddChild(scheme, "ProductParent");
        Engine.AddChild(scheme, "Background", typeof(UISprite));
        Engine.SetField(model, "_Scheme_Prefab", scheme.transform);
        share.transform.Find("_DetailedInfo_Prefab").parent = null;
        // Detail rows follow the same swap: the found child is detached, and a PaveProductInfo row
        // with its cut line hidden takes the field.
        GameObject row = Engine.BuildPrefab(typeof(PaveProductInfo));
        Engine.Field<GameObject>(row.GetComponent<PaveProductInfo>(), "_cutLine").SetActive(false);
        Engine.SetField(model, "_DetailedInfo_Prefab", row.transform);
        // NGUI sends clicks only to objects that have colliders, so the share button needs this
        // BoxCollider.
        Engine.Field<GameObject>(model, "_Share").AddComponent<BoxCollider>();
        // The capture runs from the top edge down to the centre, or to the bottom with the details.
        Engine.Field<Transform>(model, "_Top").localPosition = new Vector3(0, 540, 0);
        // With _Top at y = 540 and _Bottom at y = -900, the longer capture spans 1440 units,
        // against 540 for the short one.
        Engine.Field<Transform>(model, "_Bottom").localPosition = new Vector3(0, -900, 0);
        Engine.Field<GameObject>(model, "_ChildView").SetActive(false);
        Engine.Field<TweenPosition>(model, "_ShareWay").gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the owner's buttons under one new parent on menu, so that selecting one deselects the others.
    /// </summary>
    static void Group(Component owner, GameObject menu, string name, params string[] buttons)
    {
        // Every listed field, whatever its component type, is moved under a new child of menu
        // called name; SceneType.OnSelectType walks its parent's children, so each such child is
        // one selection set.
        GameObject group = Engine.AddChild(menu, name);
        foreach (string button in buttons)
            Engine.Field<Component>(owner, button).transform.parent = group.transform;
    }
}
