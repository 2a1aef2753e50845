/*
 * Shows a larger version of an image full screen: SetMainTexture hands the small texture and a
 * loader to FullScreenBigImageZoom together with callbacks, and fades the background in. The zoom
 * component drives the loading indicator through the start, success and failure callbacks, and
 * receives _BackgroupTween so it can fade the background itself; clicking the background asks it
 * to close the image.
 */
using UnityEngine;
using System;

/// <summary>
/// 全屏大图 - 不包含 缩放功能
/// </summary>
public class FullScreenBigImageView : MonoBehaviour {

    [SerializeField]
    UITexture _mainTexture;
    [SerializeField]
    GameObject _backGroup;
    [SerializeField]
    FullScreenBigImageZoom _bigImageZoom;
    [SerializeField]
    Vector2 _PanelRegion;

    TweenAlpha _backgroupAlphaTween;

    
    [SerializeField]
    GameObject _loading;
    [SerializeField]
    UILabel _prompt;

    [SerializeField]
    GameObject _giveUpLoad;

    void Start()
    {
        _backgroupAlphaTween = _backGroup.GetComponent<TweenAlpha>();

        UIEventListener.Get(_giveUpLoad).onClick += _GiveUp;
        UIEventListener.Get(_backGroup).onClick += g => { _bigImageZoom.StartCloseImage(); };
    }


    void OnDisable()
    {
         _mainTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
    }



    public void SetMainTexture(UITexture minTex, Action<Action<Texture2D>> loadImage)
    {
        _bigImageZoom.InitBigImage(minTex, _BackgroupTween,loadImage,_StartLoadBigImage,_LoadSuccess,_LoadFail);
        _BackgroupTween(true);
    }

    void _StartLoadBigImage()
    {
        _loading.SetActive(true);
        _prompt.text = "正在加载大图，请稍后……";
    }

    void _LoadSuccess(string loadSuccess)
    {
        _prompt.text = loadSuccess;
        _CloseLoading();
    }

    void _LoadFail()
    {
        _prompt.text = "已经是最高清的图了！";
        _CloseLoading();
    }

    void _CloseLoading()
    {
        // Hides the loading indicator 0.6 s later, leaving the result message shown until then.
        Invoke("_InvokeClose" , 0.6f);
    }

    void _InvokeClose()
    {
        _loading.SetActive(false);
    }

    void _GiveUp(GameObject g)
    {
        _loading.SetActive(false);
    }

    void _BackgroupTween(bool play)
    {
        // Fetched here as well because SetMainTexture can run before Start has cached the tween.
        if (_backgroupAlphaTween == null)
            _backgroupAlphaTween = _backGroup.GetComponent<TweenAlpha>();

        _backgroupAlphaTween.Play(play);
    }
}
