/*
 * Drives a three-level product category browser and the product grid beside it. Start loads the
 * top-level categories and, after a delay, every product; clicking a category loads its products
 * and, when it has children, slides the shared `_SeriesTween` to reveal the next level's list.
 * Each level keeps a data list read by index and a map from pooled item object to its
 * `ProductSeries`, which `WrapContent` reaches through the add, info and click callbacks passed to
 * `SetItemInfo`. Category, search and favourites each replace `_productDataList`, rebind
 * `_ProductList` and cancel the pending full load. `_backLastSeriesDel` holds the step the back
 * button performs, and `_ColoseParent` holds the list hidden when the tween finishes.
 */
using UnityEngine;
using com.sytelor;
using System;
using System.Collections.Generic;

public class ProductContainerViewModel : MonoBehaviour
{
    #region Product

    /// <summary>
    /// Shows the name of the category one level above the visible list, or a fixed root title once
    /// the view is back at the first level.
    /// </summary>
    [HeaderAttribute("------------ 产品中心UI控制 -------------")]
    [SerializeField]
    UILabel _LastSeriesName;
    /// <summary>
    /// The item last clicked at each level; going back clears its highlight, and the first-level
    /// one supplies the title when returning from the third level to the second.
    /// </summary>
    private ProductSeries _lastFirstSeries;
    private ProductSeries _lastSecendSeries;
    private ProductSeries _lastThirdSeries;
    [SerializeField]
    UILabel _currentSeriesName;
    [SerializeField]
    WrapContent _FirstList;
    [SerializeField]
    WrapContent _SecendList;
    [SerializeField]
    WrapContent _ThirdList;
    [SerializeField]
    WrapContent _ProductList;
    [SerializeField]
    TweenPosition _SeriesTween;
    [SerializeField]
    UnityEngine.GameObject _openMeun;
    [SerializeField]
    ProductContainerView_Menu _menu;
    [SerializeField]
    UnityEngine.GameObject _sync;
    [SerializeField]
    UIPanel _SecendSeriesPanel;
    [SerializeField]
    UIPanel _ThirdSeriesPanel;
    [SerializeField]
    UnityEngine.GameObject _backLastSeries;
    [SerializeField]
    UnityEngine.GameObject _syncFg;
    [SerializeField]
    UnityEngine.GameObject _waiting;
    [SerializeField]
    UIInput _search;
    [SerializeField]
    UILabel _favorite;

    /// <summary>
    /// Each level pairs a data list, indexed in its info callback, with a map filled only by its
    /// `_Add...Component` callback; info and click lookups throw `KeyNotFoundException` for an
    /// object that was never registered.
    /// </summary>
    List<GoodsClassItemModel> _firstSeriesList = new List<GoodsClassItemModel>();
    Dictionary<GameObject, ProductSeries> _firstSeriesItemList = new Dictionary<GameObject, ProductSeries>();
    List<GoodsClassItemModel> _secendSeriesList = new List<GoodsClassItemModel>();
    Dictionary<GameObject, ProductSeries> _secendSeriesItemList = new Dictionary<GameObject, ProductSeries>();
    List<GoodsClassItemModel> _thirdSeriesDataList = new List<GoodsClassItemModel>();
    Dictionary<GameObject, ProductSeries> _thirdProductSeries = new Dictionary<GameObject, ProductSeries>();

    List<GoodsCommonItemModel> _productDataList = new List<GoodsCommonItemModel>();
    Dictionary<GameObject, Product> _productItemList = new Dictionary<GameObject, Product>();

    GameObject _FirstParent;
    GameObject _SecendParent;
    GameObject _ThirdParent;
    GameObject _ColoseParent;

    /// <summary>
    /// Tween x positions: 0 shows the first level, -230 the second and -460 the third, so each
    /// level sits 230 units right of the previous one.
    /// </summary>
    Vector3 _SecendPos = new Vector3(-230, 0, 0);
    Vector3 _ThirdPos = new Vector3(-460, 0, 0);

