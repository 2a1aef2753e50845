/*
 * Animates a scene thumbnail into a large hot-spot view and back again. _InitImage copies the
 * thumbnail's size and texture, shows a waiting indicator and plays position and scale tweens that
 * carry the image from the thumbnail's spot to a width of _maxWidth. When the position tween
 * finishes forward, _BackTweenFinish either shows SceneViewModel's hot-spot image object at once
 * or, if that object is missing, stores _SwitchHotSpotImage in the public
 * SwitchHotSpotImageAction. Back plays the tweens in reverse and destroys that object. The same
 * finish handler then puts back the default image and hides the view.
 */
using UnityEngine;
using System;

public class SceneHotSpotViewModel : MonoBehaviour
{
    /*场景热点大图 UITexture*/
    [SerializeField]
    UITexture _mainTexture;

    [SerializeField]
    UILabel _houseName;

    [SerializeField]
    TweenScale _mainTexTweenScale;

    [SerializeField]
    TweenPosition _mainTexTweenPos;

    [SerializeField]
    int _maxWidth;

    [SerializeField]
    TweenAlpha _topTweenA;

    [SerializeField]
    GameObject _back;

    [SerializeField]
    Transform _hotSpotObjParent;
    public Transform _HotSpotParent
    {
        get { return _hotSpotObjParent; }
    }

    Transform _mParent;
    Transform _Parent
    {
        get
        {
            if (_mParent == null)
            {
                // Found by name on first use and cached; the tween's start point is expressed in
                // this transform's local space.
                _mParent = transform.Find("SceneImagePanel");
            }
            return _mParent;
        }
    }

    GameObject _mMainTexObj;
    GameObject _MainTexObj
    {
        get
        {
            if (_mMainTexObj == null)
            {
                _mMainTexObj = _mainTexture.gameObject;
            }
            return _mMainTexObj;
        }
    }

    GameObject _mWaiting;
    GameObject _Waiting
    {
        get
        {
            // Looked up by name under the main texture's parent on every access.
            return _MainTexObj.transform.parent.Find("Waiting").gameObject;
        }
    }
    public static SceneHotSpotViewModel Instance;
    void Awake()
    {
        // Instance points to the most recently awakened component and is cleared when it is
        // destroyed.
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        UIEventListener.Get(_back).onClick += _OnBack;
        // One handler serves both tween directions; _isBack tells them apart.
        EventDelegate.Add(_mainTexTweenPos.onFinished, _BackTweenFinish);
    }

    public void _InitImage(com.sytelor.HouseSceneItemModel houseModel, UITexture uiTex)
    {
        _Waiting.SetActive(true);
        _isBack = false;
        _houseName.text = houseModel.name;
        int width = uiTex.width;
        _mainTexture.width = width;
        _mainTexture.height = uiTex.height;
        _mainTexture.mainTexture = uiTex.mainTexture;
        // Converts the thumbnail's world position into SceneImagePanel space, so the image starts
        // exactly where the thumbnail sits.
        _mainTexTweenPos.from = _Parent.InverseTransformPoint(uiTex.transform.position);
        // Uniform scale to reach _maxWidth; the float cast keeps the fraction, for example 1200 /
        // 500 gives 2.4 instead of 2.
        float scale = (float)_maxWidth / width;
        _mainTexTweenScale.to = new Vector3(scale, scale, 1);
        _mainTexTweenPos.Play(true);
        _mainTexTweenScale.Play(true);
        _topTweenA.Play(true);
    }
    bool _isBack = false;
    void _OnBack(GameObject g)
    {
        _isBack = true;
        // The main texture is shown again so the reverse tween is visible, because the forward
        // finish may have hidden it.
        _MainTexObj.SetActive(true);
        _mainTexTweenPos.Play(false);
        _mainTexTweenScale.Play(false);
        _topTweenA.Play(false);
        if (SceneViewModel.Instance._HotSpotImageObject != null)
        {
            SceneViewModel.Instance._HotSpotImageObject.SetActive(false);
            Destroy(SceneViewModel.Instance._HotSpotImageObject);
            SceneViewModel.Instance._HotSpotImageObject = null;
        }
        // Runs after the hot-spot image object is destroyed, so its assets can be unloaded.
        Resources.UnloadUnusedAssets();
    }
    public Action SwitchHotSpotImageAction;
    void _BackTweenFinish()
    {
        if (!_isBack)
        {
            if (SceneViewModel.Instance != null && SceneViewModel.Instance._HotSpotImageObject != null)
            {
                _MainTexObj.SetActive(false);
                _Waiting.SetActive(false);
                Debug.LogError("_Waiting " + _Waiting.activeSelf);
                SceneViewModel.Instance._HotSpotImageObject.SetActive(true);
                // The hot-spot image is already on screen, so no switch is left pending.
                SwitchHotSpotImageAction = null;
            }
            else
            {
                SwitchHotSpotImageAction = _SwitchHotSpotImage;
            }
            return;
        }

        if (_mainTexture.mainTexture != null)
        {
            // 设置默认图效果
            _mainTexture.mainTexture = Manager.DefaultImage;
        }

        ViewManager.HideView(ViewName.SceneHotSpotView);
    }

    void _SwitchHotSpotImage()
    {

        SceneViewModel.Instance._HotSpotImageObject.SetActive(true);
        _MainTexObj.SetActive(false);
        _Waiting.SetActive(false);

        // Copies the hot-spot texture into the main texture, so the reverse tween animates the
        // full image.
        _mainTexture.mainTexture = SceneViewModel.Instance._HotSpotImageObject.GetComponent<UITexture>().mainTexture;
    }
}
