/*
 * One cell of a scene list showing either a room scene model or a house scene model, with
 * thumbnail, names, usage count, a 720 tag and a state button labelled Download, Update or Open.
 * Each SceneImageInfo overload binds one model and clears the other. The room model answers state
 * queries directly, while the house model answers through callbacks, so its state is worked out in
 * nested callbacks. FixedUpdate polls download progress while _isDownloading is set and switches
 * to Open when progress reaches 1. Static fields hold the selected cell, its index, the cell that
 * opened a scene and the delete mode for all instances; a long press shows delete buttons on every
 * cell in SceneViewModel's list.
 */
using UnityEngine;
using Thrift.Protocol;
using com.sytelor;
using System;

/// <summary>
/// 单张室景图
/// </summary>
public class SceneImage : ItemInfo
{
    /// <summary>
    /// 当前选中
    /// </summary>
    static SceneImage _sceneImage;
    /// <summary>
    /// 效果图
    /// </summary>
    [SerializeField]
    UITexture _mainImage;

    [SerializeField]
    UILabel _name;

    [SerializeField]
    UILabel _address;
    /// <summary>
    /// 头部面板
    /// </summary>
    [SerializeField]
    GameObject _topGroup;

    [SerializeField]
    UILabel _useTime;
    UILabel _time;
    [SerializeField]
    UISprite _tag720;
    /// <summary>
    /// 下载状态
    /// </summary>
	[SerializeField]
    GameObject _state;
    UILabel _mStateText;
    UISprite _stateBorder;

    [SerializeField]
    GameObject _downloading;
    [SerializeField]
    UISprite _progress;

    [SerializeField]
    GameObject _updateTag;
    [SerializeField]
    GameObject _mDelete;
    
    //是否有更新
    bool _showUpdated;


    [SerializeField]
    GameObject _border;

    private com.sytelor.RoomSceneItemModel _roomSceneItemModel;
    private com.sytelor.HouseSceneItemModel _houseSceneItemModel;

    private int _index;

    public UITexture MainTexture
    {
        get
        {
            return _mainImage;
        }
    }

    public com.sytelor.RoomSceneItemModel _RoomSceneModel
    {
        get
        {
            return _roomSceneItemModel;
        }
    }

    public com.sytelor.HouseSceneItemModel _HouseSceneModel
    {
        get
        {
            return _houseSceneItemModel;
        }
    }

    public GameObject _SceneState
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    public UILabel _SceneUseTime
    {
        get
        {
            return _useTime;
        }
    }

    Transform _bottomGroupTrans;

    void Start()
    {
        _sceneImage = transform.GetComponent<SceneImage>();
        UIEventListener.Get(_mDelete).onClick += _OnDelete;
        // Each cell assigns its own _RefreshImage, but that method reads only the static
        // _refreshItem, so the result is the same whichever cell's copy is held.
        PaveViewModel._backEndDel = _RefreshImage;
    }

    void OnDestroy()
    {
        _sceneImage = null;
        // Destroying any cell resets the shared selection index and the delete mode.
        _lastIndex = -1;
        _IsOpenDelete = false;
    }
    UISprite _mBtnBorder;
    UISprite _BtnBorder
    {
        get
        {
            if (_mBtnBorder == null)
            {
                _mBtnBorder = _state.GetComponent<UISprite>();
            }
            return _mBtnBorder;
        }
    }
    bool _isDownloading;
    void FixedUpdate()
    {
        // Polling runs only after a download has been started or found in progress, and stops once
        // progress reaches 1.
        if (!_isDownloading)
        {
            return;
        }
        float progress = 0;
        if (_roomSceneItemModel != null)
        {
            // The room model is checked first; with neither model bound, progress stays 0 and
            // polling goes on.
            progress = _roomSceneItemModel.GetDownloadProgress();
        }
        else if (_houseSceneItemModel != null)
        {
            progress = _houseSceneItemModel.GetDownloadProgress();
        }
        _progress.fillAmount = progress;
        // Progress 1 is finished, and the button switches to Open.
        if (progress >= 1f)
        {
            // Empties the bar and shows the state button again, now reading Open.
            _progress.fillAmount = 0;
            _BtnState_Open();
            _state.SetActive(true);
            _downloading.SetActive(false);
            _isDownloading = false;
        }
    }

    UILabel _StateText
    {
        get
        {
            if (_mStateText == null)
            {
                // Uses the first UILabel found under _state and caches it.
                _mStateText = _state.GetComponentInChildren<UILabel>();
            }
            return _mStateText;
        }
    }

    public GameObject _DownLoading
    {
        get
        {
            return _downloading;
        }
        set
        {
            _downloading = value;
        }
    }

    public GameObject _Delete
    {
        get
        {
            return _mDelete;
        }
        set
        {
            _mDelete = value;
        }
    }

