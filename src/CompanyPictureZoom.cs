/*
 * Animates a copy of a thumbnail between its place on screen and the centre of _parent. Spread
 * grows it to its texture's pixel size, and Shrink plays the same scale, position and alpha tweens
 * in reverse back to the thumbnail. The three tweens must sit on this object, where OnEnable looks
 * them up.
 */
using UnityEngine;

public class CompanyPictureZoom : MonoBehaviour
{
    [SerializeField] UITexture _UITex;
    [SerializeField] Transform _parent;

    Transform _trans;
    TweenPosition _tweenPos;
    TweenScale _tweenScale;
    TweenAlpha _tweenAlpha;

    bool _isStart = false;

    int _originalWidth = 100;
    int _originalHeight = 100;

    void OnEnable()
    {
        if (_isStart)
            return;

        _trans = transform;
        _tweenPos = _trans.GetComponent<TweenPosition>();
        _tweenScale = _trans.GetComponent<TweenScale>();
        _tweenAlpha = _trans.GetComponent<TweenAlpha>();
    }

    /// <summary>
    /// 展开大视图
    /// </summary>
    public void Spread(UITexture uiTex, float borderWidth, float borderHeight)
    {
        Texture tex = _SetMainTex2D(uiTex);
        // Scale is texture pixels over thumbnail size; e.g. a 1000 by 500 texture on a 200 by 100
        // thumbnail scales by 5 on both axes.
        float scaleX = tex.width / (float)_originalWidth;
        float scaleY = tex.height / (float)_originalHeight;

        Debug.Log(scaleX + "  --  " + scaleY);

        _PlayScale(scaleX, scaleY, true);

        // The start point is the thumbnail's position in _parent's local space, and the end is
        // _parent's origin.
        Vector3 tweenFrom = _parent.InverseTransformPoint(uiTex.transform.position);
        _trans.localPosition = tweenFrom;
        _PlayPos(tweenFrom, Vector3.zero, true);

        _PlayAlpha(true);
    }


    /// <summary>
    /// 缩小回原视图
    /// </summary>
    public void Shrink(UITexture uiTex)
    {
        Texture tex = uiTex.mainTexture;
        _UITex.mainTexture = tex;

        int wid = uiTex.width;
        int hei = uiTex.height;
        _UITex.width = wid;
        _UITex.height = hei;

        // Shrink starts from the texture's full size and scales uniformly by whichever side fits
        // the stored shape, so the texture's proportions are kept while returning.
        float originalRatio = _originalWidth / (float)_originalHeight;
        float zoom = 1;
        if (originalRatio > _UITex.aspectRatio)
        {
            zoom = tex.height / (float)hei;
        }
        else
        {
            zoom = tex.width / (float)wid;
        }

        // Passing false plays the tweens backwards: scale from zoom to 1, position from the
        // parent's origin to the thumbnail, alpha from 1 to 0.7.
        _PlayScale(zoom, zoom, false);

        Vector3 tweenTo = _parent.InverseTransformPoint(uiTex.transform.position);
        _PlayPos(tweenTo, Vector3.zero, false);

        _PlayAlpha(false);
    }

    Texture _SetMainTex2D(UITexture uiTex)
    {
        Texture tex = uiTex.mainTexture;
        _UITex.mainTexture = tex;

        // Spread must run before Shrink: these stored sizes are the base that Spread's scale
        // divides by and the shape that Shrink fits to.
        _originalWidth = uiTex.width;
        _originalHeight = uiTex.height;
        _UITex.width = _originalWidth;
        _UITex.height = _originalHeight;

        return tex;
    }

    void _PlayScale(float scaleX, float scaleY, bool play)
    {
        // Scale is reset to 1 before each run so a tween never starts from a leftover size.
        _trans.localScale = Vector3.one;
        _tweenScale.from = Vector3.one;
        _tweenScale.to = new Vector3(scaleX, scaleY, 1);
        _tweenScale.Play(play);
    }

    void _PlayPos(Vector3 tweenFrom, Vector3 tweenTo, bool play)
    {
        _tweenPos.from = tweenFrom;
        _tweenPos.to = tweenTo;
        _tweenPos.Play(play);
    }

    void _PlayAlpha(bool play)
    {
        _tweenAlpha.from = 0.7f;
        _tweenAlpha.to = 1f;
        _tweenAlpha.Play(play);
    }
}
