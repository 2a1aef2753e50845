using System;
using System.Collections.Generic;
using UnityEngine;
using com.sytelor;

/// <summary>
/// Returns the list item of a data index, with the list scrolled to it and the item marked; a
/// closing big image shrinks back onto it.
/// </summary>
public delegate Transform BackTransDel(int index);

/// <summary>
/// 大图浏览: the pictures of a resource list one at a time, paged, zoomable; closing plays the
/// picture back onto its list item.
/// </summary>
public class BigImageList : MonoBehaviour
{
    [SerializeField] private UIPanel _BigPictureListPanel;
    [SerializeField] private BigPictureView01 _Picture;
    [SerializeField] private UITexture _Texture;        // the texture _Picture zooms
    [SerializeField] private UILabel _Name;
    [SerializeField] private GameObject _Previous;
    [SerializeField] private GameObject _Next;
    [SerializeField] private GameObject _Close;

    private static BigImageList _instance;

    private List<CompanyResourceItemModel> _dataList;
    private int _index;
    private BackTransDel _backToMinList;
    private Action _closeZoom;

    public static BigImageList Instance
    {
        get { return _instance; }
    }

    public UIPanel BigPictureListPanel
    {
        get { return _BigPictureListPanel; }
    }

    /// <summary>
    /// Set once the zoom has spread the picture out; paging and closing work only then.
    /// </summary>
    public bool IsSpread { get; set; }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        UIEventListener.Get(_Previous).onClick += _OnPrevious;
        UIEventListener.Get(_Next).onClick += _OnNext;
        UIEventListener.Get(_Close).onClick += _OnClose;
    }

    /// <summary>
    /// Shows the picture at index of dataList, the thumbnail standing in until the big image
    /// arrives; closeZoom runs once the first big image is shown.
    /// </summary>
    public void SetListData(ref List<CompanyResourceItemModel> dataList, int index, BackTransDel backToMinList, Action closeZoom, UITexture uiTexture)
    {
        _dataList = dataList;
        _index = index;
        _backToMinList = backToMinList;
        _closeZoom = closeZoom;
        _Picture.SetMinTexture(uiTexture.mainTexture, uiTexture.aspectRatio);
        _ShowPicture();
    }

    void _OnPrevious(GameObject g)
    {
        _Page(_index - 1);
    }

    void _OnNext(GameObject g)
    {
        _Page(_index + 1);
    }

    void _Page(int index)
    {
        if (!IsSpread || index < 0 || index >= _dataList.Count)
        {
            return;
        }
        _index = index;
        _ShowPicture();
    }

    void _ShowPicture()
    {
        int index = _index;
        CompanyResourceItemModel item = _dataList[index];
        _Name.text = item.name;
        item.GetImage(image =>
        {
            // A late image of a picture already paged away from is dropped.
            if (index != _index)
            {
                return;
            }
            if (image == null)
            {
                image = Manager.DefaultImage;
            }
            _Picture.SetMinTexture(image, image.width / (float)image.height);
            _Picture.MainTexture(image, null, null);
            _CloseZoom();
        });
    }

    void _CloseZoom()
    {
        if (_closeZoom != null)
        {
            _closeZoom();
            _closeZoom = null;
        }
    }

    /// <summary>
    /// The list goes back to the shown picture's item and the zoom view plays the picture back
    /// onto it, then deletes itself.
    /// </summary>
    void _OnClose(GameObject g)
    {
        if (!IsSpread)
        {
            return;
        }
        IsSpread = false;
        _CloseZoom();

        Transform item = _backToMinList(_index);
        ViewManager.ShowView(ViewName.PictureZoomView).GetComponent<PictureZoomView>().ReduceImage(_Texture, _Texture.transform, item);
        ViewManager.HideView(ViewName.BigImageView);
    }
}
