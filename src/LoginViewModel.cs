/*
 * Runs the login screen: it fills the inputs from the stored login info when enabled, sends the
 * login through ModelManager on the button or the Enter key, and switches to the product view on
 * success. _startLoad stops a second request while one is pending; it is set back on failure and
 * on each OnEnable. A failure shows an error group and moves the login button through a tween, and
 * the stored _closeErrow delegate hides them again on a later successful login.
 */
using UnityEngine;
using com.sytelor;
using System;

public class LoginViewModel : MonoBehaviour
{
    public string Account { get { return _Accout.value; } set { _Accout.value = value; } }
    public string Password { get { return _Password.value; } set { _Password.value = value; } }
    [SerializeField]
    GameObject _LogoFg;
    [SerializeField]
    TweenAlpha _LoginGroup;
    [SerializeField]
    UIInput _Accout;
    [SerializeField]
    UIInput _Password;
    [SerializeField]
    UIToggle _RememberPassword;
    [SerializeField]
    GameObject _LoginBtn;
    [SerializeField]
    TweenPosition _loadBtnTween;

    [SerializeField]
    GameObject _errowGroup;
    [SerializeField]
    UILabel _errowText;

    Action _closeErrow;
    void Start()
    {
        _LoginGroup.Play(true);
        _LogoFg.gameObject.SetActive(true);
        UIEventListener.Get(_LoginBtn).onClick += _OnLogin;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            _OnLogin();
    }

    bool _startLoad = true;
    void OnEnable()
    {
        _startLoad = true;
        _SetInputInfo();
    }

    void _SetInputInfo()
    {
        _Accout.value = LoginInfo.Read().Account;
        _Password.value = LoginInfo.Read().Password;
        _RememberPassword.value = LoginInfo.Read().KeepPassword;

    }
    void _OnLogin(GameObject g)
    {
        _OnLogin();
    }
    void _OnLogin()
    {
        // Stops a second request from Enter plus a click, or from repeated presses, until the
        // callback resets the flag.
        if (!_startLoad)
            return;
        _startLoad = false;

        Debug.Log("账号：" + _Accout.value);
        PopupsManager.ShowLoading();
        ModelManager.OnLogin(_Accout.value, _Password.value, _RememberPassword.value, keyValue =>
        {
            bool success = keyValue.Key;
            TokenResponseModel model = keyValue.Value;
            Debug.Log("记住密码： " + _RememberPassword.value);

            PopupsManager.Close();
            // A failure with a model shows the server message; a null model shows the generic
            // wrong-credentials text. Both make the button usable again.
            if (!success && model != null)
            {
                _startLoad = true;
                _OpenErrowPrompt(model.errmsg);
                return;
            }
            if (model == null)
            {
                _startLoad = true;
                _OpenErrowPrompt("账号或密码不正确，请重新输入！");
                return;
            }
            if (_closeErrow != null)
                _closeErrow();
            ViewManager.ShowView(ViewName.ProductContainerView);
            ViewManager.DeleView(ViewName.LoginView);
        });
    }

    void _OpenErrowPrompt(string errow)
    {
        _errowGroup.gameObject.SetActive(true);
        _errowText.text = errow;
        _loadBtnTween.Play(true);
        _closeErrow = _CloseErrowPrompt;
    }

    void _CloseErrowPrompt()
    {
        _errowText.text = string.Empty;
        _errowGroup.SetActive(false);
        _loadBtnTween.Play(false);
        _closeErrow = null;
    }
}
