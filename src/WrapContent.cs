using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recycling list under a UIScrollView: a few clones of the item template stand for every data row.
/// The item of data index i is item i % ItemList.Count; scrolling moves items to the rows coming into
/// view and binds them again. Rows run downward, _columns to a row, one _cellSize apart.
/// </summary>
public class WrapContent : MonoBehaviour
{
    [SerializeField] private GameObject _item;       // item template
    [SerializeField] private GameObject _noData;     // empty state
    [SerializeField] private int _itemCount = 6;     // clones made from the template
    [SerializeField] private int _columns = 1;
    [SerializeField] private Vector2 _cellSize = new Vector2(230, 80);

    /// <summary>
    /// Runs after the items follow each move of the list's panel.
    /// </summary>
    public Action<UIPanel> _panelMoveAction;

    private List<Transform> _itemList = new List<Transform>();
    private List<int> _itemIndex = new List<int>();  // data index bound to each item, -1 for none
    private int _count;
    private Action<Transform, int> _setItemInfo;
    private UIEventListener.VoidDelegate _clickEvent;
    private bool _isInit;
    private Vector3 _startPos;
    private Vector2 _startOffset;

    public List<Transform> ItemList
    {
        get { return _itemList; }
    }
    public UIScrollView ListScrollView
    {
        get { return transform.parent.GetComponent<UIScrollView>(); }
    }
    public Transform PanelTrans
    {
        get { return transform.parent; }
    }

    /// <summary>
    /// Shows count rows: the items are made and registered through addComponent on the first call,
    /// then every shown item is bound at once. The bool is false at every caller and changes nothing.
    /// </summary>
    public void SetItemInfo(int count, Action<Transform, int> setItemInfo, UIEventListener.VoidDelegate clickEvent, Action<GameObject> addComponent, bool b = false)
    {
        _Init();
        _count = count;
        _setItemInfo = setItemInfo;
        _clickEvent = clickEvent;
        while (_itemList.Count < _itemCount)
        {
            GameObject g = Instantiate(_item, transform);
            g.SetActive(false);
            UIEventListener.Get(g).onClick += _OnClickItem;
            if (addComponent != null)
                addComponent(g);
            _itemList.Add(g.transform);
            _itemIndex.Add(-1);
        }
        _noData.SetActive(false);
        _Refresh(true);
    }

    /// <summary>
    /// As above; restChildAction is set to RestItemPos for the caller to run after its own resets.
    /// </summary>
    public void SetItemInfo(int count, Action<Transform, int> setItemInfo, UIEventListener.VoidDelegate clickEvent, ref Action restChildAction, Action<GameObject> addComponent)
    {
        restChildAction = RestItemPos;
        SetItemInfo(count, setItemInfo, clickEvent, addComponent);
    }

    public void NoData()
    {
        _count = 0;
        foreach (Transform t in _itemList)
            t.gameObject.SetActive(false);
        _noData.SetActive(true);
    }

    /// <summary>
    /// Scrolls the list so that the row of index is the first shown (or as near as the list allows);
    /// item, the item of that index, is then bound to it.
    /// </summary>
    public void BackToList(int index, Transform item)
    {
        _ScrollTo(Mathf.Min(index / _columns, _MaxRow()) * _cellSize.y);
    }

    /// <summary>
    /// The scroll view goes back to where it started.
    /// </summary>
    public void RestScrollView()
    {
        ListScrollView.ResetPosition();
        _Refresh(false);
    }

    /// <summary>
    /// Back to the top at once, stopping any spring of the panel.
    /// </summary>
    public void RestListTrans()
    {
        _ScrollTo(0);
    }

    /// <summary>
    /// Back to the top with every item laid out and bound again.
    /// </summary>
    public void RestItemPos()
    {
        _ScrollTo(0);
        _Refresh(true);
    }

    void _Init()
    {
        if (_isInit)
            return;
        _isInit = true;
        UIPanel panel = ListScrollView.panel;
        _startPos = PanelTrans.localPosition;
        _startOffset = panel.clipOffset;
        panel.onClipMove += _OnClipMove;
    }

    void _OnClipMove(UIPanel panel)
    {
        _Refresh(false);
        if (_panelMoveAction != null)
            _panelMoveAction(panel);
    }

    void _OnClickItem(GameObject g)
    {
        if (_clickEvent != null)
            _clickEvent(g);
    }

    /// <summary>
    /// Last row that can be the first shown one, so the last rows stay filled.
    /// </summary>
    int _MaxRow()
    {
        int rows = (_count + _columns - 1) / _columns;
        return Mathf.Max(0, rows - _itemList.Count / _columns);
    }

    void _ScrollTo(float y)
    {
        _Init();
        SpringPanel spring = PanelTrans.GetComponent<SpringPanel>();
        if (spring != null)
            spring.enabled = false;
        PanelTrans.localPosition = _startPos + new Vector3(0, y, 0);
        ListScrollView.panel.clipOffset = _startOffset - new Vector2(0, y);
        _Refresh(false);
    }

    /// <summary>
    /// Places each item on the shown row range and binds the ones whose index changed (all when
    /// force); items past the data are hidden.
    /// </summary>
    void _Refresh(bool force)
    {
        int n = _itemList.Count;
        if (n == 0)
            return;
        int scrolledRows = Mathf.FloorToInt((PanelTrans.localPosition.y - _startPos.y) / _cellSize.y);
        int first = Mathf.Clamp(scrolledRows, 0, _MaxRow()) * _columns;
        for (int k = 0; k < n; k++)
        {
            int index = first + ((k - first) % n + n) % n;
            Transform t = _itemList[k];
            t.gameObject.SetActive(index < _count);
            if (index >= _count || (!force && _itemIndex[k] == index))
                continue;
            _itemIndex[k] = index;
            t.localPosition = new Vector3(index % _columns * _cellSize.x, -(index / _columns) * _cellSize.y, 0);
            _setItemInfo(t, index);
        }
    }
}
