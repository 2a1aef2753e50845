using System;
using UnityEngine;
using Lean.Touch;

/// <summary>
/// The full-screen image of FullScreenBigImageView: shows the small image at once, swaps in the
/// original when it loads, zooms with a pinch and closes after the backdrop fades out.
/// </summary>
public class FullScreenBigImageZoom : MonoBehaviour
{
    [SerializeField] private UITexture _image;
    [SerializeField] private float _maxScale = 4f;

    private Action<bool> _backgroundTween;
    private int _baseWidth;

    /// <summary>
    /// loadImage answers the original, or the texture already shown when there is no better one.
    /// </summary>
    public void InitBigImage(UITexture minTex, Action<bool> backgroundTween, Action<Action<Texture2D>> loadImage, Action startLoad, Action<string> loadSuccess, Action loadFail)
    {
        _backgroundTween = backgroundTween;
        _SetImage(minTex.mainTexture);
        startLoad();
        loadImage(image =>
        {
            if (image == _image.mainTexture)
            {
                loadFail();
                return;
            }
            _SetImage(image);
            loadSuccess("高清大图加载完成");
        });
    }

    public void StartCloseImage()
    {
        _backgroundTween(false);
        Invoke("_CloseImage", 0.3f);
    }

    void _CloseImage()
    {
        ViewManager.HideView(ViewName.FullScreenBigImageView);
    }

    void _SetImage(Texture image)
    {
        _image.mainTexture = image;
        _image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        _image.MakePixelPerfect();
        _image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        _baseWidth = _image.width;
    }

    void Update()
    {
        // A pinch scales the image between its own size and _maxScale times it.
        if (LeanTouch.PinchScale != 1f)
            _image.width = (int)Mathf.Clamp(_image.width * LeanTouch.PinchScale, _baseWidth, _baseWidth * _maxScale);
    }
}
