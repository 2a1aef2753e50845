/*
 * Estimates how many tiles and how much money a room needs from six NGUI inputs. Every frame,
 * Update reads each input's numeric value, and when any differs from its cached copy it recomputes
 * the tile count and then the cost into two labels. Clicking an input makes it the focused one and
 * notifies ClickInput; Enter, keypad Enter or Tab ask MyKeyboard to move on.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 计算器
/// </summary>
public class CalculatorViewModel : MonoBehaviour
{
    public delegate void ResultDelegate();

    #region 变量
    /// <summary>
    /// 添加输入框点击事件
    /// </summary>
    Action<UIInput> _clickInput;
    Action _tileResultDel;
    Action _costResultDel;

    [SerializeField] private GameObject _back;
    [SerializeField] UIInput _houseLength;
    [SerializeField] UIInput _houseWidth;
    [SerializeField] UIInput _tileLength;
    [SerializeField] UIInput _tileWidth;
    [SerializeField] UIInput _attritionRate;
    [SerializeField] UIInput _productPrice;
    [SerializeField] UILabel _totalTile;
    [SerializeField] UILabel _totalPrice;
    /// <summary>
    /// Largest loss rate in percent accepted by AttritionRate; larger entries are written back as
    /// this value.
    /// </summary>
    [SerializeField] float _MaxAttritionRate = 50;
    UIInput _currentInput;

    /// <summary>
    /// 计算出来的总数
    /// </summary>
    double _totalTileNum;

    /// <summary>
    /// Last value seen per input; OnResult compares against these to skip recomputing when nothing
    /// changed.
    /// </summary>
    double _hLenght;
    double _hWidth;
    double _tLenght;
    double _tWidth;
    double _mAttritionRate;
    double _mPrice;

    /// <summary>
    /// Holds the six inputs in form order, filled once by AddEvent.
    /// </summary>
    List<UIInput> _MyInput = new List<UIInput>();
    public List<UIInput> MyInput
    {
        get { return _MyInput; }
        set { _MyInput = value; }
    }
    #endregion

    public UIInput CurrentInput { get => _currentInput; set => _currentInput = value; }
    public Action TotalResultDel
    {
        get { return _tileResultDel; }
        set { _tileResultDel = value; }
    }

    public Action TotalCostDel
    {
        get { return _costResultDel; }
        set { _costResultDel = value; }
    }

    /// <summary>
    /// 点击回调方法覆盖
    /// </summary>
    public Action<UIInput> ClickInput { get => _clickInput; set => _clickInput = value; }

    /// <summary>
    /// 空间长度
    /// </summary>
    /// <value>The length of the house.</value>
    double HouseLength
    {
        get
        {
            // House sizes are multiplied by 1000 while tile sizes are not, so house entries are in
            // a unit 1000 times the tile unit.
            return GetValue(_houseLength) * 1000;
        }
    }

    /// <summary>
    /// 空间的宽度
    /// </summary>
    /// <value>The width of the house.</value>
    double HouseWidth
    {
        get
        {
            return GetValue(_houseWidth) * 1000;
        }
    }

    /// <summary>
    /// 砖块长度
    /// </summary>
    /// <value>The length of the tile.</value>
    double TileLength
    {
        get
        {
            return GetValue(_tileLength);
        }
    }
    /// <summary>
    /// 砖块宽度
    /// </summary>
    /// <value>The width of the tile.</value>
    double TileWidth
    {
        get
        {
            return GetValue(_tileWidth);
        }
    }

    /// <summary>
    /// 损耗率
    /// </summary>
    /// <value>The attrition rate.</value>
    double AttritionRate
    {
        get
        {
            // Clamps the entry to 0.._MaxAttritionRate and writes the clamped text back into the
            // input. It then turns percent into a fraction: 5 becomes 0.05.
            double attritionRate = GetValue(_attritionRate);

            if(attritionRate > _MaxAttritionRate)
            {
                _attritionRate.value = _MaxAttritionRate.ToString();
                attritionRate = _MaxAttritionRate;
            }else if(attritionRate < 0)
            {
                _attritionRate.value = 0.ToString();
                attritionRate = 0;
            }

            // Reached only when the serialized maximum is 100 or more.
            if (attritionRate >= 100)
                return 999999999999;/* 防止空间无限大找不到铺贴时可以看到无数多的块*/
            return attritionRate / 100;
        }
    }

    /// <summary>
    /// 产品价格
    /// </summary>
    /// <value>The price of the product.</value>
    double ProductPrice
    {
        get
        {
            return GetValue(_productPrice);
        }
    }

    #region 主要方法
    // Use this for initialization
    void Start()
    {
        AddEvent();

        // TotalResultDel and TotalCostDel expose these recomputations to other code.
        _tileResultDel = OnTitleNum;
        _costResultDel = OnCost;
    }

    // 点击事件的添加
    void AddEvent()
    {
        // The back button is wired only on wide screens.
        if (ResolutionUtility.IsWideScreen)
        {
            UIEventListener.Get(_back).onClick += OnBack;
        }

        UIEventListener.Get(_houseLength.gameObject).onClick += SetCurrentInput;
        UIEventListener.Get(_houseWidth.gameObject).onClick += SetCurrentInput;
        UIEventListener.Get(_tileLength.gameObject).onClick += SetCurrentInput;
        UIEventListener.Get(_tileWidth.gameObject).onClick += SetCurrentInput;
        UIEventListener.Get(_attritionRate.gameObject).onClick += SetCurrentInput;
        UIEventListener.Get(_productPrice.gameObject).onClick += SetCurrentInput;

        MyInput.Add(_houseLength);
        MyInput.Add(_houseWidth);
        MyInput.Add(_tileLength);
        MyInput.Add(_tileWidth);
        MyInput.Add(_attritionRate);
        MyInput.Add(_productPrice);
    }

    void SetCurrentInput(GameObject g)
    {
        SetCurrentInput(g.GetComponent<UIInput>());
    }

    /// <summary>
    /// Before switching, an emptied previous input gets its placeholder text back. The new input is
    /// then selected and made NGUI's UIInput.current, and only after that is ClickInput invoked.
    /// </summary>
    public void SetCurrentInput(UIInput input)
    {
        if (_currentInput != null && string.IsNullOrEmpty(_currentInput.value))
        {
            _currentInput.label.text = _currentInput.defaultText;
        }

        _currentInput = input;
        _currentInput.isSelected = true;
        UIInput.current = _currentInput;

        if(_clickInput != null)
        {
            _clickInput(_currentInput);
        }
    }

    /// <summary>
    /// 获取输入框内容
    /// </summary>
    /// <returns>The sing input value.</returns>
    private double GetValue(UIInput input)
    {
        // Text whose first character is not a digit gives 0, so ".5" or "-3" count as 0, and empty
        // text fails here too. Otherwise double.TryParse decides: "12.5" gives 12.5 and "12a"
        // gives 0.
        string inputValue = input.value;
        if (!regNum.IsMatch(inputValue))//if input value != number or . 
            return default(double);

        // 判断输入框是否有空值
        if (string.IsNullOrEmpty(inputValue))
            return default(double);

        double result;
        if (!double.TryParse(inputValue, out result))
            return default(double);

        return result;
    }

    private void OnBack(GameObject g)
    {
        ViewManager.ShowView(ViewName.MoreView);

        ViewManager.DeleView(ViewName.CalculatorView);
    }

    void OnTitleNum()
    {
        // A zero tile side would divide by zero, so the count and label are cleared instead.
        if (TileLength == 0 || TileWidth == 0)
        {
            _totalTile.text = string.Empty;
            _totalTileNum = 0;
            return;
        }
        // E.g. a 4 by 3 room with 800 by 800 tiles and a 5% loss: 4000 × 3000 × 1.05 / 640000 =
        // 19.69, rounded up to 20.
        double totalNum = Math.Ceiling(HouseLength * HouseWidth * (1 + AttritionRate) / (TileLength * TileWidth));
        _totalTile.text = totalNum.ToString();
        _totalTileNum = totalNum;
    }

    void OnCost()
    {
        // Uses the count stored by the last OnTitleNum, so it must run after it; e.g. 20 tiles at
        // 35.5 show "710.0".
        _totalPrice.text = (_totalTileNum * ProductPrice).ToString("0.0");
    }


    /// <summary>
    /// Called on result.
    /// </summary>
    /// <param name="oldNum">Old number.</param>
    /// <param name="newNum">New number.</param>
    void OnResult(ref double oldNum, double newNum)
    {
        // Both results are recomputed from all inputs, not just the changed one, and the new value
        // is cached only afterwards.
        if (oldNum != newNum)
        {
            OnTitleNum();
            OnCost();
            oldNum = newNum;
        }
    }

    void OnResult_hLenght()
    {
        OnResult(ref _hLenght, HouseLength);
    }

    void OnResult_hWidth()
    {
        OnResult(ref _hWidth, HouseWidth);
    }
    void OnResult_tLenght()
    {
        OnResult(ref _tLenght, TileLength);
    }

    void OnResult_tWidth()
    {
        OnResult(ref _tWidth, TileWidth);
    }

    void OnResult_mAttritionRate()
    {
        OnResult(ref _mAttritionRate, AttritionRate);
    }

    void OnResult_mPrice()
    {
        OnResult(ref _mPrice, ProductPrice);
    }


    // Update is called once per frame
    void Update()
    {   //每帧都进行一次结果判断
        // Each getter re-parses its input, so an edit is picked up on the next frame without any
        // change event.
        OnResult(ref _hLenght, HouseLength);
        OnResult(ref _hWidth, HouseWidth);
        OnResult(ref _tLenght, TileLength);
        OnResult(ref _tWidth, TileWidth);
        OnResult(ref _mAttritionRate, AttritionRate);
        OnResult(ref _mPrice, ProductPrice);

        //每帧都下一步判断
        NextInput();
    }

    //判断是否有下一步
    void NextInput()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Return))
        {
            MyKeyboard.Instance.NextInput();
        }
    }
    #endregion

    Regex regNum = new Regex("^[0-9]");
}
