/*
 * Fetches the company resource categories, loads the items of the third category (list index 2)
 * and shows them in a WrapContent list of picture items. Each bind records the item's data index
 * in _itemIndex before an asynchronous thumbnail load, and a callback that finds a different index
 * has arrived too late and is ignored. A click highlights the item, starts the zoom view from its
 * texture and disables the big-image panels during the transition. The zoom view's callback then
 * re-enables the panels and passes the stored list, index and back callback to BigImageList. The
 * back callback turns a data index into the matching list item and highlights it.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualificationsViewModel : MonoBehaviour
{
    /// <summary>
    /// 施工资质
    /// </summary>
    [SerializeField]
    WrapContent _panoramicList;

    /// <summary>
    /// Set as a whole by _InitListItem and left null when nothing was fetched, in which case the
    /// list gets a count of 0.
    /// </summary>
    List<com.sytelor.CompanyResourceItemModel> _qualificationsData = new List<com.sytelor.CompanyResourceItemModel>();
    /// <summary>
    /// One entry per item object, added through the callback given to SetItemInfo; a duplicate
    /// object would make Add throw.
    /// </summary>
    Dictionary<GameObject, PictureInfo> _qualificationsItemList = new Dictionary<GameObject, PictureInfo>();
    /// <summary>
    /// Rewritten on each bind, so it always holds the most recent data index of an item object.
    /// </summary>
    Dictionary<GameObject, int> _itemIndex = new Dictionary<GameObject, int>();//item 当前绑定的数据下标
    /// <summary>
    /// 大图父级对象
    /// </summary>
	UIPanel _bigPictureListPanel;

    /// <summary>
    /// State for the pending big-image view, written when a picture is clicked and consumed by
    /// _CreatBigImageListView once the zoom transition calls it.
    /// </summary>
    List<com.sytelor.CompanyResourceItemModel> _DataList;
    int _Index;
    BackTransDel _BackToMinList;
    UITexture _UITexture;

    void Start()
    {
        _InstQualifications();
    }

    void _InstQualifications()
    {
        com.sytelor.ModelInfo.GetCompanyResourceCategory((KeyValuePair<bool, com.sytelor.CompanyResourceCategoryResponseModel> keyValue) => {
            bool result = keyValue.Key;
            com.sytelor.CompanyResourceCategoryResponseModel model = keyValue.Value;
            // Qualifications are the third category, so at least three entries are needed and
            // entry 2 must be non-null; anything else goes to the empty path.
            if (result && model != null && model.list != null && model.list.Count > 2 && model.list[2] != null)
            {
                com.sytelor.ModelManager.GetCompanyResourceData(model.list[2], (List<com.sytelor.CompanyResourceItemModel> list) => {
                    _InitListItem(list);
                });
            }
            else
            {
                _InitListItem(null);
            }

        }, false);
    }

    /// <summary>
    /// Null or empty input leads to a count of 0 and a 2-second toast; otherwise the list size is
    /// passed on, for example 12 items give SetItemInfo(12, ...).
    /// </summary>
    void _InitListItem(List<com.sytelor.CompanyResourceItemModel> listData)
    {
        int listCount = 0;
        if (listData == null || listData.Count < 1)
        {
            listCount = 0;
            com.sytelor.PopupsManager.ShowToast("施工资质没有数据！", 2f);
        }
        else
        {
            listCount = listData.Count;
        }
        _qualificationsData = listData;
        _panoramicList.SetItemInfo(listCount, _SetInfo, _ClickProduct, _qualificationsItemListAddComponent);
    }

    void _SetInfo(Transform t, int i)
    {
        PictureInfo picInfo = t.GetComponent<PictureInfo>();
        if (picInfo == null)
        {
            Debug.Log("施工资质Item没有绑定脚本！");
            return;
        }
        // Stored before the thumbnail is requested so the callback's index check has a value to
        // compare with.
        _itemIndex[t.gameObject] = i;
        picInfo.LoadDefaultImage();

        // The callback may come after the item was recycled for another index; then it is dropped.
        _qualificationsData[i].GetThumbnail((Texture2D image) =>
        {
            if (_itemIndex[t.gameObject] != i)
                return;
            if (image == null)
                Debug.Log("施工资质没有图片！");
            picInfo.SetPictureInfo(image, _qualificationsData[i].name, i);
        });
        picInfo.RollEffct();
    }
    void _qualificationsItemListAddComponent(GameObject g)
    {
        _qualificationsItemList.Add(g, g.GetComponent<PictureInfo>());
    }
    /// <summary>
    /// 点击图片
    /// </summary>
    /// <param name="g"></param>
    void _ClickProduct(GameObject g)
    {
        PictureInfo picInfo = g.GetComponent<PictureInfo>();
        picInfo.SetBorderColor();
        // Uses the bound data index from _itemIndex, which throws KeyNotFoundException for an
        // object that _SetInfo never bound.
        _OpenBigPictureList(picInfo.UITex, g.transform, _itemIndex[g], ref _qualificationsData, _BackToQualificationsList);

    }
    #region 打开大图
    void _OpenBigPictureList(UITexture uiTexture, Transform t, int index, ref List<com.sytelor.CompanyResourceItemModel> dataList, BackTransDel backToMinList)
    {
        Transform smallPictureZoomView = ViewManager.ShowView(ViewName.PictureZoomView);
        PictureZoomView pictureZoomView = smallPictureZoomView.GetComponent<PictureZoomView>();
        pictureZoomView.OnImageZoom(uiTexture, t, _CreatBigImageListView, () => { });
        Transform bigPictureListView = ViewManager.ShowView(ViewName.BigImageView);
        if (_bigPictureListPanel == null)
        {
            // Fetched once and kept for later clicks.
            _bigPictureListPanel = bigPictureListView.GetComponent<UIPanel>();
        }

        //在执行过渡动画是关闭事件响应
        _bigPictureListPanel.enabled = false;
        BigImageList.Instance.BigPictureListPanel.enabled = false;
        _DataList = dataList;
        _Index = index;
        _BackToMinList = backToMinList;
        _UITexture = uiTexture;
    }
    //创建大图列表
    void _CreatBigImageListView()
    {
        // Turns back on the panels that were turned off for the transition, then gives
        // BigImageList the stored data; its closing callback hides the zoom view and closes the
        // popup.
        _bigPictureListPanel.enabled = true;
        BigImageList.Instance.BigPictureListPanel.enabled = true;

        BigImageList.Instance.SetListData(ref _DataList, _Index, _BackToMinList, (() =>
        {
            ViewManager.HideView(ViewName.PictureZoomView);
            com.sytelor.PopupsManager.Close();
        }), _UITexture);
    }

    #endregion
    Transform _BackToQualificationsList(int index)
    {
        return _BackToList(index, _panoramicList, _qualificationsItemList);
    }

    Transform _BackToList(int index, WrapContent list, Dictionary<GameObject, PictureInfo> listDic)
    {
        // Data index to list item by modulo, for example index 14 with 6 items gives ItemList[2].
        Transform t = list.ItemList[index % list.ItemList.Count];
        list.BackToList(index, t);
        listDic[t.gameObject].SetBorderColor();
        return t;
    }

}
