/*
 * Shows one product tile in a scrolling list and keeps one highlighted tile per group.
 * SetProductInfo or SetProductInfo_256 first shows the name and a placeholder filling the item
 * box, then asks the model for a thumbnail asynchronously. When the thumbnail arrives, _InitImage
 * fits it inside the box by locking one side and records its aspect. Two static parallel lists,
 * shared by all Product tiles, hold each group's selected tile and the data index it showed. The
 * select methods replace that entry, RestSelectEffct2 drops it, and the RollEffct methods re-apply
 * it when a tile is refilled. Clicking the details object opens the details view for the current
 * model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.sytelor;

public class Product : MonoBehaviour
{
    [SerializeField] private UITexture _ProductImage;       // 产品图片
    [SerializeField] private UILabel _Name;                 // 产品名称
    [SerializeField] private UISprite _Border;    // 边框
    [SerializeField] private GameObject _OpenDetails;       // 产品详情
    /// <summary>
    /// Tiles with equal _Group share one selection entry in the static lists below.
    /// </summary>
    [SerializeField] private int _Group;                    // 组号，用于设置同一组的状态

    [SerializeField] private float _itemWidth = 420f;       // 项的宽度
    [SerializeField] private float _itemHeight = 256f;      // 项的高度
    private float _itemAspect;      // 项的比率

    private GoodsCommonItemModel _productModel;             // 模型
    /// <summary>
    /// Passed to the details view on click. It is reset to 1 for each new product, so a click
    /// before the thumbnail arrives sends 1.
    /// </summary>
    private float _productAspect = 1f;

    private int _index; // 当前项下标
    private static List<Product> _mProduct = new List<Product>();  // 同组共享，当前的模型项

    /// <summary>
    /// Entry i here and entry i in _mProduct always change together. Each select call removes at
    /// most one entry of its group before adding one, so a group holds one entry at most.
    /// </summary>
    private static List<int> _mProductIndex = new List<int>(); // 同组共享，当前模型下标

    #region Get&Set
    public UITexture ProductImage
    {
        get { return _ProductImage; }
        set { _ProductImage = value; }
    }
    public float Width
    {
        get { return _itemWidth; }
        set { _itemWidth = value; }
    }
    public float Height
    {
        get { return _itemHeight; }
        set { _itemHeight = value; }
    }
    public GoodsCommonItemModel ProductModel
    {
        get { return _productModel; }

    }
    #endregion
    /// <summary>
    /// Computed on first read and cached, so Width or Height set afterwards does not change the
    /// ratio used by _InitImage.
    /// </summary>
    private float _Aspect
    {
        get
        {
            if (_itemAspect == 0.0f)
            {
                _itemAspect = _itemWidth / _itemHeight;
            }
            return _itemAspect;
        }
    }

    #region get&set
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

    /// <summary>
    /// The lists are static, so destroying any one Product clears the selection of every group.
    /// </summary>
    void OnDestroy()
    {
        _mProduct.Clear();
        _mProductIndex.Clear();
    }

    #region 初始化
    void Start()
    {
        // The click handler is wired only when a details object is assigned; tiles without one
        // never open details.
        if (_OpenDetails != null)
        {
            UIEventListener.Get(_OpenDetails).onClick += _OpenProductInfo;
        }
    }

    /// <summary>
    /// 页面初始化  产品页
    /// </summary>
    public void SetProductInfo(GoodsCommonItemModel productModel, int index)
    {
        _InitInfo(productModel, index);
        // The callback may run after the tile has been given another product; that late image is
        // dropped so it does not replace the newer one.
        productModel.GetThumbnail(image =>
        {
            if (_productModel != productModel)
            {
                return;
            }
            if (image == null)
            {
                Debug.Log("未下载到产品！");
                return;
            }
            _InitImage(image);
        });
    }

    public void SetProductInfo_256(GoodsCommonItemModel productModel, int index)
    {
        _InitInfo(productModel, index);
        // Same flow as SetProductInfo, but the image comes from GetThumbnail_256.
        productModel.GetThumbnail_256(image =>
        {
            if (_productModel != productModel)
            {
                return;
            }
            if (image == null)
            {
                Debug.Log("未下载到产品！");
                return;
            }
            _InitImage(image);
        });
    }

    // 初始化基本信息，得到名字、纹理宽高、初始化画布位置、针对下载图之前的缩略图布局
    private void _InitInfo(GoodsCommonItemModel productModel, int index)
    {
        _productModel = productModel;
        _productAspect = 1f;
        _Name.text = productModel.goods_name;
        _index = index;
        // The placeholder fills the whole item box (420x256 by default) with no aspect lock until
        // a thumbnail replaces it.
        _ProductImage.mainTexture = Manager.DefaultImage;
        _ProductImage.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        _ProductImage.width = (int)_itemWidth;
        _ProductImage.height = (int)_itemHeight;
    }

    // 针对下载下来的图片进行布局填充
    private void _InitImage(Texture image)
    {
        _ProductImage.mainTexture = image;
        _ProductImage.MakePixelPerfect();
        // MakePixelPerfect sizes the widget to the image, so this is the image's own ratio. A
        // 600x600 image gives 1 < 1.64, is pinned to height 256 and becomes 256x256.
        _productAspect = _ProductImage.aspectRatio;

        if (_productAspect >= _Aspect) // 铺满承载图的宽度之后，高度一定不大于承载图基准高度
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
    #endregion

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
                    // Deselects the group's previous tile: white name, hidden border. Only the
                    // first matching entry is removed, and both lists lose the same position.
                    _mProduct[j]._Name.color = Color.white;
                    _mProduct[j]._Border.gameObject.SetActive(false);
                    _mProduct.RemoveAt(j);
                    _mProductIndex.RemoveAt(j);
                    break;
                }
            }
        }
        _Name.color = Manager.SelectColor;
        _Border.gameObject.SetActive(true);
        _mProduct.Add(this);
        _mProductIndex.Add(_index);
    }

    /// <summary>
    /// 同组单选效果；当前选中商品添加边框；之前的边框恢复透明
    /// </summary>
    public void SelectEffct2()
    {
        // 取消上一个item的选中效果
        // 在此之前就要如何何判断是不是自己，因为每个商品都可以被选择，默认选中第一个
        int i = _mProduct.Count;
        // Moves only the border; name colours are left untouched.
        if (i > 0)
        {
            for (int j = 0; j < i; j++)
            {
                if (_mProduct[j]._Group == _Group)
                {
                    _mProduct[j]._Border.gameObject.SetActive(false);
                    _mProduct.RemoveAt(j);
                    _mProductIndex.RemoveAt(j);
                    break;
                }
            }
        }
        _Border.gameObject.SetActive(true);
        _mProduct.Add(this);
        _mProductIndex.Add(_index);
    }

    /// <summary>
    /// Hides the group's selected border and removes its entry without adding one. The RollEffct
    /// methods then find no entry for the group and change nothing.
    /// </summary>
    public void RestSelectEffct2()
    {
        int i = _mProduct.Count;
        if (i > 0)
        {
            for (int j = 0; j < i; j++)
            {
                if (_mProduct[j]._Group == _Group)
                {
                    _mProduct[j]._Border.gameObject.SetActive(false);
                    _mProduct.RemoveAt(j);
                    _mProductIndex.RemoveAt(j);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 滚动效果。上一项坐标与下一项坐标相同滚动一圈，判断item是否为被选中的那一项
    /// </summary>
    public void RollEffct(bool hasBorder = true)
    {
        // If the group has no entry, nothing changes. With a stored index of 5, a tile now showing
        // 5 takes SelectColor and replaces the entry, while a tile showing 3 gets Color51. Hence
        // hasBorder: true recolours the border, false toggles the border object.
        for (int i = 0; i < _mProduct.Count; i++)
        {
            if (_mProduct[i]._Group == _Group)
            {
                // Tiles are reused while scrolling, so the selection follows the stored index to
                // whichever tile now shows it, and that tile becomes the group's entry.
                if (_mProductIndex[i] == _index)
                {
                    _mProduct[i] = this;
                    _mProduct[i]._Name.color = Manager.SelectColor;
                    if (hasBorder)
                    {
                        _mProduct[i]._Border.color = Manager.MainColor;
                    }
                    else
                    {
                        _mProduct[i]._Border.gameObject.SetActive(true);
                    }
                    return;
                }
                else
                {
                    _Name.color = Manager.Color51;
                    if (hasBorder)
                    {
                        _Border.color = Color.white;
                    }
                    else
                    {
                        _Border.gameObject.SetActive(false);
                    }
                }
            }
        }
    }


    /// <summary>
    /// 滚动效果。上一项坐标与下一项坐标相同滚动一圈，判断item是否为被选中的那一项
    /// </summary>
    public void RollEffct1(bool hasBorder = true)
    {
        // Same matching as RollEffct but touches only the border, using SelectColor for the
        // selected one and white otherwise.
        for (int i = 0; i < _mProduct.Count; i++)
        {
            if (_mProduct[i]._Group == _Group)
            {
                if (_mProductIndex[i] == _index)
                {
                    _mProduct[i] = this;
                    if (hasBorder)
                    {
                        _mProduct[i]._Border.color = Manager.SelectColor;
                    }
                    else
                    {
                        _mProduct[i]._Border.gameObject.SetActive(true);
                    }
                    return;
                }
                else
                {
                    if (hasBorder)
                    {
                        _Border.color = Color.white;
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

    private void _OpenProductInfo(GameObject g)
    {
        // The details view gets the model, the recorded aspect and a callback that shows PaveView
        // again, while PaveView is hidden right after the details view opens.
        ProductDetailsViewModel productDetails =
            ViewManager.ShowView(ViewName.ProductDetails).GetComponent<ProductDetailsViewModel>();
        productDetails.SetProductInfo(_productModel, _productAspect, () =>
        {
            ViewManager.ShowView(ViewName.PaveView);
        });
        ViewManager.HideView(ViewName.PaveView);
    }
}
