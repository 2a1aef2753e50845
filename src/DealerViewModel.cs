/*
 * Builds a dealer directory screen from one company agency request: a drop-down list of area names
 * and, below it, the dealer entries for the chosen area. Start caches the header label and the
 * list panel, hooks the header button that toggles the drop-down, and sends the request. Each area
 * label is mapped to its own dealer list in recoderAddressList, so a click on a label needs only a
 * dictionary lookup to rebuild the address table. The drop-down background height comes from the
 * summed label heights and is capped at a serialized maximum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.sytelor;
using System.Timers;

public class DealerViewModel : MonoBehaviour
{
    [SerializeField]
    GameObject _currentAreaBtn;
    [SerializeField]
    UILabel _areaName;
    [SerializeField]
    TweenScale _areaNameTween;
    [SerializeField]
    TweenScale _areaNameBgTween;
    [SerializeField]
    Transform _areaNameParent;
    [SerializeField]
    UITable _areaNameTabel;
    [SerializeField]
    UIScrollView _areaNameScroll;
    [SerializeField]
    UISprite _areaListBtnBg;
    /// <summary>
    /// Cap for the drop-down background height; reaching it also switches on the list's scroll bar.
    /// </summary>
    [SerializeField]
    private int _areaListBtnBgMaxHeight = 728; 
    [SerializeField]
    GameObject _areaListBtnScrollBar;

    [Header(" ------- 地址 -----------")]
    [SerializeField]
    UILabel _dealerAddressPrefab;
    [SerializeField]
    Transform _dealerAddressParent;
    Transform _lastAreaName;
    UILabel _currentAreaName;
    UIPanel _areaNamePanel;
    bool _isOpenedAreaNameList;
    /// <summary>
    /// Running sum of the area label heights, filled in by InstAreaName and read once afterwards to
    /// size the drop-down background.
    /// </summary>
    float areaNamesHeight = 0;
    GameObject _lastAddress;
    
    /// <summary>
    /// Keys are the instantiated area labels, so a click resolves to its area's dealers without
    /// searching the model.
    /// </summary>
    Dictionary<GameObject, List<CompanyAgencyItemModel>> recoderAddressList = new Dictionary<GameObject, List<CompanyAgencyItemModel>>();

    void Start()
    {
        _currentAreaName = _currentAreaBtn.transform.Find("Name").GetComponent<UILabel>();
        _areaNamePanel = _areaNameScroll.panel;

        UIEventListener.Get(_currentAreaBtn).onClick += _OpenAreaNameList;

        _SetAreaListBtn();
    }

    /// <summary>
    ///  获取地区以及具体代理
    /// </summary>
    private void _SetAreaListBtn()
    {
        ModelInfo.GetCompanyAgency((keyValue) =>
        {
            bool success = keyValue.Key;
            CompanyAgencyResponseModel model = keyValue.Value;
            if (!success || model == null || model.list == null || model.list.Count<1)
            {
                PopupsManager.ShowToast("经销商网络数据为空！", 2);
                return;
            }

            // The first area is shown as selected by default, and its dealers are listed below at
            // the end of the callback.
            _currentAreaName.text = model.list[0].area;

            int length = model.list.Count;
            InstAreaName(model.list);

            // Example: 5 labels whose UnderLine sits at y = -40 give areaNamesHeight 5 × 42 = 210;
            // with table padding.y of 5 the height is 6 + 210 + 5 × 5 × 2 = 266, below the default
            // cap of 728.
            int areaBtnBgHeight = 6+(int)(areaNamesHeight + length * _areaNameTabel.padding.y * 2);
            if (areaBtnBgHeight > _areaListBtnBgMaxHeight)
            {
                areaBtnBgHeight = _areaListBtnBgMaxHeight;
                _areaListBtnScrollBar.SetActive(true);
            }
            _areaListBtnBg.height = areaBtnBgHeight;

            _InstDealerAddress(model.list[0].area_list);

        }, false);
    }


    /// <summary>
    /// Plays both scale tweens forward when the list is closed and backward when it is open, then
    /// flips the flag.
    /// </summary>
    private void _OpenAreaNameList(GameObject g)
    {
        if (!_isOpenedAreaNameList)
        {
            _areaNameTween.Play(true);
            _areaNameBgTween.Play(true);
        }
        else
        {
            _areaNameTween.Play(false);
            _areaNameBgTween.Play(false);
        }

        _isOpenedAreaNameList = !_isOpenedAreaNameList;
    }
    /// <summary>
    /// 生成 具体地名
    /// </summary>
    /// <param name="nameList"></param>
    void InstAreaName(List<CompanyAgencyDictItemModel> nameList)
    {
        for (int i = 0; i < nameList.Count; i++)
        {
            // One clone of the _areaName template per area, parented under the list with zero
            // local position and unit scale.
            UILabel areaName = Instantiate(_areaName);
            Transform trans = areaName.transform;
            trans.parent = _areaNameParent;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            areaName.text = nameList[i].area;
            UIEventListener.Get(trans.gameObject).onClick += _ClickAreaName;
            recoderAddressList.Add(trans.gameObject, nameList[i].area_list);

            // A label adds the negated y of its UnderLine child plus 2 to the height sum; the last
            // label hides its underline and schedules _ColoseParent 0.2 s later.
            Transform underline = trans.Find("UnderLine");
            areaNamesHeight += -underline.localPosition.y + 2;
            if (i == nameList.Count - 1)
            {
                underline.gameObject.SetActive(false);
                Invoke("_ColoseParent", 0.2f);
            }
        }

        // Asks the table to lay out the new labels and moves the scroll view back to its start.
        _areaNameTabel.repositionNow = true;
        _areaNameScroll.ResetPosition();
    }
    /// <summary>
    /// 点击地名
    /// </summary>
    /// <param name="g"></param>
    void _ClickAreaName(GameObject g)
    {
        // Any click closes the drop-down; choosing the label already recorded as selected stops
        // here without rebuilding the addresses.
        _isOpenedAreaNameList = false;
        _areaNameTween.Play(false);
        _areaNameBgTween.Play(false);
        if (g == _lastAddress)
        {
            return;
        }
        _lastAddress = g;
        _currentAreaName.text = g.GetComponent<UILabel>().text;

        _InstDealerAddress(recoderAddressList[g]);
    }

    /// <summary>
    /// Runs once, 0.2 s after the labels are created: it squashes the list to zero height and makes
    /// its panel fully opaque.
    /// </summary>
    void _ColoseParent()
    {
        _areaNameTween.transform.localScale = new Vector3(1, 0, 1);
        _areaNamePanel.alpha = 1;
    }

    private void _InstDealerAddress(List<CompanyAgencyItemModel> addressList)
    {
        // Destroy is deferred to the end of the frame, so child indexes stay valid while this loop
        // runs; the old labels are hidden at once so the table below lays out only the new ones.
        int count = _dealerAddressParent.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                _dealerAddressParent.GetChild(i).gameObject.SetActive(false);
                Destroy(_dealerAddressParent.GetChild(i).gameObject);
            }
        }

        // A null list logs and returns after the old entries were cleared, leaving the table
        // empty; an empty list does the same without logging.
        if (addressList == null)
        {
            Debug.Log("地址数据为空");
            return;
        }

        int length = addressList.Count;
        if (length < 1)
            return;

        for (int i = 0; i < length; i++)
        {
            UILabel address = Instantiate(_dealerAddressPrefab);
            Transform trans = address.transform;
            trans.parent = _dealerAddressParent;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            var model = addressList[i];
            // Each entry is one three-line label: name, address and phone number.
            address.text = model.name + "\n" + model.address + "\n" + model.mobile;
        }

        // Lays out the new labels immediately rather than on a later frame.
        _dealerAddressParent.GetComponent<UITable>().Reposition();
    }
}