    #region 数据接口
    public void SceneImageInfo(com.sytelor.RoomSceneItemModel sceneModel, int index)
    {
        _roomSceneItemModel = sceneModel;
        _houseSceneItemModel = null;

        // Name and address arrive through callbacks and may be filled in after this method
        // returns.
        sceneModel.GetDisplayName((string name) => { _name.text = name; });
        sceneModel.GetHouseName((string text)=> { _address.text = text; });
        _useTime.text = sceneModel.use_num;

        // The 720 tag is shown or hidden through alpha, not by activating the object.
        if (sceneModel.is_pano)
        {
            _tag720.alpha = 1;
        }
        else
        {
            _tag720.alpha = 0;
        }

        sceneModel.GetThumbnail((Texture2D image) =>
        {
            if (image != null)
            {
                _mainImage.mainTexture = image;
            }
            else
            {
                _mainImage.mainTexture = Manager.DefaultImage;
            }
        });

        _index = index;
        _isDownloading = false;
        // The room model's HasUpdate returns at once, so the button state is set before this
        // method ends; the house overload waits for a callback.
        _SwitchUpdate(sceneModel.HasUpdate(), _RoomSceneState);

    }

    public void SceneImageInfo(com.sytelor.HouseSceneItemModel sceneModel, int index)
    {
        _houseSceneItemModel = sceneModel;
        _roomSceneItemModel = null;
        _address.text = sceneModel.GetName();
        sceneModel.GetDisplayName((string name) => { _name.text = name; });
        sceneModel.UsageCount((int num) => { _useTime.text = num.ToString(); });
        // House scenes never show the 720 tag.
        _tag720.alpha = 0;
        sceneModel.GetThumbnail((Texture2D image) =>
        {
            if (image != null)
            {
                _mainImage.mainTexture = image;
            }
            else
            {
                _mainImage.mainTexture = Manager.DefaultImage;
            }
        });
        _index = index;
        _isDownloading = false;
        sceneModel.HasUpdate((bool update) => { _SwitchUpdate(update,_HouseSceneState); });

    }
    /// <summary>
    /// An update overrides every other state: with one, the button reads Update whatever the
    /// download state; without one, the model-specific check chooses Open, progress or Download.
    /// </summary>
    void _SwitchUpdate(bool isUpdate, Action switchState)
    {
        if (isUpdate)
        {
            if (!_showUpdated)
            {
                _updateTag.SetActive(true);
                _showUpdated = true;
            }
            _BtnState_Update();
        }
        else
        {
            if (_showUpdated)
            {
                _updateTag.SetActive(false);
                _showUpdated = false;
            }
            switchState();
        }
    }

    void _RoomSceneState()
    {
        // Open only when downloaded and up to date; a download in progress shows the progress bar
        // and starts FixedUpdate polling; any other case reads Download.
        if (_roomSceneItemModel.IsDownloaded() && !_roomSceneItemModel.HasUpdate())
        {
            _BtnState_Open();
        }
        else if (_roomSceneItemModel.IsDownloading())
        {
            _state.SetActive(false);
            _downloading.SetActive(true);
            _progress.fillAmount = _roomSceneItemModel.GetDownloadProgress();
            _isDownloading = true;
        }
        else
        {
            _BtnState_Download();
        }
    }

    void _HouseSceneState()
    {
        // Both answers are needed, so the update query sits inside the download query and the
        // state is set only after both have returned.
        _houseSceneItemModel.IsDownloaded((bool download)=> {
            _houseSceneItemModel.HasUpdate((bool update) => 
            {
                if (download && !update)
                {
                    _BtnState_Open();
                }
                else if (_houseSceneItemModel.IsDownloading())
                {
                    _state.SetActive(false);
                    _downloading.SetActive(true);
                    _progress.fillAmount = _houseSceneItemModel.GetDownloadProgress();
                    _isDownloading = true;
                }
                else
                {
                    _BtnState_Download();
                }
            });
        });
    }

    public void _ClickRoomSceneState(GameObject g)
    {
        // Uses the same Open test as _RoomSceneState; in the other case the click starts a
        // download, whose progress FixedUpdate reads, so the callback given to Download is empty.
        if (_roomSceneItemModel.IsDownloaded() && !_roomSceneItemModel.HasUpdate())
        {
            com.sytelor.PopupsManager.ShowLoading();
            _roomSceneItemModel.Open((GameObject go) => {
                // Remembers this cell so _RefreshImage can reload its thumbnail when PaveViewModel
                // invokes _backEndDel.
                _refreshItem = this;
                ViewManager.ShowView(ViewName.PaveView);
                ViewManager.HideView(ViewName.SceneView);
                if (PaveViewModel.Instance != null)
                {
                    PaveViewModel.Instance.BackSceneList(_roomSceneItemModel, _useTime);
                }
                com.sytelor.PopupsManager.Close();
            });

        }
        else
        {
            _state.SetActive(false);
            _downloading.SetActive(true);

            _isDownloading = true;
            _roomSceneItemModel.Download((float progress) => { });
        }
    }

