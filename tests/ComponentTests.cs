/*
 * Tests individual UI components in isolation: each one is built from its script with
 * Engine.BuildPrefab, optionally adjusted, instantiated, and then driven with clicks, frames and
 * timed runs. The tests cover list toggles, the picture zoom, grouped selection buttons, slide
 * tweens, type filters, the search box and placing hotspots. Several components share selection
 * state across instances, so each test makes two or three of them and checks that selecting one
 * resets the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The small components, each built from its script the way the prefab builder makes them.
/// </summary>
public class ComponentTests : AppTest
{
    /// <summary>
    /// The optional shape callback edits the built prefab before instantiation, for example to add
    /// tweens, set serialized arrays or deactivate a child.
    /// </summary>
    static T Make<T>(Func<GameObject, GameObject> shape = null) where T : Component
    {
        GameObject prefab = Engine.BuildPrefab(typeof(T));
        if (shape != null)
            prefab = shape(prefab);
        return GameObject.Instantiate(prefab).GetComponent<T>();
    }

    [Fact]
    public void TypeBtnControl_ToggleFlipsArrowAndSizesTheList()
    {
        TypeBtnControl control = Make<TypeBtnControl>(p =>
        {
            // The list tween opens from zero height, and a grid child gives the list a 40-unit
            // cell height for SetBgHeight to size against.
            TweenScale tween = p.transform.Find("_tweenSize").GetComponent<TweenScale>();
            tween.from = new Vector3(1, 0, 1);
            Engine.AddChild(p.transform.Find("_listHeight").gameObject, "Grid", typeof(UIGrid)).GetComponent<UIGrid>().cellHeight = 40;
            return p;
        });
        Transform arrow = Field<Transform>(control, "_arrow");
        Transform list = Field<TweenScale>(control, "_tweenSize").transform;

        // Opening scales the list to full height and turns the arrow to point down; a second click
        // reverses both.
        Engine.Click(control.gameObject);
        Engine.Run(1.2f);
        Assert.Equal(1, list.localScale.y, 3);
        Assert.Equal(-1, arrow.up.y, 3);

        Engine.Click(control.gameObject);
        Engine.Run(1.2f);
        Assert.Equal(0, list.localScale.y, 3);
        Assert.Equal(1, arrow.up.y, 3);

        // Seven items give a background height of 143, and zero items collapse it to 0.
        control.SetBgHeight(7);
        Assert.Equal(143, Field<UISprite>(control, "_listHeight").height);
        control.SetBgHeight(0);
        Assert.Equal(0, Field<UISprite>(control, "_listHeight").height);
    }

    [Fact]
    public void CompanyPictureZoom_SpreadsToTheCentreAndShrinksBack()
    {
        GameObject panel = new GameObject("Panel");
        panel.transform.position = new Vector3(100, 50, 0);
        GameObject prefab = Engine.BuildPrefab(typeof(CompanyPictureZoom));
        prefab.AddComponent<TweenPosition>();
        prefab.AddComponent<TweenScale>();
        prefab.AddComponent<TweenAlpha>();
        CompanyPictureZoom zoom = GameObject.Instantiate(prefab, panel.transform).GetComponent<CompanyPictureZoom>();
        // The panel sits at world (100, 50), and the zoom is parented to it so that its positions
        // are local to the panel.
        Engine.SetField(zoom, "_parent", panel.transform);

        UITexture thumb = new GameObject("Thumb", typeof(UITexture)).GetComponent<UITexture>();
        thumb.mainTexture = new Texture2D(1024, 768);
        thumb.width = 256;
        thumb.height = 192;
        thumb.transform.position = new Vector3(300, 200, 0);
        Engine.Frame();

        // The 256-wide thumbnail of a 1024-wide texture spreads to scale 1024 / 256 = 4 at the
        // panel's centre.
        zoom.Spread(thumb, 0, 0);
        Engine.Run(1.2f);
        Assert.Equal(new Vector3(4, 4, 1), zoom.transform.localScale);
        Assert.Equal(Vector3.zero, zoom.transform.localPosition);

        zoom.Shrink(thumb);
        Engine.Frame();
        // One frame after Shrink the scale is still above 3, so the return is animated rather than
        // instant. It ends at scale 1 over the thumbnail, whose local position is (300, 200) −
        // (100, 50) = (200, 150).
        Assert.True(zoom.transform.localScale.x > 3);
        Engine.Run(1.2f);
        Assert.Equal(Vector3.one, zoom.transform.localScale);
        Assert.Equal(new Vector3(200, 150, 0), zoom.transform.localPosition);
        Assert.Equal(256, Field<UITexture>(zoom, "_UITex").width);
    }

    [Fact]
    public void MyButtonPlus_OneSelectedButton_WithItsColoursAndActions()
    {
        Color32 plain = new Color32(1, 1, 1, 255), chosen = new Color32(9, 9, 9, 255);
        // Each button gets one sprite and one label, with distinct default and selected colours,
        // so the colour checks can tell the two states apart.
        Func<GameObject, GameObject> colours = p =>
        {
            MyButtonPlus b = p.GetComponent<MyButtonPlus>();
            Engine.SetArray(b, "_spriteGroup", 1);
            Engine.SetArray(b, "_textGroup", 1);
            foreach (string f in new[] { "_spriteDefaultColor", "_textDefaultColor" })
                Engine.SetField(b, f, new[] { plain });
            foreach (string f in new[] { "_spriteSelectColor", "_textSelectColor" })
                Engine.SetField(b, f, new[] { chosen });
            return p;
        };
        MyButtonPlus a = Make<MyButtonPlus>(colours), b = Make<MyButtonPlus>(colours);
        List<string> log = new List<string>();
        a._SelectAction = () => log.Add("select a");
        b._SelectAction = () => log.Add("select b");
        a._RestAction = () => log.Add("reset a");

        Engine.Click(a.gameObject);
        Assert.Equal((Color)chosen, Field<UISprite[]>(a, "_spriteGroup")[0].color);
        Engine.Click(b.gameObject);
        Assert.Equal((Color)plain, Field<UISprite[]>(a, "_spriteGroup")[0].color);
        Assert.Equal((Color)plain, Field<UILabel[]>(a, "_textGroup")[0].color);
        Assert.Equal((Color)chosen, Field<UILabel[]>(b, "_textGroup")[0].color);
        // Selecting b resets a first, so a's reset action runs between the two select actions and
        // a's sprite and label return to the default colour.
        Assert.Equal(new[] { "select a", "reset a", "select b" }, log);
    }

    [Fact]
    public void MyButton_OnOffIcon_SelectsOneAndIgnoresASecondClick()
    {
        MyButton_OnOffIcon a = Make<MyButton_OnOffIcon>(), b = Make<MyButton_OnOffIcon>(), c = Make<MyButton_OnOffIcon>();
        int selected = 0;
        b._SelectAction = () => selected++;

        Engine.Click(a.gameObject);
        Assert.True(Field<GameObject>(a, "_btnSelectIco").activeSelf);
        // Clicking the already selected button again does not rerun its select action, so the
        // count stays 1, and b becomes LastButton.
        Engine.Click(b.gameObject);
        Engine.Click(b.gameObject);
        Assert.Equal(1, selected);
        Assert.Same(b, MyButton_OnOffIcon.LastButton);
        Assert.False(Field<GameObject>(a, "_btnSelectIco").activeSelf);
        Assert.Equal(Color.white, Field<UILabel>(a, "_btnName").color);
        Assert.Equal((Color)Manager.SelectColor, Field<UILabel>(b, "_btnName").color);
        Assert.Equal(0.5f, Field<UILabel>(b, "_btnEnglishName").alpha);

        // Another button going away keeps the selection.
        GameObject.Destroy(c.gameObject);
        Engine.Frame();
        Assert.Same(b, MyButton_OnOffIcon.LastButton);
    }

    [Fact]
    public void SwitchTween_KeepsOneCentredItemPerGroup()
    {
        Func<GameObject, GameObject> positions = p =>
        {
            SwitchTween t = p.GetComponent<SwitchTween>();
            Engine.SetField(t, "_Tween", p.AddComponent<TweenPosition>());
            Engine.SetField(t, "_Startpos", new Vector3(-100, 0, 0));
            Engine.SetField(t, "_EndPos", new Vector3(100, 0, 0));
            return p;
        };
        SwitchTween a = Make<SwitchTween>(positions), b = Make<SwitchTween>(positions);
        Engine.Frame();

        // After a's tween it is centred; playing b's tween pushes a out to the right and
        // deactivates it, so only b is centred at the origin.
        a.PlayTween();
        Engine.Run(1.2f);
        Assert.Equal(TweenPosEnum.Center, a.TweenEnum);
        b.PlayTween();
        Engine.Run(1.2f);
        Assert.Equal(TweenPosEnum.Right, a.TweenEnum);
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal(TweenPosEnum.Center, b.TweenEnum);
        Assert.Equal(Vector3.zero, b.transform.localPosition);
    }

    [Fact]
    public void QDPaveType_ColoursOnlyTheSelectedType()
    {
        QDPaveType a = Make<QDPaveType>(), b = Make<QDPaveType>();
        // Selecting b returns a's label to the plain colour, which leaves only one type coloured.
        a.SetSelect();
        b.SetSelect();
        Assert.Equal((Color)Manager.Color51, Field<UILabel>(a, "_typeName").color);
        Assert.Equal((Color)Manager.SelectColor, Field<UILabel>(b, "_typeName").color);
    }

    [Fact]
    public void FullShotType_OneSelectionPerGroup_ReportsBothIds()
    {
        FullShotType space1 = Make<FullShotType>(), space2 = Make<FullShotType>(), style = Make<FullShotType>();
        // The two spaces share group 1 and the style is in group 2, so a selection in one group
        // does not clear the other.
        space1.InfoSet("Kitchen", "1", 1, FullShotBtnType.Space);
        space2.InfoSet("Bath", "2", 1, FullShotBtnType.Space);
        style.InfoSet("Modern", "7", 2, FullShotBtnType.Style);
        List<string> ids = new List<string>();
        FullShotType._clickDel = (spaceId, styleId) => ids.Add(spaceId + "/" + styleId);

        Engine.Click(space1.gameObject);
        Engine.Click(style.gameObject);
        Engine.Click(space2.gameObject);
        // Each click reports the current space and style ids. The first space click has no style
        // yet, so its style part is empty; the style stays selected when the space changes.
        Assert.Equal(new[] { "1/", "1/7", "2/7" }, ids);
        Assert.Equal(new Color32(145, 145, 145, 255), (Color32)Field<UILabel>(space1, "_name").color);
        Assert.Equal(new Color32(252, 157, 21, 255), (Color32)Field<UILabel>(style, "_name").color);
    }

    [Fact]
    public void SearchPanel_ReportsTheTextAndClears()
    {
        // The clear button starts hidden; typing shows it, and clearing empties the value, hides
        // the button and reports the empty text.
        SearchPanel_2 search = Make<SearchPanel_2>(p => { p.transform.Find("_clear").gameObject.SetActive(false); return p; });
        List<string> texts = new List<string>();
        search._searchDel = texts.Add;
        Engine.Frame();

        Engine.Type(Field<UIInput>(search, "_input"), "oak");
        Assert.True(Field<GameObject>(search, "_clear").activeSelf);
        Click(search, "_clear");
        Assert.Equal("", search._value);
        Assert.False(Field<GameObject>(search, "_clear").activeSelf);
        Assert.Equal(new[] { "oak", "" }, texts);
    }

    [Fact]
    public void HotspotManager_DropsAnAnchorAfterA_WithAFollowingLabel()
    {
        HotspotManager hotspots = HotspotManager.Instance;
        Engine.Frame();
        // Without the A key a mouse release places nothing.
        Engine.MouseUp(0);
        Engine.Frame();
        Assert.Equal(0, hotspots.transform.childCount);

        // With A held, releasing the mouse at the screen centre drops one anchor under the manager
        // and a label next to the UI camera. Clear removes both.
        Engine.KeyDown(KeyCode.A);
        Engine.MousePosition = new Vector3(960, 540, 0);
        Engine.Frame();
        Engine.MouseUp(0);
        Engine.Frame();
        Assert.Equal(1, hotspots.transform.childCount);
        Transform label = UICamera.currentCamera.transform.parent.Find("Hotspot(Clone)");
        Assert.Equal("Hotspot", label.GetComponent<UILabel>().text);
        Assert.True(label.gameObject.activeSelf);

        hotspots.Clear();
        Engine.Frame();
        Assert.Equal(0, hotspots.transform.childCount);
        Assert.Null(UICamera.currentCamera.transform.parent.Find("Hotspot(Clone)"));
    }
}
