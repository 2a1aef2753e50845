/*
 * Submits a new customer's name, phone and sex (man until a sex button says otherwise) through
 * ModelInfo.OnAddGuest. In its callback, Key tells success and Value carries an errmsg or the new
 * item. A failure, or a success without a Value, shows a warning. A full success hands the item to
 * CustomerViewModel._Instance.AddGuest without clearing or closing the form.
 */
using UnityEngine;
using com.sytelor;

public class AddGuestViewModel : MonoBehaviour
{
    [SerializeField] private GameObject _close;

    [SerializeField] private TweenAlpha _backgroundAlpha;

    [SerializeField] private UILabel _name;
    [SerializeField] private UILabel _phoneNum;

    [SerializeField] private GameObject _sex_man;
    [SerializeField] private GameObject _sex_girl;

    [SerializeField] private GameObject _submit;

    [SerializeField] private UILabel _waringText;
    [SerializeField] private TweenScale _waringTween;
    [SerializeField] private TweenPosition _submitTween;

    private bool _isClose;

    private bool _hasWaring = false;

    void Start()
    {
        UIEventListener.Get(_close).onClick += _OnClose;
        EventDelegate.Add(_backgroundAlpha.onFinished, _CloseView);

        UIEventListener.Get(_sex_man).onClick += _OnMan;
        UIEventListener.Get(_sex_girl).onClick += _OnGirl;

        UIEventListener.Get(_submit).onClick += _OnApply;
    }

    /// <summary>
    /// This click only sets the flag. The view is deleted when the background fade next reports
    /// onFinished, so a fade that ends without a close click leaves the view open.
    /// </summary>
    private void _OnClose(GameObject g)
    {
        _isClose = true;
    }
    private void _CloseView()
    {
        if (_isClose)
        {
            ViewManager.DeleView(ViewName.AddGuestView);
        }
    }

    private void _OnMan(GameObject g)
    {
        _isMan = true;
    }

    private void _OnGirl(GameObject g)
    {
        _isMan = false;
    }

    private void _OnApply(GameObject g)
    {
        ModelInfo.OnAddGuest(_name.text, _phoneNum.text, _isMan, (keyValue) => 
        {
            if (keyValue.Key == false)
            {
                if (keyValue.Value != null)
                    _OnWaring(keyValue.Value.errmsg);
                else
                    _OnWaring("新增客户失败，请重试！");
            }
            else 
            {
                if (keyValue.Value == null)
                {
                    _OnWaring("新增客户失败，请确认输入是否正确！");
                    return;
                }
                
                // A success after an earlier failure plays the warning and submit tweens in
                // reverse to hide the message. The flag skips this when no message is shown.
                if (_hasWaring)
                {
                    _OnWaring(string.Empty, false);
                }

                CustomerViewModel._Instance.AddGuest(keyValue.Value.item);
            }
        });
    }

    private bool _isMan = true;
    private void _OnWaring(string text, bool hasWaring = true)
    {
        _hasWaring = hasWaring;
        _waringText.text = text;
        _waringTween.Play(hasWaring);
        _submitTween.Play(hasWaring);
    }
}
