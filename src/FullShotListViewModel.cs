using System;
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

/// <summary>
/// The panorama list view: the account's panoramas, filtered by the menu's space and style buttons;
/// clicking one opens it in FullShotView. Its opener sets _backDel, which the back button runs.
/// </summary>
public class FullShotListViewModel : MonoBehaviour
{
    /// <summary>
    /// The live instance: set in Awake, cleared on destroy.
    /// </summary>
    public static FullShotListViewModel _instance;

    public Action _backDel;

    [SerializeField] private GameObject _back;
    [SerializeField] private GameObject _openMenu;
    [SerializeField] private FullShotMenu _menu;
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _item;      // item template: a UILabel for the title, a UITexture for the thumbnail

    private List<PanoramaItemModel> _list = new List<PanoramaItemModel>();

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
        FullShotType._clickDel = null;
    }

    void Start()
    {
        UIEventListener.Get(_back).onClick += g =>
        {
            if (_backDel != null)
                _backDel();
        };
        UIEventListener.Get(_openMenu).onClick += g => _menu.OnOpen();
        FullShotType._clickDel = _Filter;
        ModelInfo.GetPanorama(keyValue =>
        {
            if (!keyValue.Key || keyValue.Value.list == null)
                return;
            _list = keyValue.Value.list;
            foreach (PanoramaItemModel panorama in _list)
                _Inst(panorama);
            _grid.Reposition();
        }, false);
    }

    void _Inst(PanoramaItemModel panorama)
    {
        GameObject item = Instantiate(_item, _grid.transform);
        item.SetActive(true);
        item.GetComponentInChildren<UILabel>().text = panorama.title;
        UITexture thumbnail = item.GetComponentInChildren<UITexture>();
        ModelInfo.GetTexture(panorama.thumbnail, tex =>
        {
            if (tex != null && thumbnail != null)
                thumbnail.mainTexture = tex;
        });
        UIEventListener.Get(item).onClick += g => _Open(panorama);
    }

    /// <summary>
    /// Shows the panoramas of the chosen space and style; no id, or id 0 (all), lets every value through.
    /// </summary>
    void _Filter(string spaceId, string styleId)
    {
        for (int i = 0; i < _list.Count; i++)
            _grid.transform.GetChild(i).gameObject.SetActive(_Is(spaceId, _list[i].space_id) && _Is(styleId, _list[i].style_id));
        _grid.Reposition();
    }

    static bool _Is(string id, int value)
    {
        return id == null || id == "0" || int.Parse(id) == value;
    }

    void _Open(PanoramaItemModel panorama)
    {
        Manager._currentPanorama = panorama;
        panorama.Open(progress =>
        {
            if (progress < 1)
                return;
            ViewManager.ShowView(ViewName.FullShotView);
            ViewManager.HideView(ViewName.FullShotListView);
            FullShotViewModel._instance._backDel = delegate
            {
                ViewManager.DeleView(ViewName.FullShotView);
                ViewManager.ShowView(ViewName.FullShotListView);
            };
        });
    }
}
