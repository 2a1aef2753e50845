/*
 * Drives the More menu: back, calculator, about, guest, full screen and quit buttons, and shows
 * the account name from the stored login info. On wide screens the calculator and about views
 * replace the menu by hiding it; on other screens they open beside it, the about view opens at
 * start, and each button deletes the other side view so only one is shown. The full-screen switch
 * is offered only in the Windows player and editor; elsewhere its row is hidden and the About
 * button is moved to a position that depends on screen width.
 */
using UnityEngine;
using com.sytelor;

public class MoreViewModel : MonoBehaviour
{
    [SerializeField]
    GameObject _Back;
    [SerializeField]
    UILabel _account;
    [SerializeField]
    GameObject _calculator;
    [SerializeField]
    SwitchButton _FullScreen;
    [SerializeField]
    GameObject _About;
    [SerializeField]
    GameObject _Guest;
    [SerializeField]
    GameObject _Quit;
    void Start()
    {
        UIEventListener.Get(_Back).onClick += OnBack;
        UIEventListener.Get(_calculator).onClick += _OnCalculator;
        UIEventListener.Get(_About).onClick += OnAbout;
        UIEventListener.Get(_Guest).onClick += OnGuest;
        UIEventListener.Get(_Quit).onClick += OnQuit;
        _account.text = LoginInfo.Read().Account;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The switch starts from the current full-screen state.
            _FullScreen.Value = Screen.fullScreen;
            UIEventListener.Get(_FullScreen.gameObject).onClick += OnFullScreen;
        }
        else
        {
            _FullScreen.transform.parent.gameObject.SetActive(false);
            if (ResolutionUtility.IsWideScreen)
            {
                _About.transform.localPosition = new Vector3(0, 228, 0);
            }
            else
            {
                _About.transform.localPosition = new Vector3(-704, 389, 0);
            }
        }

        if (ResolutionUtility.IsWideScreen)
            return;
        ViewManager.ShowView(ViewName.AboutView);
    }

    void OnBack(GameObject g)
    {
        ViewManager.ShowView(ViewName.ProductContainerView);
        ViewManager.DeleView(ViewName.MoreView);
        // On narrow screens the side views opened alongside this menu are deleted with it.
        if (!ResolutionUtility.IsWideScreen)
        {
            ViewManager.DeleView(ViewName.CalculatorView);
            ViewManager.DeleView(ViewName.AboutView);
        }
    }

    void _OnCalculator(GameObject g)
    {
        ViewManager.ShowView(ViewName.CalculatorView);
        if (ResolutionUtility.IsWideScreen)
        {
            ViewManager.HideView(ViewName.MoreView);
        }
        else
        {
            ViewManager.DeleView(ViewName.AboutView);
        }
    }

    void OnAbout(GameObject g)
    {
        ViewManager.ShowView(ViewName.AboutView);
        if (ResolutionUtility.IsWideScreen)
        {
            ViewManager.HideView(ViewName.MoreView);
        }
        else
        {
            ViewManager.DeleView(ViewName.CalculatorView);
        }
    }
    void OnGuest(GameObject g)
    {
        ViewManager.ShowView(ViewName.GuestView);
        ViewManager.HideView(ViewName.MoreView);
    }
    void OnFullScreen(GameObject g)
    {
        ResolutionUtility.SetResolution(_FullScreen.Value);
    }
    void OnQuit(GameObject g)
    {
        ModelManager.OnLogout(false);
    }
}
