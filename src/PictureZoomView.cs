/*
 * Animates an enlarged copy of a picture between a spot in a list and the centre of a clipped
 * panel, using NGUI tweens for position, scale and background alpha. OnImageZoom plays them
 * forward from the tapped widget. ReduceImage plays them in reverse from a start transform to an
 * end transform. Both directions end in _TweenFinishEvent, which Start hooks to the position
 * tween. That handler runs a stored zoom callback after a short delay, or else runs the list
 * callback and deletes the view.
 */
using UnityEngine;
using System;

public class PictureZoomView : MonoBehaviour
{
    [SerializeField]
    private UITexture _zoomPicture;

    [SerializeField]
    private UIPanel _panel;

    [SerializeField]
    private TweenScale _tweenScale;

    [SerializeField]
    private TweenPosition _tweenPos;

    [SerializeField]
    private TweenAlpha _tweenAlpha_Bg;

    private int _pictureWidth;
    private int _pictureHeight;

    private float _panelWidth;
    private float _panelHeight;
    private float _panelRatio;

    private int _maxWidth = 100;

    private Transform _zoomPicTrans;

    private Action _TweenFinishAction;
    private Action _openMinImageList;

    /// <summary>
    /// The panel size is read lazily from the clip region's width (z) and height (w) and cached
    /// once it is non-zero.
    /// </summary>
    private float _PanelWidth
    {
        get
        {
            if (_panelWidth == 0.0f)
            {
                _panelWidth = _panel.baseClipRegion.z;
            }
            return _panelWidth;
        }
    }
    private float _PanelHeight
    {
        get
        {
            if (_panelHeight == 0.0f)
            {
                _panelHeight = _panel.baseClipRegion.w;
            }
            return _panelHeight;
        }
    }
    private float _PanelRatio
    {
        get
        {
            if (_panelRatio == 0.0f)
            {
                _panelRatio = _PanelWidth / _PanelHeight;
            }
            return _panelRatio;
        }
    }

    public Transform _ZoomPicTrans
    {
        get
        {
            if (_zoomPicTrans == null)
            {
                _zoomPicTrans = _zoomPicture.transform;
            }
            return _zoomPicTrans;
        }
    }
    public GameObject ZoomPicGobj
    {
        get
        {
            return _ZoomPicTrans.gameObject;
        }
    }

    #region unity

    private void Start()
    {
        // Only the position tween reports completion, so its finish marks the end of both the zoom
        // and the reduce animation.
        EventDelegate.Add(_tweenPos.onFinished, _TweenFinishEvent);
    }

    #endregion

    public void OnImageZoom(UITexture uiTex, Transform currentPos, Action zoomFinish = null, Action setImageToList = null)
    {
        _TweenFinishAction = zoomFinish;
        _openMinImageList = setImageToList;

        Texture tex = uiTex.mainTexture;
        _zoomPicture.mainTexture = tex;
        _pictureWidth = tex.width;
        _pictureHeight = tex.height;

        float ratio = _pictureWidth / (float)_pictureHeight;
        _ZoomPicTrans.localScale = Vector3.one;

        // Converted into the parent's local space so the tween can run from the tapped tile to the
        // parent's origin.
        Vector3 beginPos = _ZoomPicTrans.parent.InverseTransformPoint(currentPos.position);

        _maxWidth = _ImageMaxWidth(ratio);

        if (_maxWidth < 10)
        {
            _maxWidth = (int)_panelHeight;
        }
        // 放大动画
        _tweenPos.ResetToBeginning();
        _tweenPos.from = beginPos;
        _tweenPos.to = Vector3.zero;
        _ZoomPicTrans.localPosition = beginPos;
        _tweenPos.Play(true);
        // The scale starts at the source widget size times 0.01 and grows by half. For example, a
        // 420x256 tile goes from (4.2, 2.56) to (6.3, 3.84).
        float wid = uiTex.width * 0.01f;
        float hei = uiTex.height * 0.01f;
        _tweenScale.from = new Vector3(wid, hei);
        _tweenScale.to = new Vector3(wid * 1.5f, hei * 1.5f, 1.0f);
        _tweenScale.Play(true);
        _tweenAlpha_Bg.Play(true);
    }

