/*
 * Keeps one highlighted type label across all instances through a static reference. SetSelect
 * gives this label the selection colour, returns the previous label to the normal colour and takes
 * its place. TypeListPosY is plain stored state.
 */
using UnityEngine;

public class QDPaveType : MonoBehaviour {

    public static QDPaveType _LastQDPaveType = null;

    [SerializeField]
    private UILabel _typeName;

    private float _typeListPosY;
    public float TypeListPosY
    {
        get
        {
            return _typeListPosY;
        }
        set
        {
            _typeListPosY = value;
        }
    }

    void OnDestroy()
    {
        // Clears the static reference when it is this one, so a destroyed label is never recoloured.
        if (_LastQDPaveType == this)
        {
            _LastQDPaveType = null;
        }
    }

    public void SetSelect()
    {
        // Selecting the label that is already current changes nothing.
        if(_LastQDPaveType == this)
        {
            return;
        }

        _typeName.color = Manager.SelectColor;
        if ( _LastQDPaveType != null )
        {
            _LastQDPaveType._typeName.color = Manager.Color51;
        }
        _LastQDPaveType = this;
    }
}
