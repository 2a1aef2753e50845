/*
 * Builds and registers the company section's views, filling in the objects their scripts reach
 * through serialized fields: the home and child menus, the company child views, the picture zoom
 * and the big-image viewer. Child views go through ChildView, which gives each one a root panel
 * and a 0.3 s fade handed to Control_ChildView. Four of them hold a WrapContent that PictureList
 * puts inside a new clipped scroll view.
 */
using System;
using UnityEngine;

/// <summary>
/// The home menu, the child menu, the company's child views, the picture zoom and the big-image list.
/// </summary>
public static partial class Prefabs
{
    /// <summary>
    /// Called once from Register; View names each prefab after its ViewName and registers it under
    /// both resolution folders, so the edits below change the registered object.
    /// </summary>
    static void RegisterCompany()
    {
        GameObject home = View(ViewName.HomeView, typeof(HomeViewModel));
        foreach (MyButton_OnOffIcon button in home.GetComponentsInChildren<MyButton_OnOffIcon>(true))
        {
            // The buttons wait off screen until they play in; Home is shown again, so they stay clickable.
            Engine.SetField(button, "_allowClickAgain", true);
            // The chained assignment puts the button at x = -1000 and makes that the tween's from,
            // so playing the tween forward brings the button in from there.
            button.gameObject.AddComponent<TweenPosition>().from = button.transform.localPosition = new Vector3(-1000, 0, 0);
        }

        GameObject menu = View(ViewName.ChildMenuView, typeof(ChildMenuViewModel));
        // Every label, inactive ones included, gets a hidden Marker sprite child.
        foreach (UILabel tab in menu.GetComponentsInChildren<UILabel>(true))
            Engine.AddChild(tab.gameObject, "Marker", typeof(UISprite)).SetActive(false);

        CompanyProfileViewModel profile = ChildView(ViewName.CompanyProfileView, typeof(CompanyProfileViewModel)).GetComponent<CompanyProfileViewModel>();
        UIPanel panel = Engine.Field<UIPanel>(profile, "_Panel");
        // The clip is 600 tall and the text set below is 1500 tall, and 600 / 1500 = 0.4, the bar
        // size set below.
        panel.baseClipRegion = new Vector4(0, 0, 900, 600);
        panel.gameObject.AddComponent<SpringPanel>().enabled = false;
        UIScrollView scroll = panel.gameObject.AddComponent<UIScrollView>();
        scroll.verticalScrollBar = Engine.Field<UIScrollBar>(profile, "_ScrollBar");
        // The saved bar size of the long text in the panel.
        scroll.verticalScrollBar.barSize = 0.4f;
        UILabel content = Engine.Field<UILabel>(profile, "_ProfileContent");
        // Moving the text under the clipped panel and giving it a UIDragScrollView linked to
        // scroll lets a drag on the text scroll the panel.
        content.transform.parent = panel.transform;
        content.height = 1500;
        content.transform.localPosition = new Vector3(0, -450, 0);
        content.gameObject.AddComponent<UIDragScrollView>().scrollView = scroll;
        UITexture picture = Engine.Field<UITexture>(profile, "_CompanyPicture");
        picture.width = 800;
        picture.height = 600;
        Engine.Field<TweenAlpha>(profile, "_MoreContent").gameObject.AddComponent<UISprite>().alpha = 0;

        CertificateViewModel certificate = ChildView(ViewName.CertificateView, typeof(CertificateViewModel)).GetComponent<CertificateViewModel>();
        certificate.gameObject.AddComponent<Control_Cate>();
        // Each picture list gets 4 clones, two to a row, in 440 by 300 cells behind a 900 by 600
        // clip, so exactly two rows of two fit (2 × 440 = 880, 2 × 300 = 600).
        PictureList(Engine.Field<WrapContent>(certificate, "_cateList"));
        PictureList(Engine.Field<WrapContent>(ChildView(ViewName.ProjectCasesView, typeof(ProjectCasesViewModel)).GetComponent<ProjectCasesViewModel>(), "_projectCasesList"));
        PictureList(Engine.Field<WrapContent>(ChildView(ViewName.QualificationsView, typeof(QualificationsViewModel)).GetComponent<QualificationsViewModel>(), "_panoramicList"));
        PictureList(Engine.Field<WrapContent>(ChildView(ViewName.VideoView, typeof(VideoViewModel)).GetComponent<VideoViewModel>(), "_videoList"));
        ChildView(ViewName.ContactUsView, typeof(ContactUsViewModel));

        DealerViewModel dealer = ChildView(ViewName.DealerView, typeof(DealerViewModel)).GetComponent<DealerViewModel>();
        // The area button gets a Name label, and the area-name template carries an underline 40
        // below its text.
        Engine.AddChild(Engine.Field<GameObject>(dealer, "_currentAreaBtn"), "Name", typeof(UILabel));
        GameObject area = Engine.BuildPrefab("AreaName", typeof(UILabel));
        Engine.AddChild(area, "UnderLine", typeof(UISprite)).transform.localPosition = new Vector3(0, -40, 0);
        Engine.SetField(dealer, "_areaName", area.GetComponent<UILabel>());
        Engine.SetField(dealer, "_dealerAddressPrefab", Engine.BuildPrefab("Address", typeof(UILabel)).GetComponent<UILabel>());
        Engine.Field<Transform>(dealer, "_dealerAddressParent").gameObject.AddComponent<UITable>();
        Engine.Field<GameObject>(dealer, "_areaListBtnScrollBar").SetActive(false);
        // The region list: a table in a scroll view in the object the dropdown tween scales.
        TweenScale open = Engine.Field<TweenScale>(dealer, "_areaNameTween");
        // A from scale of (1, 0, 1) is flat on y, so when the tween plays forward the list opens
        // from zero height in 0.2 s.
        open.from = new Vector3(1, 0, 1);
        open.duration = 0.2f;
        UIScrollView areas = Engine.Field<UIScrollView>(dealer, "_areaNameScroll");
        areas.transform.parent = open.transform;
        areas.gameObject.AddComponent<UIPanel>().alpha = 0;
        UITable table = Engine.Field<UITable>(dealer, "_areaNameTabel");
        table.transform.parent = areas.transform;
        // Pointing _areaNameParent at the table keeps what is put there inside the scroll view
        // that the open tween scales.
        Engine.SetField(dealer, "_areaNameParent", table.transform);
        Engine.Field<TweenScale>(dealer, "_areaNameBgTween").from = new Vector3(1, 0, 1);

        PictureZoomView zoom = View(ViewName.PictureZoomView, typeof(PictureZoomView)).GetComponent<PictureZoomView>();
        Engine.Field<UIPanel>(zoom, "_panel").baseClipRegion = new Vector4(0, 0, 1920, 1080);
        GameObject zoomed = Engine.Field<UITexture>(zoom, "_zoomPicture").gameObject;
        Engine.SetField(zoom, "_tweenPos", zoomed.AddComponent<TweenPosition>());
        Engine.SetField(zoom, "_tweenScale", zoomed.AddComponent<TweenScale>());
        Engine.Field<TweenAlpha>(zoom, "_tweenAlpha_Bg").gameObject.AddComponent<UISprite>();
        // This loop runs after the tweens above are added, so they get 0.3 s too; the search
        // includes inactive children and zoom's own object.
        foreach (UITweener tween in zoom.GetComponentsInChildren<UITweener>(true))
            tween.duration = 0.3f;

        GameObject big = View(ViewName.BigImageView, typeof(BigImageList));
        big.AddComponent<UIPanel>();
        BigImageList list = big.GetComponent<BigImageList>();
        BigPictureView01 view = Engine.Field<BigPictureView01>(list, "_Picture");
        BigPicture bigPicture = Engine.Field<BigPicture>(view, "_Picture");
        UITexture texture = Engine.Field<UITexture>(bigPicture, "_Texture");
        // The list, the picture view and its centring all refer to the one texture inside
        // BigPicture.
        Engine.SetField(list, "_Texture", texture);
        Engine.SetField(view, "_CenterChild", texture.transform);
        Engine.SetField(view, "_PanelRegion", new Vector2(960, 720));
        UIScrollView pan = Engine.Field<UIScrollView>(view, "_ScrollView");
        pan.gameObject.AddComponent<SpringPanel>().enabled = false;
        bigPicture.transform.parent = pan.transform;
    }