    private int _ImageMaxWidth(float aspectRatio)
    {
        // A picture relatively wider than the panel caps width at the panel width. Otherwise
        // height is capped and width derived from it. For example, a 1920x1080 panel (1.78) with
        // an 800x1200 picture gives 1080 * 0.667 = 720.
        if (aspectRatio > _PanelRatio)
        {
            // 需要基于宽度
            return _pictureWidth >= _PanelWidth ? (int)_PanelWidth : _pictureWidth;
        }
        else
        {
            int heights = _pictureHeight >= _PanelHeight ? (int)_PanelHeight : _pictureHeight;
            return (int)((float)heights * aspectRatio);
        }
    }

    /// <summary>
    /// BigImageList调用
    /// </summary>
    /// <param name="uiTex"></param>
    public void ReduceImage(UITexture uiTex, Transform startPos, Transform endPos, int minTexW = 420, int minTexH = 256)
    {
        _zoomPicture.mainTexture = uiTex.mainTexture;
        // On a 100x100 widget, a scale of pixels * 0.01 displays that many pixels; a scale of 8.4
        // shows 840.
        _zoomPicture.width = 100;
        _zoomPicture.height = 100;
        float aspectRatio = uiTex.aspectRatio;
        int wid = uiTex.width;
        int hei = uiTex.height;
        int maxTexW = _MinTexWidth(aspectRatio, minTexW, minTexH);

        // For an 840x420 source (aspect 2) with the defaults, maxTexW is 420, maxTexH is 210,
        // baseRatio is 840 / 420 = 2 and ratio is 2 / 2 = 1.
        float maxTexH = maxTexW / aspectRatio; // 最小缩放尺寸高

        float baseRatio = (float)wid / (float)maxTexW; // 基准等比系数

        float ratio = baseRatio / aspectRatio;  // 缩放比对于基准等比比例尺系数

        _ZoomPicTrans.localScale = Vector3.one;
        Vector3 to = _ZoomPicTrans.parent.InverseTransformPoint(endPos.position);
        Vector3 from = _ZoomPicTrans.parent.InverseTransformPoint(startPos.position);
        _ZoomPicTrans.localPosition = from;
        // From and to are swapped and played with Play(false). The picture therefore moves from
        // startPos to endPos and shrinks from the source size to maxTexW by maxTexH, e.g. 840x420
        // to 420x210.
        _tweenPos.from = to;
        _tweenPos.to = from;
        _tweenPos.Play(false);
        Vector3 baseScale = new Vector3(baseRatio, ratio, 1.0f);
        _ZoomPicTrans.localScale = baseScale;
        _tweenScale.to = new Vector3(wid * 0.01f, hei * 0.01f, 0.0f);
        _tweenScale.from = new Vector3(maxTexW * 0.01f, maxTexH * 0.01f, 0.0f);
        _tweenScale.Play(false);
        _tweenAlpha_Bg.Play(false);

    }

    // 最小图片尺寸，如果达不到，要按照这个尺寸等比缩放
    // 横图一般420像素   竖图一般256像素
    private int _MinTexWidth(float aspectRatio, float minTexW, float minTexH)
    {
        // Width of the image fitted to the minimum box. With 420x256, aspect 2 gives 512 ≥ 420, so
        // 420; aspect 1 gives 256 < 420, so 256.
        return (aspectRatio * minTexH >= minTexW) ? (int)minTexW : (int)(minTexH * aspectRatio);
    }

    #region TweenFinish

    private void _TweenFinishEvent()
    {
        if (_TweenFinishAction != null)
        {
            // Invoke looks the method up by name, so renaming _InvokeTweenFinishAction stops the
            // zoom callback from running.
            Invoke("_InvokeTweenFinishAction", 0.2f);
            BigImageList.Instance.IsSpread = true;
            com.sytelor.PopupsManager.ShowLoading();
        }
        else
        {
            if (_openMinImageList != null)
            {
                _openMinImageList();
            }

            // Taken whenever no zoom callback is stored, including after a stored one has run and
            // been cleared.
            ViewManager.DeleView(ViewName.PictureZoomView);
        }
    }

    private void _InvokeTweenFinishAction()
    {
        // Cleared after running, so the next finish of the position tween, such as after
        // ReduceImage, takes the other branch.
        _TweenFinishAction();
        _TweenFinishAction = null;
    }
    #endregion

}
