using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The small components, each built from its script the way the prefab builder makes them.
/// </summary>
public class ComponentTests : AppTest
{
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
            TweenScale tween = p.transform.Find("_tweenSize").GetComponent<TweenScale>();
            tween.from = new Vector3(1, 0, 1);
            Engine.AddChild(p.transform.Find("_listHeight").gameObject, "Grid", typeof(UIGrid)).GetComponent<UIGrid>().cellHeight = 40;
            return p;
        });
        Transform arrow = Field<Transform>(control, "_arrow");
        Transform list = Field<TweenScale>(control, "_tweenSize").transform;

        Engine.Click(control.gameObject);
        Engine.Run(1.2f);
        Assert.Equal(1, list.localScale.y, 3);
        Assert.Equal(-1, arrow.up.y, 3);

        Engine.Click(control.gameObject);
        Engine.Run(1.2f);
        Assert.Equal(0, list.localScale.y, 3);
        Assert.Equal(1, arrow.up.y, 3);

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
        Engine.SetField(zoom, "_parent", panel.transform);

        UITexture thumb = new GameObject("Thumb", typeof(UITexture)).GetComponent<UITexture>();
        thumb.mainTexture = new Texture2D(1024, 768);
        thumb.width = 256;
        thumb.height = 192;
        thumb.transform.position = new Vector3(300, 200, 0);
        Engine.Frame();

        zoom.Spread(thumb, 0, 0);
        Engine.Run(1.2f);
        Assert.Equal(new Vector3(4, 4, 1), zoom.transform.localScale);
        Assert.Equal(Vector3.zero, zoom.transform.localPosition);

        zoom.Shrink(thumb);
        Engine.Run(1.2f);
        Assert.Equal(Vector3.one, zoom.transform.localScale);
        Assert.Equal(new Vector3(200, 150, 0), zoom.transform.localPosition);
        Assert.Equal(256, Field<UITexture>(zoom, "_UITex").width);
    }
}
