/*
 * Shows one picture in a clipped NGUI scroll panel, zoomed by pinch and panned by drag.
 * MainTexture, after an optional SetMinTexture, sets the allowed width range. Each frame, Update
 * turns LeanTouch's pinch into a size step for _Picture, clamps the width to that range and moves
 * the panel so it stays within the picture. Start makes the texture keep its aspect from width, so
 * heights follow widths.
 */
using Lean.Touch;
using UnityEngine;

public class BigPictureView01 : MonoBehaviour {

    [SerializeField] private Transform _CenterChild;
    [SerializeField] private UIScrollView _ScrollView;
    [SerializeField] private BigPicture _Picture;
    private UIPanel _Panel;

    UITexture MainTexeure
    {
        get { return _CenterChild.GetComponent<UITexture>(); }
    }

    [SerializeField] private Vector2 _PanelRegion;

    public System.Action _ColoseEvent;

    private int _MinWidth;
    [SerializeField] private int _Multiple = 5;
    [SerializeField] private float _Constant = 60;
    private int _MaxWidth = 3840;

    SpringPanel _SpringPanel;

    private float _ScreenRatio;
    private float _Ratio = 1;
    /// <summary>
    /// Aspect threshold computed once on first read, with 0 meaning not yet set: 1.778 on phones,
    /// 1.333 otherwise.
    /// </summary>
    float ScreenRatio
    {
        get
        {
            if(_ScreenRatio == 0)
            {
                if (Manager.IsMobile)
                    _ScreenRatio = 1.778f;
                else
                    _ScreenRatio = 1.333f;
            }
            return _ScreenRatio;
        }
    }

    public void MainTexture(Texture texture, BigPicture productModel, Texture bigTex)
    {
        if (texture == null)
        {
            return;
        }

        // An 8-pixel-wide texture is swapped for bigTex when one is given.
        if (texture.width == 8 && bigTex != null)
        {
            texture = bigTex;
            Debug.Log("原大图加载失败！");
        }

        MainTexeure.mainTexture = texture;

        float texWidth = texture.width;
        float texHeight = texture.height;

        // A picture that fits the panel starts at its own width. A larger one starts at the panel
        // width when its aspect is at least ScreenRatio, else at panel height times _Ratio, which
        // stays 1 unless SetMinTexture ran first. E.g. a 2000 by 1500 region on a tablet and a
        // 4000 by 2000 picture give 2000, and up to 10000 with _Multiple 5.
        if (texWidth <= _PanelRegion.x && texHeight <= _PanelRegion.y)
        {
            _MinWidth = (int)texWidth;
        }
        else
        {
            float aspectRatio = texWidth / texHeight;
            if (aspectRatio >= ScreenRatio)
            {
                _MinWidth = (int)_PanelRegion.x;
            }
            else
            {
                _MinWidth = (int)(_PanelRegion.y * _Ratio);
            }
        }
        _MaxWidth = _MinWidth * _Multiple;

        MainTexeure.width = _MinWidth;
    }

    public void SetMinTexture(Texture minTex,float ratio)
    {
        _Ratio = ratio;
        MainTexeure.aspectRatio = ratio;
        MainTexeure.mainTexture = minTex;
        MainTexeure.width = minTex.width;
    }


    void Start () {

        MainTexeure.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;

        _Panel = _ScrollView.panel;
        _Panel.baseClipRegion = new Vector4(0, 0, _PanelRegion.x, _PanelRegion.y);

        _SpringPanel = _ScrollView.GetComponent<SpringPanel>();

    }

    void Update()
    {
        ZoomImage();
    }

    void ZoomImage()
    {
        float target = 0.0f;
        // A PinchScale of 1 gives 0; e.g. 1.1 gives 0.2, which times _Constant 60 yields a step of
        // 12.
        target = (LeanTouch.PinchScale - 1) * 2;

        SetImageSize((int)(target * _Constant));
    }

    void SetImageSize(int sizeNum)
    {
        _Picture.SetTextureSize = sizeNum;

        SizeRange();

        int texWidth = MainTexeure.width;
        int texHeight = MainTexeure.height;

        float px = _Panel.transform.localPosition.x;
        float py = _Panel.transform.localPosition.y;

        MoveAxle(texWidth, texHeight, px, py);
    }

    /// <summary>
    /// On an axis where the picture is larger than the panel, the position is clamped; on an axis
    /// where it fits, the panel is re-centred at 0. Only the wide-but-short case restricts
    /// scrolling to horizontal.
    /// </summary>
    void MoveAxle(int texWidth,int texHeight,float px,float py)
    {
        if (texWidth > _PanelRegion.x)
        {
            if(texHeight > _PanelRegion.y)
            {
                Adapt(px, texWidth, _PanelRegion.x, AdaptX);

                Adapt(py, texHeight, _PanelRegion.y, AdaptY);
            }
            else
            {
                _Panel.transform.localPosition = new Vector3(_Panel.transform.localPosition.x, 0, 0);
                _Panel.clipOffset = new Vector2(_Panel.clipOffset.x, 0);

                Adapt(px, texWidth, _PanelRegion.x, AdaptX);

                _ScrollView.movement = UIScrollView.Movement.Horizontal;
            }
        }
        else
        {
            if(texHeight > _PanelRegion.y)
            {
                _Panel.transform.localPosition = new Vector3(0,_Panel.transform.localPosition.y, 0);
                _Panel.clipOffset = new Vector2(0, _Panel.clipOffset.y);

                Adapt(py, texHeight, _PanelRegion.y, AdaptY);
            }
            else
            {
                _Panel.transform.localPosition = Vector3.zero;
                _Panel.clipOffset = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Disables the SpringPanel so its animation does not pull the panel back, then limits pos to
    /// half the overflow on either side. E.g. a 3000 texture in a 2000 region gives offset 500: pos
    /// 620 becomes 500, pos -700 becomes -500, and pos 300 is left alone.
    /// </summary>
    void Adapt(float pos,int texSize,float region, System.Action<float> adapt)
    {
        _SpringPanel.enabled = false;

        float offset = (texSize - region) / 2;
        if (pos > 0)
        {
            float curReg = pos - offset;
            if (curReg > 0)
            {
                adapt(pos - curReg);
            }
        }else
        {
            float curReg = -pos - offset;
            
            if (curReg > 0)
            {
                adapt(pos + curReg);
            }
        }
    }

    void AdaptX(float posX)
    {
        _Panel.transform.localPosition = new Vector3(posX, _Panel.transform.localPosition.y, 0);
        _Panel.clipOffset = new Vector2(-posX, _Panel.clipOffset.y);
    }

    void AdaptY(float posY)
    {
        _Panel.transform.localPosition = new Vector3(_Panel.transform.localPosition.x, posY, 0);
        _Panel.clipOffset = new Vector2(_Panel.clipOffset.x, -posY);
    }

    void SizeRange()
    {
        int curTexWidth = MainTexeure.width;
        if (curTexWidth <= _MinWidth)
        {
            MainTexeure.width = _MinWidth;
        }
        else if(curTexWidth >= _MaxWidth)
        {
            MainTexeure.width = _MaxWidth;
        }
    }

    /// <summary>
    /// Forwards NGUI press and drag on the picture to the scroll view. After a release, _ScrollView
    /// is replaced by the nearest UIScrollView among the parents.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (_ScrollView && base.enabled && NGUITools.GetActive(gameObject))
        {
            _ScrollView.Press(pressed);
            if (!pressed)
                _ScrollView = NGUITools.FindInParents<UIScrollView>(transform);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (_ScrollView && NGUITools.GetActive(this))
            _ScrollView.Drag();
    }
}