    /// <summary>
    /// Run by the back button; the click and back handlers reassign it so each press steps back one
    /// level.
    /// </summary>
    Action _backLastSeriesDel;

    /// <summary>
    /// Set in `Awake` and cleared in `OnDestroy`, so it refers to the most recently awoken instance
    /// while that instance exists.
    /// </summary>
    public static ProductContainerViewModel Instance;

    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        _currentSeriesName.text = "全部";
        // Must run before `_InstFirstSeries` so the parent references and the tween finish handler
        // exist before any category click.
        _Start_UIControl();

        EventDelegate.Add(_search.onChange, _OnSeach);
        UIEventListener.Get(_favorite.gameObject).onClick += _OnFavorite;
        // Entering the search box drops the favourites highlight, since the search replaces the
        // favourites list.
        UIEventListener.Get(_search.gameObject).onClick += g =>
        {
            _RestFavorite();
        };
        UIEventListener.Get(_openMeun).onClick += g =>
        {
            _menu.OpenMenuGroup();
        };
        UIEventListener.Get(_sync.gameObject).onClick += _OnSync;
        _InstFirstSeries();
        // Delayed by 5 seconds; a category, search or favourites chosen before then cancels it, so
        // the full list does not replace their products.
        Invoke("_InstAllProduct", 5);
    }
    /// <summary>
    /// Shows the sync overlay until `ModelManager.OnSync` calls back, then reloads the current
    /// list.
    /// </summary>
    void _OnSync(GameObject g)
    {
        _syncFg.SetActive(true);
        ModelManager.OnSync(() =>
        {
            _syncFg.SetActive(false);
            _RefreshProductList();
        });
    }
    void _RefreshProductList()
    {
        // `_currentSeries` is set on every category click and never cleared, so once any category
        // has been chosen a sync reloads it even if search or favourite results are showing.
        if (_currentSeries != null)
        {
            _InstProduct(_currentSeries);
        }
        else
        {
            _InstAllProduct();
        }
    }

    void _InstAllProduct()
    {
        ModelManager.GetAllProducts(productList =>
        {
            // On a null or empty result, shows a toast, hides the waiting overlay and leaves the
            // previously bound list in place.
            if (productList == null || productList.Count < 1)
            {
                PopupsManager.ShowToast("没有获取到产品，请看看后台数据，或者点击其他系列看看。", 2);
                _waiting.SetActive(false);
                return;
            }
            _InstProduct(productList);
        });

    }

    #region Product Series
    /// <summary>
    /// Shows the waiting overlay; only the product-loading paths hide it again, not this method.
    /// </summary>
    void _InstFirstSeries()
    {
        _waiting.SetActive(true);
        ModelInfo.GetGoodsClass(keyValue =>
        {
            bool result = keyValue.Key;
            GoodsClassResponseModel responseModel = keyValue.Value;
            // On failure, logs the error and binds nothing, so the first-level list stays empty.
            if (!result || responseModel == null)
            {
                Debug.LogError("第一级系列为空！");
                return;
            }
            _firstSeriesList = responseModel.list;
            // Passes the count plus three callbacks: fill an item for an index, handle a click,
            // and register a newly created item object.
            _FirstList.SetItemInfo(_firstSeriesList.Count, FirstSeriesInfo, _ClickFirstSeries, _AddFirstSeriesComponent);
            _FirstList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        });
    }
    /// <summary>
    /// Called by `_FirstList` with a pooled item and the data index it now shows; `i` indexes
    /// `_firstSeriesList`.
    /// </summary>
    public void FirstSeriesInfo(Transform t, int i)
    {
        ProductSeries seriesComponent = _firstSeriesItemList[t.gameObject];

        // A null value here means the item had no `ProductSeries` component when
        // `_AddFirstSeriesComponent` registered it.
        if (seriesComponent == null)
        {
            Debug.LogError("没有添加 ItemInfo 组件");
            return;
        }

        seriesComponent.SetSeriesInfo1(_firstSeriesList[i], _firstSeriesList[i].stc_children, i);
    }
    void _AddFirstSeriesComponent(GameObject g)
    {
        _firstSeriesItemList.Add(g, g.GetComponent<ProductSeries>());
    }
    /// <summary>
    /// A click always loads that category's products; the slide to the second level happens only
    /// when the category has a child list.
    /// </summary>
    void _ClickFirstSeries(GameObject g)
    {
        ProductSeries productSeries = _firstSeriesItemList[g];
        productSeries.SelectEffct1();
        _currentSeriesName.text = productSeries.Name.text;

        _InstProduct(productSeries.SeriesModel);

        if (productSeries._ChildList == null)
        {
            return;
        }

        // Slides from 0 to -230; the second list is activated now and the first is hidden in
        // `_FinishTween`.
        _SeriesTweenPlay(Vector3.zero, _SecendPos, _FirstParent, _SecendParent);

        // Resets the panel offset and clip so the new second-level list starts at its top, not at
        // the previous scroll position.
        _SecendSeriesPanel.transform.localPosition = Vector3.zero;
        _SecendSeriesPanel.clipOffset = Vector2.zero;

        _LastSeriesName.text = productSeries.Name.text;
        _lastFirstSeries = productSeries;
        _backLastSeriesDel = _BackFirstSeries;
        _backLastSeries.transform.parent.gameObject.SetActive(true);

        _secendSeriesList = productSeries._ChildList;
        _SecendList.SetItemInfo(productSeries._ChildList.Count, SecendSeriesInfo, _ClickSecendSeries, _AddSecendSeriesComponent);
        _SecendList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    void _AddSecendSeriesComponent(GameObject g)
    {
        _secendSeriesItemList.Add(g, g.GetComponent<ProductSeries>());
    }
    public void SecendSeriesInfo(Transform t, int i)
    {
        ProductSeries seriesComponent = _secendSeriesItemList[t.gameObject];

        if (seriesComponent == null)
        {
            Debug.LogError("没有添加 ItemInfo 组件");
            return;
        }

        seriesComponent.SetSeriesInfo1(_secendSeriesList[i], _secendSeriesList[i].stc_children, i);
    }
    /// <summary>
    /// Mirrors `_ClickFirstSeries` one level deeper (-230 to -460); the back button container is
    /// left as it is, having been shown by the first-level click that filled this list.
    /// </summary>
    void _ClickSecendSeries(GameObject g)
    {
        ProductSeries productSeries = _secendSeriesItemList[g];

        productSeries.SelectEffct1();
        _currentSeriesName.text = productSeries.Name.text;
        _InstProduct(productSeries.SeriesModel);

        if (productSeries._ChildList == null)
        {
            return;
        }

        _SeriesTweenPlay(_SecendPos, _ThirdPos, _SecendParent, _ThirdParent);

        _ThirdSeriesPanel.transform.localPosition = Vector3.zero;
        _ThirdSeriesPanel.clipOffset = Vector2.zero;

        _LastSeriesName.text = productSeries.Name.text;
        _lastSecendSeries = productSeries;
        // The back button now returns from the third level to the second.
        _backLastSeriesDel = _BackSecendSeries;

        _thirdSeriesDataList = productSeries._ChildList;
        _ThirdList.SetItemInfo(productSeries._ChildList.Count, ThirdSeriesInfo, _ClickThirdSeries, _AddThirdSeriesComponent);
        _ThirdList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    void _AddThirdSeriesComponent(GameObject g)
    {
        _thirdProductSeries.Add(g, g.GetComponent<ProductSeries>());
    }
    public void ThirdSeriesInfo(Transform t, int i)
    {
        ProductSeries seriesComponent = _thirdProductSeries[t.gameObject];

        if (seriesComponent == null)
        {
            Debug.LogError("没有添加 ItemInfo 组件");
            return;
        }

        seriesComponent.SetSeriesInfo1(_thirdSeriesDataList[i], _thirdSeriesDataList[i].stc_children, i);
    }
    /// <summary>
    /// The third level is the last one: `from` and `to` are both -460, so nothing slides, and the
    /// null closing parent means the tween finish hides nothing.
    /// </summary>
    void _ClickThirdSeries(GameObject g)
    {
        ProductSeries productSeries = _thirdProductSeries[g];
        _currentSeriesName.text = productSeries.Name.text;
        _InstProduct(productSeries.SeriesModel);
        _SeriesTweenPlay(_ThirdPos, _ThirdPos, null, _ThirdParent);
        productSeries.SelectEffct1();
        _lastThirdSeries = productSeries;
    }
    #endregion

    GoodsClassItemModel _currentSeries;
    /// <summary>
    /// Loads one category: cancels the delayed full load, clears search and the favourites
    /// highlight, records the category for sync, and requests its products asynchronously; the
    /// result arrives in the list overload below.
    /// </summary>
    void _InstProduct(GoodsClassItemModel seriesModel)
    {
        CancelInvoke("_InstAllProduct");
        _ClearSearch();
        _RestFavorite();
        _currentSeries = seriesModel;
        ModelManager.GetCategoryProducts(seriesModel, _InstProduct);
    }

    /// <summary>
    /// A null result shows a toast; an empty list still binds with a count of 0, unlike
    /// `_InstAllProduct`, which shows a toast for empty results.
    /// </summary>
    void _InstProduct(List<GoodsCommonItemModel> productList)
    {
        if (null == productList)
        {
            PopupsManager.ShowToast("请求不到产品数据，请检查网络或者查看后台数据！", 2);
            _waiting.SetActive(false);
            return;
        }

        _productDataList = productList;
        _ProductList.SetItemInfo(_productDataList.Count, ProductInfo, _ClickProduct, _AddProductComponent);
        // Resets the scrolled position after rebinding, so the new results start at the top.
        _ProductList.RestListTrans();
        _waiting.SetActive(false);
    }
    public void ProductInfo(Transform t, int i)
    {
        Product productInfo = _productItemList[t.gameObject];

        if (productInfo == null)
        {
            Debug.LogError("没有添加 ItemInfo 组件");
            return;
        }

        // Every bound item also plays its roll effect, including items reused while scrolling.
        productInfo.SetProductInfo_256(_productDataList[i], i);
        productInfo.RollEffct(true);

    }
    void _AddProductComponent(GameObject g)
    {
        _productItemList.Add(g, g.GetComponent<Product>());
    }
    /// <summary>
    /// Hides this view and opens the details view with the item's model and image aspect ratio; the
    /// callback shows this view again on return.
    /// </summary>
    void _ClickProduct(GameObject g)
    {
        Product product = _productItemList[g];
        product.SelectEffct();

        ViewManager.HideView(ViewName.ProductContainerView);
        ProductDetailsViewModel productDetailsView = ViewManager.ShowView(ViewName.ProductDetails).GetComponent<ProductDetailsViewModel>();

        productDetailsView.SetProductInfo(_productItemList[g].ProductModel, _productItemList[g].ProductImage.aspectRatio, () =>
        {
            ViewManager.ShowView(ViewName.ProductContainerView);
        });
    }
    #endregion

    /// <summary>
    /// Skipped while `_ClearSearch` empties the box, because setting the value fires `onChange`;
    /// any user edit, including deleting all text, starts a search over all products.
    /// </summary>
    void _OnSeach()
    {
        if (_isClearSearch)
        {
            return;
        }
        CancelInvoke("_InstAllProduct");
        ModelManager.GetSearchInAllProducts(_search.value, productList =>
        {
            _productDataList = productList;
            _ProductList.SetItemInfo(_productDataList.Count, ProductInfo, _ClickProduct, _AddProductComponent);
            _ProductList.RestListTrans();
        });
    }
    /// <summary>
    /// True only during the programmatic clear in `_ClearSearch`.
    /// </summary>
    bool _isClearSearch;
    void _ClearSearch()
    {
        // An already empty box is left untouched, so no change event fires.
        if (string.IsNullOrEmpty(_search.value))
        {
            return;
        }
        _isClearSearch = true;
        _search.value = string.Empty;
        _isClearSearch = false;
    }
    /// <summary>
    /// Highlights favourites, cancels the full load and clears the search; a null or empty result
    /// calls `NoData` and leaves `_productDataList` as it was.
    /// </summary>
    void _OnFavorite(GameObject g)
    {
        _favorite.color = Manager.SelectColor;
        CancelInvoke("_InstAllProduct");
        _ClearSearch();
        Debug.Log("实例化收藏的产品");
        ModelManager.GetFavoriteProducts(productList =>
        {
            if (null == productList || productList.Count < 1)
            {
                _ProductList.NoData();
                return;
            }
            _productDataList = productList;
            _ProductList.SetItemInfo(_productDataList.Count, ProductInfo, _ClickProduct, _AddProductComponent);
            _ProductList.RestListTrans();
        });
    }
    void _RestFavorite()
    {
        _favorite.color = Manager.MainColor;
    }

    /// <summary>
    /// Caches the three list objects as slide parents and wires the tween finish and back click
    /// handlers.
    /// </summary>
    void _Start_UIControl()
    {
        _FirstParent = _FirstList.gameObject;
        _SecendParent = _SecendList.gameObject;
        _ThirdParent = _ThirdList.gameObject;
        EventDelegate.Add(_SeriesTween.onFinished, _FinishTween);
        UIEventListener.Get(_backLastSeries).onClick += _BackLastSeries;
    }

    /// <summary>
    /// The opening list is activated at the start so it is visible while sliding; the closing list
    /// is hidden in `_FinishTween`. Because the tween is shared, a slide started before the
    /// previous one finishes replaces `_ColoseParent`.
    /// </summary>
    void _SeriesTweenPlay(Vector3 from, Vector3 to, GameObject coloseParent, GameObject openParent)
    {
        openParent.SetActive(true);
        _ColoseParent = coloseParent;
        _SeriesTween.from = from;
        _SeriesTween.to = to;
        _SeriesTween.ResetToBeginning();
        _SeriesTween.Play(true);
    }
    void _FinishTween()
    {
        if (_ColoseParent != null)
        {
            _ColoseParent.SetActive(false);
        }
    }
    void _BackLastSeries(GameObject g)
    {
        if (_backLastSeriesDel != null)
        {
            _backLastSeriesDel();
        }
    }
    /// <summary>
    /// After returning to the first level, the back action is replaced by one that only resets the
    /// title, so further presses move nothing. The third list is hidden at once and the second list
    /// after the tween.
    /// </summary>
    void _BackFirstSeries()
    {
        _backLastSeriesDel = () =>
        {
            _LastSeriesName.text = "产品系列";
        };
        _LastSeriesName.text = "产品系列";
        _SeriesTween.from = _SecendPos;
        _SeriesTween.to = Vector3.zero;
        _SeriesTween.ResetToBeginning();
        _SeriesTween.Play(true);
        _FirstParent.SetActive(true);
        _ColoseParent = _SecendParent;
        if (_lastSecendSeries != null)
        {
            _lastSecendSeries.RestSelectEffct1();
        }
        if (_ThirdParent.activeSelf)
        {
            _ThirdParent.SetActive(false);
        }
        // On mobile the back button container stays visible; elsewhere it is hidden at the first
        // level.
        if (!Manager.IsMobile)
        {
            _backLastSeries.transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Steps from the third level back to the second, and sets the next back press to go to the
    /// first level.
    /// </summary>
    void _BackSecendSeries()
    {
        _backLastSeriesDel = _BackFirstSeries;
        _SeriesTween.from = _ThirdPos;
        _SeriesTween.to = _SecendPos;
        _SeriesTween.ResetToBeginning();
        _SeriesTween.Play(true);
        _SecendParent.SetActive(true);
        _ColoseParent = _ThirdParent;

        if (_lastThirdSeries != null)
        {
            _lastThirdSeries.RestSelectEffct1();
        }
        // `_lastFirstSeries` is set by the first-level click that opened the second level, which
        // must happen before the third level can be reached.
        _LastSeriesName.text = _lastFirstSeries.Name.text;
    }
}
