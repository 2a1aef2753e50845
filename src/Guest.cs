/*
 * One row of a customer list, showing the customer's data, a call action, a tryout invitation
 * toggle and a swipe-to-delete control. Each row adds itself to the static _allGuest list when it
 * starts, and rows keep a position index so that adding or deleting a row slides the others by 110
 * units through their SpringPosition. A horizontal swipe moves the row between x 0 and -120 to
 * reveal the delete button, and the static _currentGuest records the row left open so that a drag
 * on any row first closes it. Server changes go through ModelInfo callbacks that update the row
 * only on success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.sytelor;

public class Guest : MonoBehaviour
{

    [SerializeField]
    UISprite _headPortraits;
    [SerializeField]
    UILabel _guestName;
    [SerializeField]
    UILabel _guestPhone;
    [SerializeField]
    UILabel _troutNum;
    [SerializeField]
    UILabel _creatData;
    [SerializeField]
    UISprite _invike;
    [SerializeField]
    GameObject _delete ;

    /// <summary>
    /// 客户信息
    /// </summary>
    GuestItemModel _guestModel;

    /// <summary>
    /// 客户位置
    /// </summary>
    [SerializeField]int _mIndex;
    /// <summary>
    /// Slot index used by the row arithmetic: _MoveDown increments it, and a deletion decrements
    /// every row with a larger index.
    /// </summary>
    public int _index { get { return _mIndex; } set { _mIndex = value; } }

    bool _isCanDrag = true;

    UIScrollView _scrollView;
    SpringPosition _mSpos;

    /// <summary>
    /// 当前编辑的客户
    /// </summary>
    public static Guest _currentGuest;


    #region  数据绑定


    /// <summary>
    /// 存储所有客户
    /// </summary>
    private static List<Guest> _allGuest = new List<Guest>();


    /// <summary>
    /// 弹回上一个 位置
    /// </summary>
    float _distance = 110;

    /// <summary>
    /// 移动一个距离
    /// </summary>
    void _MoveUp()
    {
        // If a spring move is still running its target is extended, so two moves in a row add up
        // (for example +220) instead of starting from a mid-animation position; the onFinished
        // handler from Start disables the spring, which is what makes enabled mean a move is in
        // progress.
        Vector3 targetV3 = _springPos.enabled ? _springPos.target : _trans.localPosition;
        targetV3 += new Vector3(0, _distance , 0);
        _springPos.target = targetV3;
        _springPos.enabled = true;
    }
    /// <summary>
    /// 只有新增加客户的时候 使用
    /// </summary>
    public void OnAddGuest()
    {
        // Every other registered row moves down 110 units and increments its index, making room
        // for this row.
        for (int i = 0, len = _allGuest.Count; i < len; i++)
        {
            if (_allGuest[i] == this)
            {
                continue;
            }
            _allGuest[i]._MoveDown();
        }
    }

    void _MoveDown()
    {
        Vector3 targetV3 = _springPos.enabled ? _springPos.target : _trans.localPosition;
        targetV3 -= new Vector3(0, _distance, 0);
        _index++;
        _springPos.target = targetV3;
        _springPos.enabled = true;
    }


    private Transform _trans;
    /// <summary>
    /// 启动时处理 - 存储当前客户
    /// </summary>
    void Start()
    {
        _trans = transform;
        // Registration happens in Start and removal in OnDestroy, so a row that has not started is
        // not moved by OnAddGuest or by a deletion.
        _allGuest.Add(this);

        UIEventListener.Get(_guestPhone.gameObject).onClick += _OnCallPhone;
        UIEventListener.Get(_invike.gameObject).onClick += _OnInvike;
        if (_delete!=null)
        {
            UIEventListener.Get(_delete).onClick += _OnDelete;
        }
        _springPos.onFinished += ()=> { _springPos.enabled = false; };
    }


    void OnDestroy()
    {
        _allGuest.Remove(this);
    }

    /// <summary>
    /// 设置 客户信息 -- 基本赋值
    /// </summary>
    /// <param name="guestModel"></param>
    /// <param name="index"></param>
    public void SetGuestInfo(GuestItemModel guestModel,int index)
    {
        // _SetIcon picks one of three avatar names at random on each call, so setting the info
        // again can change the avatar.
        _headPortraits.spriteName = _SetIcon(guestModel.IsMale());
        _guestModel = guestModel;
        _guestName.text = guestModel.guest_name;
        _guestPhone.text = guestModel.guest_mobile;
        _creatData.text = guestModel.GetCreationTime();
        _mIndex = index;
        // Without a tryout item the tryout field reads " - - " and the invite icon is shown as
        // off.
        if (guestModel.tryoutItem != null)
        {
            _troutNum.text = guestModel.tryoutItem.tryout_name;
            _SetInvike(guestModel.tryoutItem.IsEnabled());
        }
        else
        {
            _troutNum.text = " - - ";
            _SetInvike(false);
        }
    }

    /// <summary>
    /// 打电话处理
    /// </summary>
    /// <param name="g"></param>
    void _OnCallPhone ( GameObject g)
    {
        _guestModel.CallPhone();
    }

    /// <summary>
    /// 邀请客户体验 --- 权限控制
    /// </summary>
    void _OnInvike(GameObject g)
    {
        // An active tryout asks for confirmation and then cancels it; otherwise a request switches
        // the tryout on.
        bool invikeType = _guestModel.tryoutItem == null ? false : _guestModel.tryoutItem.IsEnabled();
        if (invikeType)
        {
            PopupsManager.ShowConfirm("取消客户 " + _guestModel.guest_name + " 的体验", "确认", "取消",()=> { _CloseTryout(); PopupsManager.Close(); },PopupsManager.Close);
            return;
        }

        ModelInfo.OnSetTryoutStatus(_guestModel.guest_id, SwitchType.On, keyValue => 
          {
              TryoutStatusSetResponseModel model = keyValue.Value;
              // A failed response that carries a model shows its message; a null model or one
              // without tryoutItem is logged and shows a generic retry toast, which also covers a
              // failure with no model.
              if (keyValue.Key == false && model != null)
              {
                  PopupsManager.ShowToast(model.errmsg, 2f);
                  return;
              }
              if (model == null)
              {
                  Debug.LogError("tryoutStatusModel");
              }

              if (model != null && model.tryoutItem == null)
              {
                  Debug.LogError("tryoutStatusModel.tryoutItem");
              }


              if (model == null || model.tryoutItem == null)
              {
                  PopupsManager.ShowToast("申请失败，请再试一试！", 2f);
                  return;
              }

              // Only on success is the returned item stored, the icon highlighted and the tryout
              // name shown.
              _guestModel.tryoutItem = model.tryoutItem;
              _SetInvike(true);
              _troutNum.text = model.tryoutItem.tryout_name;
          });
    }



    void _CloseTryout()
    {
        ModelInfo.OnSetTryoutStatus(_guestModel.guest_id, SwitchType.Off, keyValue =>
        {
            TryoutStatusSetResponseModel model = keyValue.Value;
            // On failure the server message is shown when there is one; on success the returned
            // item replaces the local one and the icon goes back to off.
            if (keyValue.Key == false)
            {
                PopupsManager.ShowToast(model != null ? model.errmsg : "取消失败，请再试一试！", 2f);
                return;
            }

            _guestModel.tryoutItem = model.tryoutItem;
            _SetInvike(false);
        });
    }

    /// <summary>
    /// 随机 头像
    /// </summary>
    /// <param name="isMan"></param>
    /// <returns></returns>
    string _SetIcon(bool isMan)
    {
        // Random.Range with int bounds excludes the upper bound, so the suffix is 1, 2 or 3.
        string iconName = UnityEngine.Random.Range(1, 4).ToString();
        if (isMan)
        {
            iconName = "Icon_Man" + iconName;
        }
        else
        {
            iconName = "Icon_Ms" + iconName;
        }

        return iconName;
    }


    /// <summary>
    /// 设置 邀请 状态
    /// </summary>
    /// <param name="status"></param>
    void _SetInvike(bool status)
    {
        // Active uses the shared selection colour at width 62; inactive uses white at width 58.
        if (status)
        {
            _invike.color = Manager.SelectColor;
            _invike.width = 62;
        }
        else
        {
            _invike.color =  Color.white;
            _invike.width = 58;
        }
    }

    /// <summary>
    /// 删除处理
    /// </summary>
    /// <param name="g"></param>
    void _OnDelete(GameObject g)
    {
        ModelInfo.OnDeleteGuest(_guestModel.guest_id, keyValue => {
            if (keyValue.Key == false)
            {
                if (keyValue.Value != null)
                {
                    PopupsManager.ShowToast(keyValue.Value.errmsg, 2f);
                    return;
                }
                PopupsManager.ShowToast("删除客户失败。请确认是否联网，或同步一下数据，再试试！", 2f);
                return;
            }
            // Each row with a larger index moves up one slot and decrements its index before this
            // row is destroyed. Example: deleting index 2 of 5 rows moves rows 3 and 4 to indexes
            // 2 and 3.
            for (int i = 0, len = _allGuest.Count; i < len; i++)
            {
                if (_allGuest[i]._index > _index)
                {
                    _allGuest[i]._MoveUp();
                    _allGuest[i]._index--;
                }
            }

            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
        });
    }


    #endregion

    #region 拖拽编辑
    bool _dragStart = false;
    float _deltaX;
    float _addX;
    /// <summary>
    /// Set while this drag is closing another row; blocks the rest of the drag until OnDragEnd.
    /// </summary>
    bool _isRestPosing = false;
    /// <summary>
    /// Setter only: looks up the UIScrollView on the row's grandparent once, then enables or
    /// disables it.
    /// </summary>
    bool _isCanScroll { set { if (_scrollView == null) _scrollView = _trans.parent.parent.GetComponent<UIScrollView>(); _scrollView.enabled = value; } }

    /// <summary>
    /// Lazily cached SpringPosition of this row, used by the list moves and by the onFinished hook
    /// in Start.
    /// </summary>
    SpringPosition _springPos
    {
        get
        {
            if (_mSpos == null)
            {
                _mSpos = _trans.GetComponent<SpringPosition>();
            }
            return _mSpos;
        }
    }

    private void OnDragStart()
    {
        _dragStart = true;
        _isCanDrag = true;
    }
    private void OnDrag(Vector2 delta)
    {
        if (_isRestPosing)
        {
            return;
        }
        // If a row is open, this drag only closes it and disables scrolling; the rest of the drag
        // is ignored until it ends.
        if (_currentGuest != null)
        {
            _currentGuest._CloseDele1();
            _isRestPosing = true;
            _isCanScroll = false;
            _isCanDrag = false;
            return;
        }

        // The first delta decides the gesture: a vertical part of 2 or more hands the whole drag
        // to the scroll view, since _dragStart stays true and later frames return here.
        if (_dragStart)
        {
            if (delta.y >= 2 || delta.y <= -2)
            {
                _isCanDrag = false;
                _isCanScroll = true;
                return;
            }
            else if (!_isCanDrag)
            {
                return;
            }
        }
        _dragStart = false;
        _isCanDrag = true;

        _isCanScroll = false;
        // _deltaX keeps only the latest horizontal delta, which OnDragEnd uses to pick a
        // direction, while _addX is the running offset. Example: deltas -50, -50 and -40 sum to
        // -140, which is clamped to -120.
        _deltaX = delta.x;
        _addX += delta.x;
        _trans.localPosition = new Vector3(_addX, _trans.localPosition.y, 0);
        if (_addX <= -120)
        {
            _addX = -120;
            _trans.localPosition = new Vector3(-120, _trans.localPosition.y, 0);
        }
        else if (_trans.localPosition.x >= 0)
        {
            _addX = 0;
            _trans.localPosition = new Vector3(0, _trans.localPosition.y, 0);
        }
    }
    bool _end = false;
    private void OnDragEnd()
    {
        _end = true;
        _isRestPosing = false;
        _isCanScroll = true;
        _addX = 0;
        // A drag that became a scroll ends with no change; otherwise a last move to the right
        // closes the row and any other move opens it.
        if (!_isCanDrag)
        {
            return;
        }
        if (_deltaX > 0)
        {
            _CloseDele();
        }
        else
        {
            OpenDele();
        }
    }



    /// <summary>
    /// 打开了删除
    /// </summary>
    public void OpenDele()
    {
        // Moves the row left in 0.05 steps inside this one call until it reaches -120, then
        // records it as the open row.
        while (_deltaX <= 0 && _trans.localPosition.x > -120)
        {
            if (_end)
            {
                _trans.localPosition -= new Vector3(0.05f, 0, 0);
            }
        }

        _currentGuest = this;
    }

    private void _CloseDele()
    {
        while (_deltaX > 0 && _trans.localPosition.x < 0)
        {
            if (_end)
            {
                // InverseLerp(x, 0, 0.5) is above 1 for any negative x and is clamped to 1, so
                // each step moves right by Time.deltaTime until x reaches 0, all within this call.
                float t = Mathf.InverseLerp(_trans.localPosition.x, 0, 0.5f);
                t *= Time.deltaTime;
                _trans.localPosition += new Vector3(t, 0, 0);
            }
        }
        _currentGuest = null;
    }

    private void _CloseDele1()
    {
        // Same stepping as _CloseDele without the direction check; another row's drag calls it to
        // close this one.
        while (_trans.localPosition.x < 0)
        {
            float t = Mathf.InverseLerp(_trans.localPosition.x, 0, 0.5f);
            t *= Time.deltaTime;
            _trans.localPosition += new Vector3(t, 0, 0);
        }
        _currentGuest = null;
    }

    #endregion

}
