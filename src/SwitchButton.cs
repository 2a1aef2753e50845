using UnityEngine;

/// <summary>
/// On/off switch that flips on its own click; setting Value from code updates its look too.
/// </summary>
public class SwitchButton : MonoBehaviour
{
    [SerializeField] private GameObject _on;
    [SerializeField] private GameObject _off;
    private bool _value;

    public bool Value
    {
        get { return _value; }
        set
        {
            _value = value;
            _on.SetActive(_value);
            _off.SetActive(!_value);
        }
    }

    private void OnClick()
    {
        Value = !_value;
    }
}
