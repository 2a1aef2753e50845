/*
 * Shows one picture tile in a scrolling list and keeps one highlighted tile per group.
 * SetProductInfo puts a name, a data index and a texture on the tile, and fits the texture inside
 * a fixed box by locking one side. Two static parallel lists, shared by all Picture tiles, hold
 * each group's selected tile and the data index it showed. SelectEffct or SelectEffct2 replaces
 * that entry, and RollEffct re-applies it when a tile is refilled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 大图漫反射 --- 项
/// </summary>
public class Picture : ItemInfo
{
    [SerializeField] private UITexture _ProductImage;  // 图片
    [SerializeField] private UILabel _Name;            // 商品名称 
    [SerializeField] private UISprite _Border;         // 边框
    [SerializeField] private GameObject _OpenDetails;  // 打开商品详情

    [SerializeField] private int _Group;               // 组号,用于设置同一组的状态

    /// <summary>
    /// Box the texture is fitted into; with the defaults the box ratio is 420 / 256 = 1.640625.
    /// </summary>
    [SerializeField] private float _itemWidth = 420f;  // baseWid
    [SerializeField] private float _itemHeight = 256f; // baseHei
    private float _aspect;

    private int _index; // 当前项下标
    /// <summary>
    /// Entry i here and entry i in _mProductIndex describe the same group's selection, so they are
    /// always added and removed together. Each select call removes at most one entry of its group
    /// before adding one, which keeps a group at one entry.
    /// </summary>
    private static List<Picture> _mProduct = new List<Picture>();  // 同组共享，当前的模型项
    private static List<int> _mProductIndex = new List<int>(); // 同组共享，当前模型下标

    /// <summary>
    /// Computed on first read and cached, so a box size changed afterwards does not alter it.
    /// </summary>
    private float _Aspect
    {
        get
        {
            if (_aspect == 0.0f)
            {
                _aspect = _itemWidth / _itemHeight;
            }
            return _aspect;
        }
    }

    /// <summary>
    /// The lists are static, so destroying any one Picture clears the selection of every group.
    /// </summary>
    void OnDestroy()
    {
        _mProduct.Clear();
        _mProductIndex.Clear();
    }

    #region Get&Set

    public UITexture UITex
    {
        get { return _ProductImage; }
        set { _ProductImage = value; }
    }
    public UILabel Name
    {
        get { return _Name; }
        set { _Name = value; }
    }
    public UISprite Border
    {
        get { return _Border; }
        set { _Border = value; }
    }
    public GameObject OpenDetails
    {
        get { return _OpenDetails; }
        set { _OpenDetails = value; }
    }
    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    #endregion

    public void SwitchImage(bool b) // 用于将图片盖住
    {
        _ProductImage.enabled = b;
    }
    /// <summary>
    /// 页面初始化
    /// </summary>
    public void SetProductInfo(Texture2D tex, string name, int index)
    {
        _Name.text = name;
        _index = index;
        // With a null texture the name and index still change, but the previous image stays.
        if (tex == null) return;
        _ProductImage.mainTexture = tex;
        // The lock is released first so MakePixelPerfect can size the widget to the texture and
        // aspectRatio reflects the texture.
        _ProductImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        _ProductImage.MakePixelPerfect();

        // An 800x400 texture (ratio 2.0 ≥ 1.64) is pinned to width 420 and becomes 420x210. A
        // 300x300 texture is pinned to height 256 and becomes 256x256. Either way it fits inside
        // the box.
        if (_ProductImage.aspectRatio >= _Aspect)
        {
            _ProductImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            _ProductImage.width = (int)_itemWidth;
        }
        else
        {
            _ProductImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            _ProductImage.height = (int)_itemHeight;
        }
    }

    #region Effect
    /// <summary>
    /// 同组单选效果；当前选中商品名称显名为蓝色；之前选中的商品名称恢复黄色；选中商品添加边框；之前的边框恢复透明
    /// </summary>
    public void SelectEffct()
    {
        // 取消上一个item的选中效果
        // 在此之前就要如何何判断是不是自己，因为每个商品都可以被选择，默认选中第一个
        int i = _mProduct.Count;
        if (i > 0)
        {
            for (int j = 0; j < i; j++)
            {
                if (_mProduct[j]._Group == _Group)
                {
                    _mProduct[j]._Name.color = Manager.YellowText;
                    _mProduct[j]._Border.color = Manager.YellowText;
                    // Only the group's first entry is taken. If this tile was already selected, it
                    // is removed here and re-added below, ending blue.
                    _mProduct.RemoveAt(j);
                    _mProductIndex.RemoveAt(j);
                    break;
                }
            }
        }
        _Name.color = Manager.BlueText;
        _Border.color = Manager.BlueText;
        _mProduct.Add(this);
        _mProductIndex.Add(_index);
    }

    public void SelectEffct2()
    {
        // 取消上一个item的选中效果
        // 在此之前就要如何何判断是不是自己，因为每个商品都可以被选择，默认选中第一个
        int i = _mProduct.Count;
        if (i > 0)
        {
            for (int j = 0; j < i; j++)
            {
                if (_mProduct[j]._Group == _Group)
                {
                    _mProduct[j]._Name.color = Manager.YellowText;
                    _mProduct[j]._Border.gameObject.SetActive(false);
                    _mProduct.RemoveAt(j);
                    _mProductIndex.RemoveAt(j);
                    break;
                }
            }
        }
        _Name.color = Manager.BlueText;
        _Border.gameObject.SetActive(true);
        _mProduct.Add(this);
        _mProductIndex.Add(_index);
    }

    /// <summary>
    /// 滚动效果。上一项坐标与下一项坐标相同滚动一圈，判断item是否为被选中的那一项
    /// </summary>
    public void RollEffct(bool hasBorder = true)
    {
        // If the group has no entry, nothing changes. With a stored index of 5, a tile now showing
        // 5 turns blue and replaces the entry, while a tile showing 3 turns yellow.
        for (int i = 0; i < _mProduct.Count; i++)
        {
            if (_mProduct[i]._Group == _Group)
            {
                // Tiles are reused while scrolling, so the selection follows the stored index to
                // whichever tile now shows it, and that tile becomes the group's entry.
                if (_mProductIndex[i] == _index)
                {
                    _mProduct[i] = this;
                    _mProduct[i]._Name.color = Manager.BlueText;
                    // True recolours the border as SelectEffct does; false toggles the border
                    // object as SelectEffct2 does.
                    if (hasBorder)
                    {
                        _mProduct[i]._Border.color = Manager.BlueText;
                    }
                    else
                    {
                        _mProduct[i]._Border.gameObject.SetActive(true);
                    }
                    return;
                }
                else
                {
                    _Name.color = Manager.YellowText;
                    if (hasBorder)
                    {
                        _Border.color = Manager.YellowText;
                    }
                    else
                    {
                        _Border.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion

}
