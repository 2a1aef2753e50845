using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The calculator's keyboard; it sits beside CalculatorViewModel and moves the focus to the next input.
/// </summary>
public class MyKeyboard : MonoBehaviour
{
    public static MyKeyboard Instance { get; private set; }

    CalculatorViewModel _calculator;

    void Awake()
    {
        Instance = this;
        _calculator = GetComponent<CalculatorViewModel>();
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void NextInput()
    {
        List<UIInput> inputs = _calculator.MyInput;
        int next = inputs.IndexOf(_calculator.CurrentInput) + 1;
        if (next < inputs.Count)
            _calculator.SetCurrentInput(inputs[next]);
    }
}