    /// <summary>
    /// A company child view: its root panel fades in through Control_ChildView.
    /// </summary>
    static GameObject ChildView(ViewName name, Type script)
    {
        GameObject view = View(name, script);
        view.AddComponent<UIPanel>();
        TweenAlpha tween = view.AddComponent<TweenAlpha>();
        tween.duration = 0.3f;
        Engine.SetField(view.AddComponent<Control_ChildView>(), "_Tween", tween);
        return view;
    }

    /// <summary>
    /// Puts a list in a scroll view: four picture tiles, two to a row.
    /// </summary>
    static void PictureList(WrapContent list)
    {
        // WrapContent reads its scroll view and panel from its parent, so the new Scroll child,
        // which has both components, must become the list's parent; Scroll takes the list's place
        // under the old parent.
        GameObject scroll = Engine.AddChild(list.transform.parent.gameObject, "Scroll", typeof(UIPanel), typeof(UIScrollView));
        scroll.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 900, 600);
        list.transform.parent = scroll.transform;
        // The template is a PictureInfo prefab; WrapContent clones it _itemCount times on its
        // first SetItemInfo.
        Engine.SetField(list, "_item", Engine.BuildPrefab(typeof(PictureInfo)));
        Engine.SetField(list, "_itemCount", 4);
        Engine.SetField(list, "_columns", 2);
        Engine.SetField(list, "_cellSize", new Vector2(440, 300));
        Engine.Field<GameObject>(list, "_noData").SetActive(false);
    }
}
