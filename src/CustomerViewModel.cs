/*
 * Lists the guests. Start fetches them from ModelInfo.GetGuest and lays them out under a UIGrid,
 * reusing existing child objects and creating only the ones that are missing. Each change of the
 * search input fetches the whole list again and shows only guests whose name or mobile contains
 * the text. A static instance lets AddGuest add a new guest without a refetch.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sytelor;
/// <summary>
/// 客户界面
/// </summary>
public class CustomerViewModel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke most recently.
    /// </summary>
    public static CustomerViewModel _Instance;
    [SerializeField] GameObject _back;
    [SerializeField] private Transform _guestListParent;
    [SerializeField] private Guest _guestPrefab;
    [SerializeField] private GameObject _openAddGuest;
    [SerializeField] private UIInput _search;
    private UIGrid _mGuestListGrid;
    /// <summary>
    /// Looked up on first use, then cached.
    /// </summary>
    private UIGrid _guestListGrid
    {
        get
        {
            if (_mGuestListGrid == null)
            {
                _mGuestListGrid = _guestListParent.GetComponent<UIGrid>();
            }

            return _mGuestListGrid;
        }
    }

    void Awake()
    {
        _Instance = this;
    }

    void Start()
    {
        UIEventListener.Get(_back).onClick += _OnBack;
        UIEventListener.Get(_openAddGuest).onClick += _OnOpenAddGuest;
        // onChange fires on every edit, so each keystroke fetches the full list again.
        EventDelegate.Add(_search.onChange, _OnSearch);

        ModelInfo.GetGuest(keyValue =>
        {
            //重新获取客户列表，判断是否成功
            if (!keyValue.Key)
            {
                PopupsManager.ShowToast("获取客户失败！", 2f);

                // On failure or empty data the whole list parent is hidden, while _OnSearch leaves
                // the list unchanged in the same cases.
                _guestListParent.gameObject.SetActive(false);
                return;
            }
            GuestResponseModel responseModel = keyValue.Value;
            if (responseModel == null || responseModel.list == null || responseModel.list.Count < 1)
            {
                PopupsManager.ShowToast("没有客户数据！", 2f);

                _guestListParent.gameObject.SetActive(false);
                return;
            }
            else
            {
                _guestListParent.gameObject.SetActive(true);
            }
            //实例化客户列表
            _InstGuest(keyValue.Value.list);
        }, false);
    }

    #region 创建有些客户列表
    /// <summary>
    /// 创建有些客户列表
    /// </summary>
    private void _InstGuest(List<GuestItemModel> guestList)
    {
        // Inactive children are counted too, so objects deactivated earlier are reused before any
        // new ones are made.
        int childCount = _guestListParent.childCount;
        int guestCount = guestList.Count;
        // With 3 children and 5 guests, children 0 to 2 are refilled and 2 prefabs are created;
        // with 5 children and 3 guests, children 3 and 4 are deactivated.
        if (guestCount >= childCount)//如果列表数据大于或者等于客户列表实例化数量则增加客户实例化数量，
        {
            for (int i = 0; i < guestCount; i++)
            {
                if (i < childCount)
                {
                    Transform t = _guestListParent.GetChild(i);
                    t.gameObject.SetActive(true);
                    t.GetComponent<Guest>().SetGuestInfo(guestList[i], i);
                }
                else
                {
                    Guest g = Instantiate(_guestPrefab);
                    Transform gt = g.transform;
                    // Assigning parent keeps the world transform, so the scale is reset to one
                    // afterwards.
                    gt.parent = _guestListParent;
                    gt.localScale = Vector3.one;
                    g.SetGuestInfo(guestList[i], i);
                }
            }
        }
        else
        {
            for (int i = 0; i < childCount; i++)
            {
                Transform t = _guestListParent.GetChild(i);
                if (i < guestCount)
                {
                    t.gameObject.SetActive(true);
                    t.GetComponent<Guest>().SetGuestInfo(guestList[i], i);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }
            }
        }

        _guestListGrid.Reposition();
    }

    /// <summary>
    /// 新增加客户直接调用方法
    /// </summary>
    /// <param name="guestModel"></param>
    public void AddGuest(GuestItemModel guestModel)
    {
        Guest g = Instantiate(_guestPrefab);
        Transform gt = g.transform;
        gt.parent = _guestListParent;
        gt.localScale = Vector3.one;
        gt.localPosition = Vector3.zero;
        // The new guest goes at the local origin with index 0, and the grid is not repositioned
        // here.
        g.SetGuestInfo(guestModel, 0);
        g.OnAddGuest();
    }
    #endregion

    #region Event
    private void _OnBack(GameObject g)
    {
        ViewManager.ShowView(ViewName.ProductContainerView);
        ViewManager.DeleView(ViewName.CustomerView);
    }

    private void _OnOpenAddGuest(GameObject g)
    {
        ViewManager.ShowView(ViewName.AddGuestView);
    }

    private void _OnSearch()
    {
        ModelInfo.GetGuest(keyValue =>
        {

            //重新获取客户列表，判断是否成功
            if (!keyValue.Key)
            {
                PopupsManager.ShowToast("获取客户失败！", 2f);
                return;
            }
            GuestResponseModel responseModel = keyValue.Value;
            if (responseModel == null || responseModel.list == null || responseModel.list.Count < 1)
            {
                PopupsManager.ShowToast("没有客户数据！", 2f);
                return;
            }
            List<GuestItemModel> guestList = keyValue.Value.list;
            List<GuestItemModel> guestListNew = new List<GuestItemModel>();
            foreach (GuestItemModel guestModel in guestList)
            {
                // string.Contains is ordinal and case-sensitive; an empty search text matches
                // every guest.
                if (guestModel.guest_name.Contains(_search.value))
                {
                    guestListNew.Add(guestModel);
                    // continue stops a guest that matches both fields from being added twice.
                    continue;
                }
                if (guestModel.guest_mobile.Contains(_search.value))
                {
                    guestListNew.Add(guestModel);
                    continue;
                }
            }
            // An empty result deactivates every child.
            _InstGuest(guestListNew);

        }, false);

    }
    #endregion
}
