/*
 * Controls the slide-out navigation menu of the product view. `OpenMenuGroup` plays the button and
 * background tweens forward, the back button plays them in reverse, and the menu object is
 * deactivated only when the button tween finishes after a close. Each entry shows another view and
 * hides the product view; the full-shot entry also registers a return action. At start it requests
 * a token with the stored login, and for a tryout account it hides two entries and repositions the
 * rest.
 */
using UnityEngine;
using com.sytelor;

public class ProductContainerView_Menu : MonoBehaviour
{
    [SerializeField]
    GameObject _back;
    [SerializeField]
    GameObject _intoHomeView;
    [SerializeField]
    GameObject _intoSceneView;
    [SerializeField]
    GameObject _intoFullShot;
    [SerializeField]
    GameObject _intoGuestView;
    [SerializeField]
    GameObject _intoMoreView;
    [SerializeField]
    GameObject _openMenu;
    [SerializeField]
    TweenPosition _openBtnGroupTween;
    [SerializeField]
    TweenAlpha _openFgTween;
    void Start()
    {
        UIEventListener.Get(_back).onClick += _CloseMenuGroup;
        UIEventListener.Get(_intoHomeView).onClick += _OnIntoHomeView;
        UIEventListener.Get(_intoSceneView).onClick += _OnIntoSceneList;
        UIEventListener.Get(_intoFullShot).onClick += _OnIntoFullShot;
        UIEventListener.Get(_intoGuestView).onClick += _OnIntoGuestView;
        UIEventListener.Get(_intoMoreView).onClick += _OnIntoMoreView;
        EventDelegate.Add(_openBtnGroupTween.onFinished, _CloseMenu);
        _SwitchIntoMyGuest();
    }

    #region Menu
    public void OpenMenuGroup()
    {
        _openMenu.SetActive(true);
        _openBtnGroupTween.Play(true);
        _openFgTween.Play(true);
        _isClose = false;

    }
    void _CloseMenuGroup(GameObject g)
    {
        _openBtnGroupTween.Play(false);
        _openFgTween.Play(false);
        _isClose = true;
    }
    /// <summary>
    /// The button tween's `onFinished` fires after both forward and reverse play; this flag limits
    /// deactivation to the end of a close.
    /// </summary>
    bool _isClose;
    void _CloseMenu()
    {
        if (_isClose)
        {
            _openMenu.SetActive(false);
        }
    }
    #endregion
    #region on Menu

    void _OnIntoHomeView(GameObject g)
    {
        ViewManager.ShowView(ViewName.HomeView);
        ViewManager.HideView(ViewName.ProductContainerView);
    }
    void _OnIntoSceneList(GameObject g)
    {
        ViewManager.ShowView(ViewName.SceneView);
        ViewManager.HideView(ViewName.ProductContainerView);
    }
    void _OnIntoFullShot(GameObject g)
    {
        ViewManager.ShowView(ViewName.FullShotListView);
        ViewManager.HideView(ViewName.ProductContainerView);
        // Uses `+=`, so each click adds another handler; returning shows the product view and
        // deletes both full-shot views.
        FullShotListViewModel._instance._backDel += () =>
        {
            ViewManager.ShowView(ViewName.ProductContainerView);
            ViewManager.DeleView(ViewName.FullShotListView);
            ViewManager.DeleView(ViewName.FullShotView);
        };
    }
    void _OnIntoGuestView(GameObject g)
    {
        ViewManager.ShowView(ViewName.CustomerView);
        ViewManager.HideView(ViewName.ProductContainerView);
    }
    void _OnIntoMoreView(GameObject g)
    {
        ViewManager.HideView(ViewName.ProductContainerView);
        ViewManager.ShowView(ViewName.MoreView);
    }

    void _SwitchIntoMyGuest()
    {
        ModelInfo.GetToken(LoginInfo.Read().Account, LoginInfo.Read().Password, token =>
        {
            // Hides the guest and full-shot entries and moves the scene and more entries, plus
            // their colliders, to one of two fixed layouts chosen by
            // `ResolutionUtility.IsWideScreen`.
            if (token.Key == true && token.Value.IsTryoutAccount())
            {
                _intoGuestView.SetActive(false);
                _intoFullShot.SetActive(false);
                float a = 0;
                float b = 0;
                float c = 0;
                float d = 0;
                float e = 0;
                float g = 0;
                if (ResolutionUtility.IsWideScreen)
                {
                    a = 249;
                    b = -298;
                    c = 492;
                    d = 50;
                    e = -256;
                    g = -38;
                }
                else
                {
                    a = 372;
                    b = -417;
                    c = 725;
                    d = -53;
                    e = -380;
                    g = -25;
                }

                // Both colliders share this size: width 230, the layout's height `c`, and depth 1.
                Vector3 v1 = new Vector3(230, c, 1);
                _intoSceneView.transform.localPosition = new Vector3(0, a, 0);
                // The scene entry's child named `Line` is repositioned along with the entry
                // itself.
                _intoSceneView.transform.Find("Line").localPosition = new Vector3(0, b, 0);
                BoxCollider bc1 = _intoSceneView.GetComponent<BoxCollider>();
                bc1.size = v1;
                bc1.center = new Vector3(0, d, 0);
                _intoMoreView.transform.localPosition = new Vector3(0, e, 0);
                BoxCollider bc2 = _intoMoreView.GetComponent<BoxCollider>();
                bc2.size = v1;
                bc2.center = new Vector3(0, g, 0);
            }
        }, false);
    }
    #endregion
}
