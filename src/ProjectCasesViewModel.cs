/*
 * Fetches the company resource categories, loads the items of the second category (list index 1)
 * and shows them in a WrapContent list of picture items. _SetInfo binds an item object to a data
 * index and loads that item's thumbnail asynchronously. It records the index in _itemIndex so that
 * late thumbnail callbacks can be dropped. Clicking an item starts a zoom transition from its
 * texture, and the zoom view is handed _CreatBigImageListView, which passes the data list, index
 * and a back callback to BigImageList. The back callback maps a data index back to the list item
 * showing it and highlights that item again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectCasesViewModel : MonoBehaviour
{
    /// <summary>
    /// 工程案例
    /// </summary>
    [SerializeField]
    WrapContent _projectCasesList;

    /// <summary>
    /// Replaced as a whole by _InitListItem and may become null when the fetch yields nothing; in
    /// that case the list is set up with a count of 0.
    /// </summary>
    List<com.sytelor.CompanyResourceItemModel> _projectCasesData = new List<com.sytelor.CompanyResourceItemModel>();
    /// <summary>
    /// Filled through the add-component callback passed to SetItemInfo; Dictionary.Add throws if
    /// the same item object is registered twice.
    /// </summary>
    Dictionary<GameObject, PictureInfo> _projectItemList = new Dictionary<GameObject, PictureInfo>();
    /// <summary>
    /// Overwritten on every bind, so it holds the latest data index for each item object.
    /// </summary>
    Dictionary<GameObject, int> _itemIndex = new Dictionary<GameObject, int>();//item 当前绑定的数据下标
	/// <summary>
	/// 大图父级对象
	/// </summary>
	UIPanel _bigPictureListPanel;

    /// <summary>
    /// These four values are stored by _OpenBigPictureList and read later by
    /// _CreatBigImageListView, the callback given to OnImageZoom; opening another picture before
    /// then overwrites them.
    /// </summary>
    List<com.sytelor.CompanyResourceItemModel> _DataList;
    int _Index;
    BackTransDel _BackToMinList;
    UITexture _UITexture;

	void Start () 
    {
        com.sytelor.ModelInfo.GetCompanyResourceCategory((KeyValuePair <bool, com.sytelor.CompanyResourceCategoryResponseModel>  keyValue) => {
            bool result = keyValue.Key;
            com.sytelor.CompanyResourceCategoryResponseModel model = keyValue.Value;
            // At least two categories are needed because project cases come from index 1; a failed
            // call, a null model or list, or a shorter list all take the empty path.
            if (result && model != null && model.list != null && model.list.Count > 1)
            {
                com.sytelor.ModelManager.GetCompanyResourceData(model.list[1], (List<com.sytelor.CompanyResourceItemModel> list) => {
                    _InitListItem(list);
                });

            }
            else
            {
                _InitListItem(null);
            }
        },false);
	}

    /// <summary>
    /// A null or empty list gives a count of 0 and a 2-second toast; otherwise the count is the
    /// list size, for example 5 items lead to SetItemInfo(5, ...).
    /// </summary>
    void _InitListItem(List<com.sytelor.CompanyResourceItemModel> listData)
    {
        int listCount = 0;
        if (listData == null || listData.Count < 1)
        {
            listCount = 0;
            com.sytelor.PopupsManager.ShowToast("工程案例没有数据！", 2f);
        }
        else
        {
            listCount = listData.Count;
        }
        _projectCasesData = listData;
        _projectCasesList.SetItemInfo(listCount, _SetInfo, _ClickProduct,_ProjectItemListAddComponent);

    }

    void _SetInfo(Transform t, int i)
    {
        PictureInfo picInfo = t.GetComponent<PictureInfo>();
        if (picInfo == null)
        {
            Debug.Log("工程案例Item没有绑定脚本");
            return;
        }
        // The binding is stored before the thumbnail request, so the index check inside the
        // callback compares against it.
        _itemIndex[t.gameObject] = i;
        picInfo.LoadDefaultImage();

        // The thumbnail callback may run after the item has been recycled for another index; then
        // it is dropped.
        _projectCasesData[i].GetThumbnail((Texture2D image) =>
        {
            if (_itemIndex[t.gameObject] != i)
                return;
            if (image == null)
                Debug.Log("没有图片！");
            picInfo.SetPictureInfo(image, _projectCasesData[i].name,i);
        });
        picInfo.RollEffct();
    }

    void _ProjectItemListAddComponent(GameObject g)
    {
        _projectItemList.Add(g, g.GetComponent<PictureInfo>());
    }

    /// <summary>
    /// 点击图片
    /// </summary>
    /// <param name="g"></param>
    void _ClickProduct(GameObject g)
    {
        PictureInfo picInfo = g.GetComponent<PictureInfo>();
        picInfo.SetBorderColor();
        // Passes the item's bound data index rather than its place in the item list; _itemIndex[g]
        // throws KeyNotFoundException if g was never bound by _SetInfo.
        _OpenBigPictureList(picInfo.UITex,g.transform, _itemIndex[g], ref _projectCasesData, _BackToProjectList);

    }
    #region 打开大图
    void _OpenBigPictureList(UITexture uiTexture,Transform t,int index, ref List<com.sytelor.CompanyResourceItemModel> dataList, BackTransDel backToMinList)
    {
        Transform smallPictureZoomView = ViewManager.ShowView(ViewName.PictureZoomView);
        PictureZoomView pictureZoomView = smallPictureZoomView.GetComponent<PictureZoomView>();

        pictureZoomView.OnImageZoom(uiTexture, t, _CreatBigImageListView, ()=> { });
        Transform bigPictureListView = ViewManager.ShowView(ViewName.BigImageView);

        if (_bigPictureListPanel == null)
        {
            // The panel is looked up only once and then reused on later clicks.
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
        // Turns back on both panels that _OpenBigPictureList turned off, then hands over the
        // stored state; the closing callback hides the zoom view and closes the popup.
        _bigPictureListPanel.enabled = true;
        BigImageList.Instance.BigPictureListPanel.enabled = true;
        BigImageList.Instance.SetListData(ref _DataList, _Index, _BackToMinList, (() => {
            ViewManager.HideView(ViewName.PictureZoomView);
            com.sytelor.PopupsManager.Close();
        }),_UITexture);
    }

    #endregion
    Transform _BackToProjectList(int index)
    {
        return _BackToList(index, _projectCasesList,_projectItemList);
    }

    Transform _BackToList(int index, WrapContent list, Dictionary<GameObject, PictureInfo> listDic)
    {
        // The data index is mapped onto the item list by modulo, so with 8 items index 19 uses
        // ItemList[3].
        Transform t = list.ItemList[index % list.ItemList.Count];
        list.BackToList(index, t);
        // Marks the returned item with its border colour again.
        listDic[t.gameObject].SetBorderColor();
        return t;
    }
}