    /// <summary>
    /// Starts the download with no downloaded-or-update check, unlike the room click.
    /// </summary>
    public void DownloadHouseScene()
    {
        _state.SetActive(false);
        _downloading.SetActive(true);

        _isDownloading = true;
        _houseSceneItemModel.Download((float progress) => { });
    }

    #endregion
    //下载按钮
    void _BtnState_Download()
    {
        _SetBtnState("下载", Manager.BlueText);
    }
    //更新按鈕
    void _BtnState_Update()
    {
        _SetBtnState("更新", Manager.BlueText);
    }
    //打开按钮
    void _BtnState_Open()
    {
        _SetBtnState("打开", Manager.GreenColor);
    }
    /// <summary>
    /// The label text, the label colour and the border colour are set together, so they always
    /// match.
    /// </summary>
    void _SetBtnState(string text, Color32 color)
    {
        _StateText.text = text;
        _StateText.color = color;
        _BtnBorder.color = color;
    }

    #region 选中效果
    /// <summary>
    /// Data index of the selected cell, shared by all instances; -1 means none. Comparing indices
    /// lets RollEffct highlight whichever cell is currently bound to that index.
    /// </summary>
    static int _lastIndex = -1;
    /// <summary>
    /// 选中效果
    /// </summary>
    public void SelectEffct()
    {
        // Selecting the index that is already selected does nothing; otherwise the previous cell
        // loses its border, this one gains it and any delete buttons are hidden.
        if (_lastIndex == _index)
        {
            return;
        }
        if (_sceneImage != null)
        {
            _sceneImage._CancelSelect();
        }
        _OpenBorder();
        _sceneImage = this;
        _lastIndex = _index;
        CancelDele();
    }
    /// <summary>
    /// 滚动中处理选中效果
    /// </summary>
    public void RollEffct()
    {
        // With no selected cell recorded, borders are left as they are.
        if (_sceneImage == null)
        {
            return;
        }
        if (_lastIndex == _index)
        {
            _OpenBorder();
        }
        else
        {
            _CancelSelect();
        }
    }

    void _CancelSelect()
    {
        _CloseBorder();
    }

    public void _OpenBorder()
    {
        _border.SetActive(true);
    }

    public void _CloseBorder()
    {
        _border.SetActive(false);
    }
    #endregion
    static SceneImage _refreshItem;
    void _RefreshImage()
    {
        // Only room scenes are refreshed, and the new thumbnail goes to the remembered cell, not
        // to the cell running this method.
        if (null != _refreshItem && _refreshItem._roomSceneItemModel != null)
        {
            _refreshItem._RoomSceneModel.GetThumbnail((Texture2D image) =>
            {
                if (image != null)
                {
                    _refreshItem._mainImage.mainTexture = image;
                }
                else
                {
                    _refreshItem._mainImage.mainTexture = Manager.DefaultImage;
                }
            });

        }
    }
    /// <summary>
    /// 长按删除
    /// </summary>
    void OnLongPress()
    {
        // Long press works only in the cached list; it hides update tags and shows the delete
        // button on every listed cell.
        if (SceneViewModel.Instance._CacheType != CacheType.Cached)
        {
            return;
        }
        for (int i = 0, length = SceneViewModel.Instance._SceneItemList.Count; i < length; i++)
        {
            if (SceneViewModel.Instance._SceneItemList[i]._updateTag.activeSelf)
            {
                SceneViewModel.Instance._SceneItemList[i]._updateTag.SetActive(false);
            }
            SceneViewModel.Instance._SceneItemList[i]._mDelete.SetActive(true);
        }
        _IsOpenDelete = true;
    }

    public static bool _IsOpenDelete
    {
        get;
        set;
    }
    void _OnDelete(GameObject g)
    {
        // Deletes whichever model is bound, hides all delete buttons and has SceneViewModel
        // rebuild its list.
        if (_roomSceneItemModel != null)
        {
            _roomSceneItemModel.Delete();
        }
        else
        {
            _houseSceneItemModel.Delete();
        }
        CancelDele();
        SceneViewModel.Instance.InstSceneMinImageAction();
    }

    /// <summary>
    /// 系统物体单击任意位置取消长按删除图标
    /// </summary>
    public static void CancelDele()
    {
        if (SceneViewModel.Instance == null)
        {
            return;
        }
        for (int i = 0, length = SceneViewModel.Instance._SceneItemList.Count; i < length; i++)
        {
            SceneImage roomModel = SceneViewModel.Instance._SceneItemList[i];

            // Puts back the update tags that OnLongPress hid: room models answer at once, house
            // models through a callback that may come later.
            if (roomModel._roomSceneItemModel != null)
            {
                if (roomModel._roomSceneItemModel.HasUpdate())
                    roomModel._updateTag.SetActive(true);
            }
            else
            {
                roomModel._houseSceneItemModel.HasUpdate((bool update) => { if (update) roomModel._updateTag.SetActive(true); });
            }
            SceneViewModel.Instance._SceneItemList[i]._mDelete.SetActive(false);
            _IsOpenDelete = false;
        }
    }
}
