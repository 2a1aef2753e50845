/*
 * Shows the honor-certificate list. On start it asks ModelInfo for the resource categories and
 * takes the first subcategory of the first category. It then fetches that subcategory's items
 * through ModelManager and gives the item count and the per-item callbacks to a recycling
 * WrapContent. Each pooled item object is mapped to its PictureInfo and to the data index it
 * currently shows, so late thumbnails and clicks resolve to the right record. A click starts a
 * zoom; the zoom's completion callback then fills BigImageList with the saved list, the index and
 * a callback that finds the matching pooled item again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.sytelor;

/// <summary>
/// 荣誉证书视图
/// </summary>
public class CertificateViewModel : MonoBehaviour
{
    [SerializeField] private UIPanel _CateGroup;

    //*******************  荣誉证书 数据  *********
    [Header("--------------- 荣誉证书数据 ----------------")]
    [SerializeField] private WrapContent _cateList;//证书滚动列表控件
    /// <summary>
    /// Holds the list last passed to _GetData, which is null when no data arrived; the big-image
    /// view receives this same list reference.
    /// </summary>
    private List<CompanyResourceItemModel> _cateDataList = new List<CompanyResourceItemModel>();
    /// <summary>
    /// Maps each pooled item object to its PictureInfo and is filled by the add-component callback;
    /// Dictionary.Add throws if the same object is registered twice.
    /// </summary>
    private Dictionary<GameObject, PictureInfo> _cateItemList = new Dictionary<GameObject, PictureInfo>();
    /// <summary>
    /// Written by _SetItemInfo and read by _ClickCate, so an item must be bound to data before a
    /// click on it can be handled.
    /// </summary>
    private Dictionary<GameObject, int> _itemIndex = new Dictionary<GameObject, int>();//item 当前绑定的数据下标
    private CompanyResourceCategoryItemModel _cateCategoryModel;

    /// <summary>
    /// Panel of BigImageView, cached on the first open; it is disabled while zooming and enabled
    /// again in _CreatBigImageListView.
    /// </summary>
    private UIPanel _bigPictureListPanel;
    /// <summary>
    /// These four fields hold the arguments of the last _OpenBigPictureList call until the zoom
    /// callback passes them to BigImageList.
    /// </summary>
    private List<CompanyResourceItemModel> dataList1;
    private int index1;
    private BackTransDel backToMinList1;
    private UITexture uiTexture1;

    void Start()
    {
        Control_Cate.LastView = _CateGroup.transform.parent.GetComponent<Control_Cate>();
        Start_Data();
    }

    //********************* 数据 *********************    
    void Start_Data()
    {
        ModelInfo.GetCompanyResourceCategory(keyValue =>
        {
            bool result = keyValue.Key;
            CompanyResourceCategoryResponseModel responseModel = keyValue.Value;
            // Every link down to list[0].subcategories[0] is checked; if any is missing or empty,
            // the else branch shows the no-data toast and an empty list instead of fetching items.
            if (result && responseModel != null && responseModel.list != null && responseModel.list.Count!=0 && responseModel.list[0].subcategories!=null && responseModel.list[0].subcategories.Count!=0)
            {

                _cateCategoryModel = responseModel.list[0].subcategories[0];

                _InstCate();
            }
            else
            {
                _GetCateData(null);
            }
        },false);
    }

    #region  荣誉证书
    private void _InstCate()
    {
        _InstListInfo(0, _cateCategoryModel, _GetCateData);
    }
    /// <summary>
    /// 设置 荣誉证书 列表
    /// </summary>
    /// <param name="t"></param>
    /// <param name="i"></param>
    private void _CateInfo(Transform t, int i)
    {
        _SetItemInfo(_cateItemList, _cateDataList, t.gameObject, i);
    }
    /// <summary>
    /// 给 荣誉证书 列表 添加 PictureInfo组件
    /// </summary>
    /// <param name="g"></param>
    private void _CateItemListAddComponent(GameObject g)
    {
        _cateItemList.Add(g, g.GetComponent<PictureInfo>());
    }

    /// <summary>
    /// 点击 荣誉证书
    /// </summary>
    /// <param name="g"></param>
    private void _ClickCate(GameObject g)
    {
        PictureInfo p = g.GetComponent<PictureInfo>();
        p.SetBorderColor();
        // _itemIndex[g] is the data index set by _SetItemInfo, not the item's slot in the pool.
        _OpenBigPictureList(p.UITex, g.transform, _itemIndex[g], ref _cateDataList, _BackToCateList);
    }
    #endregion  荣誉证书


    private void _InstListInfo(int listIndex, CompanyResourceCategoryItemModel dataCategory, Action<List<CompanyResourceItemModel>> listData)
    {
        ModelInfo.GetCompanyResource(keyValue =>
        {
            bool result = keyValue.Key;
            CompanyResourceResponseModel responseModel = keyValue.Value;

            // These failure branches only log; _GetCateData is not called, so no toast appears and
            // the list keeps what it showed before.
            if (!result || responseModel == null)
            {
                Debug.Log("企业资源没有！");
                return;
            }
            else if (responseModel.list == null || responseModel.list.Count == 0 || responseModel.list[listIndex] == null || responseModel.list[listIndex].resource_list == null || responseModel.list[listIndex].resource_list.Count == 0)
            {
                Debug.Log("ModelInfo.GetCompanyResource的" + listIndex + "没有数据");
                return;
            }

            if (dataCategory == null)
            {
                Debug.Log(dataCategory + " 分类没有数据！");
                return;
            }
            ModelManager.GetCompanyResourceData(dataCategory, (list) =>
            {
                listData(list);
            });

        }, false);
    }

    /// <summary>
    /// 获取荣誉证书数据
    /// </summary>
    /// <param name="list"></param>
    private void _GetCateData(List<CompanyResourceItemModel> list)
    {
        // _cateDataList is passed by ref so _GetData replaces the field itself.
        _GetData(list, ref _cateDataList, _cateList, _CateInfo, _ClickCate, _CateItemListAddComponent);
    }
    /// <summary>
    /// 获取数据执行方法
    /// </summary>
    /// <param name="list"></param>
    /// <param name="scrollingList"></param>
    /// <param name="setItemInfo"></param>
    /// <param name="clickEvent"></param>
    /// <param name="addComponent"></param>
    private void _GetData(List<CompanyResourceItemModel> list, ref List<CompanyResourceItemModel> recoderData, WrapContent scrollingList, Action<Transform, int> setItemInfo, UIEventListener.VoidDelegate clickEvent, Action<GameObject> addComponent)
    {
        int listCount = 0;
        // Null and empty input both give a count of 0, and the toast explains the empty list; the
        // list is stored even when it is null.
        if (list == null || list.Count < 1)
        {
            listCount = 0;
            PopupsManager.ShowToast("荣誉证书没有数据！", 2f);
        }
        else
        {
            listCount = list.Count;
        }
        recoderData = list;
        scrollingList.SetItemInfo(listCount, setItemInfo, clickEvent, addComponent, false);
    }

    /// <summary>
    /// 设置列表信息
    /// </summary>
    /// <param name="itemList"></param>
    /// <param name="listData"></param>
    /// <param name="item"></param>
    /// <param name="index"></param>
    private void _SetItemInfo(Dictionary<GameObject, PictureInfo> itemList, List<CompanyResourceItemModel> listData, GameObject item, int index)
    {
        // The item must already have been added by the add-component callback, or this lookup
        // throws.
        PictureInfo info = itemList[item];
        // The index is recorded before the asynchronous thumbnail request, so the check in its
        // callback can tell whether the item was rebound in the meantime.
        _itemIndex[item] = index;
        // Clears the previous picture at once, so a recycled item doesn't show the old record's
        // thumbnail while the new one loads.
        info.LoadDefaultImage();
        listData[index].GetThumbnail((image) =>
        {
            // A late callback for an index the recycled item no longer shows is dropped.
            if (_itemIndex[item] != index)
            {
                return;
            }
            if (image == null)
            {
                image = Manager.DefaultImage;
            }
            info.SetPictureInfo(image, listData[index].name, index);
        });
        // Runs right away and does not wait for the thumbnail.
        info.RollEffct();
    }

    /// <summary>
    /// 打开 大图浏览
    /// </summary>
    /// <param name="uiTexture"></param>
    /// <param name="t"></param>
    /// <param name="index"></param>
    /// <param name="dataList">数据列表</param>
    /// <param name="backToMinList">关闭返回 代理方法</param>
    private void _OpenBigPictureList(UITexture uiTexture, Transform t, int index, ref List<CompanyResourceItemModel> dataList, BackTransDel backToMinList)
    {
        Transform go = ViewManager.ShowView(ViewName.PictureZoomView);
        PictureZoomView zoom = go.GetComponent<PictureZoomView>();
        // _CreatBigImageListView runs as the zoom's completion callback and reads
        // _bigPictureListPanel and the fields set at the end of this method, so it must run later,
        // not inside this call.
        zoom.OnImageZoom(uiTexture, t, _CreatBigImageListView, () => { });
        Transform go1 = ViewManager.ShowView(ViewName.BigImageView);
        if (_bigPictureListPanel == null)
        {
            _bigPictureListPanel = go1.GetComponent<UIPanel>();
        }
        _bigPictureListPanel.enabled = false;
        BigImageList.Instance.BigPictureListPanel.enabled = false;

        // The ref parameter is only read; the field takes the same list reference, so reassigning
        // _cateDataList later does not change it.
        dataList1 = dataList;
        index1 = index;
        backToMinList1 = backToMinList;
        uiTexture1 = uiTexture;
    }

    private Transform _BackToCateList(int index)
    {
        return _BackToList(index, _cateList, _cateItemList);
    }

    /// <summary>
    /// 返回滚动列表的包装方法
    /// </summary>
    /// <param name="index"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    private Transform _BackToList(int index, WrapContent list, Dictionary<GameObject, PictureInfo> listDic)
    {
        // WrapContent reuses a fixed pool, so a data index maps to a slot by modulo: with 5 pooled
        // items, index 12 resolves to ItemList[2].
        Transform t = list.ItemList[index % list.ItemList.Count];
        list.BackToList(index, t);
        // Throws if the slot's object was never registered in listDic.
        listDic[(t.gameObject)].SetBorderColor();
        return t;
    }

    /// <summary>
    /// 创建大图浏览视图
    /// </summary>
    private void _CreatBigImageListView()
    {
        _bigPictureListPanel.enabled = true;
        BigImageList.Instance.BigPictureListPanel.enabled = true;

        BigImageList.Instance.SetListData(ref dataList1, index1, backToMinList1, () => { ViewManager.HideView(ViewName.PictureZoomView); PopupsManager.Close(); }, uiTexture1);
    }
}
