/*
 * One toggle row for a paving area. A click reads the area's current shown state from
 * PavingAreaUtility, flips it there and redraws the check mark and background, so the row mirrors
 * that shared state rather than _value. Wide-screen layouts mark selection by background alpha
 * (0.86 against 0.3), others by color.
 */
using com.sytelor;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 铺贴区域开关
/// </summary>
public class AreaSwitch : MonoBehaviour
{
    Action<bool> _mSwitchAreaAction;
    [SerializeField] private UILabel _areaName;
    [SerializeField] private UISprite _bg;
    [SerializeField] private UISprite _select;
    private bool _value = false;
    private PavingAreaType _areaType;

    public Action<bool> SwitchAreaMethod { get => _mSwitchAreaAction; set => _mSwitchAreaAction = value; }

    /// <summary>
    /// Setting Value runs SwitchAreaMethod and redraws the row, but it does not change
    /// PavingAreaUtility.
    /// </summary>
    public bool Value { get => _value; set { _value = value; if (SwitchAreaMethod != null) SwitchAreaMethod(_value); if (_value) _OnSelect(); else _CancleSelect();} }

    private void OnClick()
    {
        bool state = !PavingAreaUtility.IsShow(_areaType);
        PavingAreaUtility.Show(_areaType, state);
        _SwitchSelect(state);
    }

    /// <summary>
    /// Must run before the first click, because OnClick uses the stored area type.
    /// </summary>
    public void InitAreaState(string name, PavingAreaType areaType)
    {
        _areaName.text = name;
        _SwitchSelect(PavingAreaUtility.IsShow(areaType));
        _areaType = areaType;
    }

    private void _SwitchSelect(bool isSelect)
    {
        if (isSelect)
            _OnSelect();
        else
            _CancleSelect();
    }

    private void _OnSelect()
    {
        _select.enabled = true;
        if (ResolutionUtility.IsWideScreen)
            _bg.alpha = 0.86f;
        else
            _bg.color = Manager.SelectColor;
    }

    private void _CancleSelect()
    {
        _select.enabled = false;
        if (ResolutionUtility.IsWideScreen)
            _bg.alpha = 0.3f;
        else
            _bg.color = Manager.Color102;
    }

}
