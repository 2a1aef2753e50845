/*
 * A category entry in a list. It shows the category name, an arrow only when child categories are
 * given, and either a selection marker or selection colours. Two static lists, kept in step
 * position by position, hold each group's selected entry and the list index it showed. The
 * SelectEffct methods replace a group's entry, the RestSelectEffct methods clear it, and the
 * RollEffct methods reapply the selection when an entry is reused for another index. Variants 1
 * and 3 show the selection through name and arrow colours instead of the marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.sytelor;

public class ProductSeries : ItemInfo
{
    
    [SerializeField]
    UILabel _Name;
    [SerializeField]
    UISprite _Arrow;
    [SerializeField]
    GameObject _select;

    /// <summary>
    /// Entries sharing this value form one group. Each select call first removes the group's first
    /// stored entry, so a group normally holds one selection.
    /// </summary>
    [SerializeField]
    int _Group;
    /// <summary>
    /// Parallel static lists shared by every instance: position i of _selectIndex is the _index of
    /// the entry at position i of _sProductSeries.
    /// </summary>
    static List<ProductSeries> _sProductSeries = new List<ProductSeries>();
    static List<int> _selectIndex = new List<int>();

    int _index;

    /// <summary>
    /// Any destroyed instance clears both lists, so every group loses its remembered selection.
    /// </summary>
    void OnDestroy()
    {
        _sProductSeries.Clear();
        _selectIndex.Clear();
    }

    GoodsClassItemModel _seriesModel;
    public GoodsClassItemModel SeriesModel
    {
        get { return _seriesModel; }
    }
    List<GoodsClassItemModel> _childList;
    public List<GoodsClassItemModel> _ChildList
    {
        get { return _childList; }
        set
        {
            _childList = value;
        }
    }

    public GameObject Select
    {
        get { return _select; }
        set { _select = value; }
    }
    public UILabel Name
    {
        get { return _Name; }
        set { _Name = value; }
    }
    public UISprite Arrow
    {
        get { return _Arrow; }
        set { _Arrow = value; }
    }


    BoxCollider _mBoxcollider;
    /// <summary>
    /// 碰撞器
    /// </summary>
    BoxCollider _boxcollider
    {
        get
        {
            if (_mBoxcollider == null)
            {
                _mBoxcollider = transform.GetComponent<BoxCollider>();
            }
            return _mBoxcollider;
        }
    }



    public void SetSeriesInfo(GoodsClassItemModel seriesModel, List<GoodsClassItemModel> childList, int index)
    {
        SetSeriesInfo(seriesModel, childList, index, RollEffct);
    }

    public void SetSeriesInfo1(GoodsClassItemModel seriesModel, List<GoodsClassItemModel> childList, int index)
    {
        SetSeriesInfo(seriesModel, childList, index, RollEffct1);
    }

    /// <summary>
    /// The RollEffct argument picks the style that reapplies the selection. It runs after _index is
    /// stored because the roll compares against it.
    /// </summary>
    public void SetSeriesInfo(GoodsClassItemModel seriesModel, List<GoodsClassItemModel> childList, int index, Action RollEffct)
    {
        _seriesModel = seriesModel;
        _Name.text = seriesModel.stc_name;
        if (childList == null)
        {
            _childList = null;
            _Arrow.gameObject.SetActive(false);
        }
        else
        {
            _childList = childList;
            _Arrow.gameObject.SetActive(true);
        }
        _index = index;
        RollEffct();
        if (ResolutionUtility.IsWideScreen)
        {
            _SetBox();
        }
    }

    void _SetBox()
    {
        if (!ResolutionUtility.IsWideScreen)
        {
            _boxcollider.size = new Vector3(113 + _Name.width, 80, 1);
            _boxcollider.center = new Vector3(-47 + (_Name.width) * 0.5f, 0, 0);
        }
    }

    /// <summary>
    /// Example: group 1 holds the entry for index 3, and the entry for index 5 in group 1 is
    /// selected. The old marker is hidden, its arrow turns SelectColor, it is removed, and this
    /// entry is appended with 5.
    /// </summary>
    public void SelectEffct()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._select.SetActive(false);
                    _sProductSeries[i]._Arrow.color = Manager.SelectColor;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
        _select.SetActive(true);
        _Arrow.color = Color.white;
        _sProductSeries.Add(this);
        _selectIndex.Add(_index);
    }

    /// <summary>
    /// Same bookkeeping as SelectEffct, shown by colours. The previous entry returns to a Color51
    /// name and a Color201 arrow, and this one takes SelectColor for both.
    /// </summary>
    public void SelectEffct1()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._Name.color = Manager.Color51;
                    _sProductSeries[i]._Arrow.color = Manager.Color201;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
        _Name.color = Manager.SelectColor;
        _Arrow.color = Manager.SelectColor;
        _sProductSeries.Add(this);
        _selectIndex.Add(_index);
    }

    /// <summary>
    /// Clears the group's selection in the SelectEffct style without selecting anything else.
    /// </summary>
    public void RestSelectEffct()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._select.SetActive(false);
                    _sProductSeries[i]._Arrow.color = Manager.SelectColor;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the group's selection and restores the colours that SelectEffct1 changed.
    /// </summary>
    public void RestSelectEffct1()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._Name.color = Manager.Color51;
                    _sProductSeries[i]._Arrow.color = Manager.Color201;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
    }

    public void RollEffct()
    {
        for (int i = 0; i < _sProductSeries.Count; i++)
        {
            if (_sProductSeries[i]._Group == _Group)
            {
                // _selectIndex holds the _index stored at selection; entries are reused, so the
                // entry now showing that index takes the selection and stops the scan.
                if (_selectIndex[i] == _index)
                {
                    _sProductSeries[i] = this;
                    _sProductSeries[i]._select.SetActive(true);
                    _sProductSeries[i]._Arrow.color = Color.white;
                    return;
                }
                else
                {
                    // Another index is selected in this group, so this entry is shown unselected.
                    // With no same-group entry at all, nothing changes.
                    _select.SetActive(false);
                    _Arrow.color = Manager.SelectColor;
                }
            }
        }
    }

    /// <summary>
    /// Same matching as RollEffct, applied to the colours used by SelectEffct1.
    /// </summary>
    public void RollEffct1()
    {
        for (int i = 0; i < _sProductSeries.Count; i++)
        {
            if (_sProductSeries[i]._Group == _Group)
            {
                if (_selectIndex[i] == _index)
                {
                    _sProductSeries[i] = this;
                    _sProductSeries[i]._Name.color = Manager.SelectColor;
                    _sProductSeries[i]._Arrow.color = Manager.SelectColor;
                    return;
                }
                else
                {
                    _Name.color = Manager.Color51;
                    _Arrow.color = Manager.Color201;
                }
            }
        }
    }


    /// <summary>
    /// Like SelectEffct1, except that the previous entry's arrow returns to Color51 instead of
    /// Color201.
    /// </summary>
    public void SelectEffct3()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._Name.color = Manager.Color51;
                    _sProductSeries[i]._Arrow.color = Manager.Color51;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
        _Name.color = Manager.SelectColor;
        _Arrow.color = Manager.SelectColor;
        _sProductSeries.Add(this);
        _selectIndex.Add(_index);
    }

    /// <summary>
    /// Clears the group's selection with the same colours as RestSelectEffct1.
    /// </summary>
    public void RestSelectEffct3()
    {
        int count = _sProductSeries.Count;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                if (_sProductSeries[i]._Group == _Group)
                {
                    _sProductSeries[i]._Name.color = Manager.Color51;
                    _sProductSeries[i]._Arrow.color = Manager.Color201;
                    _sProductSeries.RemoveAt(i);
                    _selectIndex.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
