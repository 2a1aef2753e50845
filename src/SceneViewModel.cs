/*
 * Drives a scene list screen: a scrolling list of scene thumbnails filled from ModelManager
 * queries, with a search box, cache and sort filters, and a slide-in menu of space and style
 * categories. The filter values live in fields and go into every query. The _InstSceneMinImage
 * delegate points at either the room query or the house query, so each filter handler just calls
 * it again. WrapContent calls back into _GetListItemInfo to register each item object and into
 * _SceneMinImageInfo or _HouseImageInfo to fill an item by index. Item clicks go through
 * ClickSceneImage to _clickSceneImageAction, which either opens a room scene or opens a house
 * hotspot map whose hotspots open a room in PaveView.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sytelor;

public class SceneViewModel : MonoBehaviour {

	[Header("--------------- 场景列表 SceneViewModel---------------")]

	[SerializeField]
	private BoxCollider _backHome;

	[SerializeField]
	private UIInput _search;

	[SerializeField]
	private GameObject _clearSearch;

	[SerializeField]
	private BoxCollider _openSceneMenu;

	[SerializeField]
	private GameObject _sceneMenu;
	/// <summary>
	/// Taken in Start from the first child of _sceneMenu; its onFinished event decides when the
	/// closed menu is finally hidden.
	/// </summary>
	private TweenPosition _sceneMenuTween;

	[SerializeField]
	private GameObject _closeSceneMenu1;

	[SerializeField]
	private GameObject _closeSceneMenu2;

	[SerializeField]
	private GameObject _background;

	[SerializeField]
	private UIPanel _SceneList_Panel;

	[SerializeField]
	private GameObject _backToTopBtn;


	/// <summary>
	/// Space and style ids start at 0 and change only when a category button is clicked; they are
	/// passed to every room and house query.
	/// </summary>
	private int _spaceId;
	private int _styleId;
	private SortType _sortTypeId = SortType.Newest;
	private CacheType _mCacheTypeId;
	/// <summary>
	/// Setting this only changes the cache filter used by the next query; it does not trigger a
	/// refresh.
	/// </summary>
	public CacheType _CacheType {
		get { return _mCacheTypeId; }
		set { _mCacheTypeId = value; }
	}
	private string _searchText;

	/// <summary>
	/// True while the clear button is hidden, so the button is shown and _clearSeachAction is set
	/// only once per stretch of non-empty search text.
	/// </summary>
	private bool _isOpenClear = true;
	private Transform _sceneList_PanelTrans;
	private Transform _SceneList_PanelTrans {
		get {
			if (_sceneList_PanelTrans == null) {
				_sceneList_PanelTrans = _SceneList_Panel.transform;
			}
			return _sceneList_PanelTrans;
		}
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened instance.
	/// </summary>
	public static SceneViewModel Instance;
	private void Awake() {
		Instance = this;	
	}
	private void OnDestroy() {
		Instance = null;
	}

	void Start () {
		

		// Must run before the EventDelegate.Add on the tween's onFinished below, which needs this
		// reference.
		_sceneMenuTween = _sceneMenu.transform.GetChild(0).GetComponent<TweenPosition> ();
	
		UIEventListener.Get (_backHome.gameObject).onClick += _OnBackHome;
		EventDelegate.Add (_search.onChange, _OnSearch);
		UIEventListener.Get (_clearSearch).onClick += _ClearSeach;

		UIEventListener.Get (_openSceneMenu.gameObject).onClick += _OpenSceneMenu;
		EventDelegate.Add (_sceneMenuTween.onFinished, _SceneMenuTweenFinish);
		UIEventListener.Get (_closeSceneMenu1).onClick += _CloseSceneMenu;
		UIEventListener.Get (_closeSceneMenu2).onClick += _CloseSceneMenu;

		UIEventListener.Get (_backToTopBtn).onClick += _BackToTop;
		// WrapContent calls this as the list panel moves, so the back-to-top button tracks the
		// scroll position.
		_sceneMinImageList._panelMoveAction = _SwitchBackTopBtn;

		// A click on the background only dismisses delete mode; otherwise it does nothing.
		UIEventListener.Get (_background).onClick += delegate(GameObject g) {
			if (SceneImage._IsOpenDelete) {
				SceneImage.CancelDele ();
			}
		};

		// The menu is set up first, then Start_SceneViewData selects the room query and schedules
		// the first load.
		_Start_Menu ();
		Start_SceneViewData ();
	
	}
	private void _OnBackHome(GameObject g) {
		// Clears the search only if _clearSeachAction was set, which happens only after non-empty
		// text was typed. It then unloads assets and switches views 0.3 s later in
		// _InvokeBackHome.
		PopupsManager.ShowLoading ();
		if (_clearSeachAction != null) {
			_clearSeachAction ();
		}
		ViewManager.DeleView (ViewName.FullScreenBigImageView);

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();

		Invoke ("_InvokeBackHome", 0.3f);
	}

	private void _InvokeBackHome() {
		PopupsManager.Close ();
		ViewManager.ShowView (ViewName.ProductContainerView, Vector3.zero);
		ViewManager.HideView (ViewName.SceneView);
	}

	/// <summary>
	/// Runs on every change of the search input and requeries with the current list delegate.
	/// </summary>
	private void _OnSearch() {  
		if (!string.IsNullOrEmpty (_search.value)) {
			if (_isOpenClear) {
				_clearSearch.SetActive (true);
				_isOpenClear = false;
				_clearSeachAction = _ClearSeach;
			}
		} else {
			_clearSearch.SetActive (false);
			_isOpenClear = true;
		}
		// The query uses trimmed text. For example, "  " is not empty, so the clear button
		// appears, but the search text sent is "".
		_searchText = _search.value.Trim ();
		_InstSceneMinImage ();
	}

	private void _ClearSeach(GameObject g) {
		_ClearSeach ();
	}

	private System.Action _clearSeachAction;
	/// <summary>
	/// Does nothing when the input is already empty; otherwise hides the button, resets the guard
	/// flag and empties the input.
	/// </summary>
	private void _ClearSeach () {
		if (string.IsNullOrEmpty (_search.value)) {
			return;
		}
		_clearSearch.SetActive (false);
		_isOpenClear = true;
		_search.value = null;
		_clearSeachAction = null;
	}

	private bool _isOpenMenu;
	/// <summary>
	/// Disables the back and open colliders so they cannot be clicked while the menu is out, and
	/// shows both close targets.
	/// </summary>
	private void _OpenSceneMenu(GameObject g) {
		_isOpenMenu = true;
		_sceneMenu.SetActive (true);
		_sceneMenuTween.Play (true);

		_backHome.enabled = false;
		_openSceneMenu.enabled = false;

		_closeSceneMenu1.SetActive (true);
		_closeSceneMenu2.SetActive (true);
	}

	/// <summary>
	/// Only plays the tween backward; the controls are restored in _SceneMenuTweenFinish once the
	/// tween ends.
	/// </summary>
	private void _CloseSceneMenu(GameObject g) {
		_sceneMenuTween.Play (false);
		_isOpenMenu = false;
	}

	/// <summary>
	/// onFinished fires after both opening and closing; _isOpenMenu tells them apart, so cleanup
	/// runs only after a close.
	/// </summary>
	private void _SceneMenuTweenFinish() {
		if (_isOpenMenu) {
			return;
		}
		_backHome.enabled = true;
		_openSceneMenu.enabled = true;

		_closeSceneMenu1.SetActive (false);
		_closeSceneMenu2.SetActive (false);

		_sceneMenu.SetActive (false);
	}

	private bool _isOpen = true;
	private bool _isClose = false;
	/// <summary>
	/// _isOpen and _isClose make SetActive run only when the 4600 threshold is crossed. For
	/// example, at y 4700 the button's parent is shown once and stays shown until y drops to 4600
	/// or below.
	/// </summary>
	private void _SwitchBackTopBtn(UIPanel panel) {
		if (_sceneMinImageList.PanelTrans.localPosition.y > 4600f) {
			if (_isOpen) {
				_backToTopBtn.transform.parent.gameObject.SetActive (true);
				_isOpen = false;
				_isClose = true;
			}
		} else {
			if (_isClose) {
				_backToTopBtn.transform.parent.gameObject.SetActive (false);
				_isOpen = true;
				_isClose = false;
			}
		}
	}

	/// <summary>
	/// Resets item positions and requeries at once, then queries again 0.2 s later through
	/// _InvokeInstScene.
	/// </summary>
	private void _BackToTop(GameObject g) {
		_sceneMinImageList.RestItemPos ();
		_InstSceneMinImage ();
		Invoke ("_InvokeInstScene", 0.2f);
	}
	private void _InvokeInstScene() {
		_InstSceneMinImage ();
	}

	[Header ("----------- 场景小图页面数据 SceneViewModel_Data ------------")]

	[SerializeField]
	private WrapContent _sceneMinImageList;
	public WrapContent _SceneListWrapContent {
		get { return _sceneMinImageList; }
	}

	/// <summary>
	/// Holds whichever query is current (_InstRoomImage or _InstHouseImage); _SelectRoomScene and
	/// _SelectHouseScene swap it.
	/// </summary>
	private System.Action _InstSceneMinImage;
	public System.Action InstSceneMinImageAction {
		get { return _InstSceneMinImage; }
	}

	/// <summary>
	/// The first room load is delayed 0.5 s, and item clicks start in room mode.
	/// </summary>
	private void Start_SceneViewData () {
		_InstSceneMinImage = _InstRoomImage;
		Invoke ("_InstRoomImage", 0.5f);
		_ClickRoomImage ();
	}

	/// <summary>
	/// On a null result it logs and keeps the previous list. Otherwise it stores the list and
	/// passes the count and callbacks to SetItemInfo. _restChildAction is passed by ref so
	/// WrapContent can assign it for RestSceneImageList.
	/// </summary>
	private void _InstRoomImage() {
		ModelManager.GetRoomScenes(delegate(List<RoomSceneItemModel> scenesList) {
			if (scenesList == null) {
				Debug.LogError("场景数据为空");
				return;
			}
			sceneItemModelList = scenesList;
			_sceneMinImageList.SetItemInfo(scenesList.Count, _SceneMinImageInfo, ClickSceneImage, ref _restChildAction, _GetListItemInfo);
			_sceneMinImageList.RestScrollView();
		}, _spaceId, _styleId, _mCacheTypeId, _sortTypeId, _searchText, SceneSearchType.SceneName);
	}

	private List<HouseSceneItemModel> _houseItemModelList = new List<HouseSceneItemModel>();
	/// <summary>
	/// House variant of _InstRoomImage: resets the list transform first, then fills
	/// _houseItemModelList with the same filters and the same SceneName search.
	/// </summary>
	private void _InstHouseImage () {
		_sceneMinImageList.RestListTrans ();
		ModelManager.GetHouseScenes (delegate(List<HouseSceneItemModel> housesList) {
			if (housesList == null) {
				Debug.LogError("场景数据为空");
				return;
			}
			_houseItemModelList = housesList;
			_sceneMinImageList.SetItemInfo(housesList.Count, _HouseImageInfo, ClickSceneImage, ref _restChildAction, _GetListItemInfo);
			_sceneMinImageList.RestScrollView();
		}, _spaceId, _styleId, _mCacheTypeId, _sortTypeId, _searchText, SceneSearchType.SceneName);
	}

	/// <summary>
	/// The transform's object must already be registered in _sceneList through _GetListItemInfo;
	/// index selects from _houseItemModelList.
	/// </summary>
	private void _HouseImageInfo (Transform t, int index) {
		SceneImage sceneImageModel = _sceneList[t.gameObject];
		sceneImageModel.SceneImageInfo (_houseItemModelList [index], index);
		sceneImageModel.RollEffct ();

	}
	private void _SceneMinImageInfo (Transform t, int index) {
		SceneImage sceneImageModel = _sceneList[t.gameObject];
		sceneImageModel.SceneImageInfo (sceneItemModelList [index], index);
		sceneImageModel.RollEffct ();
	}

	/// <summary>
	/// Returns a new list of the registered items, so callers cannot change _sceneList through it.
	/// </summary>
	public List<SceneImage> _SceneItemList {
		get {
			if (_sceneList.Values != null) {
				return new List<SceneImage>(_sceneList.Values);
			}
			return null;
		}
	}

	/// <summary>
	/// While delete mode is open, a click only cancels it. Otherwise the item shows its selection
	/// effect and the current mode's action runs.
	/// </summary>
	private void ClickSceneImage(GameObject g) {
		if (SceneImage._IsOpenDelete) {
			SceneImage.CancelDele ();
			return;
		}
		_sceneList [g].SelectEffct ();
		if (_clickSceneImageAction != null) {
			_clickSceneImageAction (g);
		}
	}

	private System.Action<GameObject> _clickSceneImageAction;
	/// <summary>
	/// Room mode: a click enters the room scene.
	/// </summary>
	private void _ClickRoomImage () {
		_clickSceneImageAction = _IntoScene;
	}

	/// <summary>
	/// House mode: a click opens the hotspot map.
	/// </summary>
	private void _ClickHouseImage () {
		_clickSceneImageAction = _OpenHotSpotImage;
	}

	private void _IntoScene (GameObject g) {
		SceneImage sceneImageModel = _sceneList [g];
		sceneImageModel._ClickRoomSceneState (g);
	}

	private GameObject _hotSpotImage;
	public GameObject _HotSpotImageObject {
		get { return _hotSpotImage; }
		set {}
	}

	private SceneImage _sceneImageItem;
	private HouseSceneItemModel _houseSceneModel;
	private GameObject currentItem;

	/// <summary>
	/// Stores the item, model and object in fields for the delayed _InvokeOpenHotSpot. The map
	/// opens only if the house is downloaded and has no update; otherwise the item downloads it.
	/// </summary>
	private void _OpenHotSpotImage (GameObject g) {
		
		_sceneImageItem = _sceneList [g];
		HouseSceneItemModel houseModel = _sceneList [g]._HouseSceneModel;
		_houseSceneModel = houseModel;
		currentItem = g;
		houseModel.IsDownloaded (delegate (bool download) {
			if (download) {
				houseModel.HasUpdate (delegate (bool update) {
					if (update == false) {
						ViewManager.ShowView (ViewName.SceneHotSpotView, Vector3.zero);
						SceneHotSpotViewModel.Instance._InitImage (houseModel, _sceneList [g].MainTexture);
						Invoke ("_InvokeOpenHotSpot", 0.3f);
					} else {
						_sceneList[g].DownloadHouseScene ();
					}
				});
			} else {
				_sceneList[g].DownloadHouseScene ();
			}
		});
	}
	private void _InvokeOpenHotSpot () {
		_OpenHotSpot (_houseSceneModel, currentItem);
	}

	private void _OpenHotSpot(HouseSceneItemModel houseModel, GameObject g) {
		Debug.Log(houseModel.name);
		Transform SceneHotSpotViewModelHotSpotParent = SceneHotSpotViewModel.Instance._HotSpotParent;
		// The child count is read once before the loop. Children whose names contain "(Clone)" are
		// destroyed, and asset unloading and GC run once per child.
		for (int i = 0, t = SceneHotSpotViewModelHotSpotParent.childCount;i < t; i++) {
			if (SceneHotSpotViewModelHotSpotParent.GetChild (i).name.Contains ("(Clone)")) {
				Destroy (SceneHotSpotViewModelHotSpotParent.GetChild (i).gameObject);
			}
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		// Once the map loads, it is hidden and stored, and each child of its first child gets
		// _ClickHotSpot. The hotspot view then runs its switch action if one is set.
		houseModel.OpenHotspotMap (SceneHotSpotViewModelHotSpotParent, delegate (GameObject hotSpotImage) {
			if (hotSpotImage == null) {
				Debug.Log ("热点图为空了");
				return;
			}
			hotSpotImage.SetActive (false);
			_hotSpotImage = hotSpotImage;
			Transform hotSpotParent = hotSpotImage.transform.GetChild (0);
			for (int i = 0; i < hotSpotParent.childCount; i++) {
				UIEventListener.Get(hotSpotParent.GetChild(i).gameObject).onClick += _ClickHotSpot;
			}

			if (SceneHotSpotViewModel.Instance.SwitchHotSpotImageAction != null) {
				SceneHotSpotViewModel.Instance.SwitchHotSpotImageAction();
			}
		});
	}

	/// <summary>
	/// Uses the house model of the last opened map and the hotspot's RoomSceneCode. When the room
	/// opens, the loading popup closes, PaveView is shown, both scene views are hidden, and the
	/// item's use time is passed back.
	/// </summary>
	private void _ClickHotSpot(GameObject g) {
		if (_houseSceneModel != null) {
			Debug.Log("户型的场景的ID ： " + g.GetComponent<HotSpotInfo>().RoomSceneCode);
			PopupsManager.ShowLoading();
			_houseSceneModel.OpenRoomScene(g.GetComponent<HotSpotInfo>().RoomSceneCode, delegate(GameObject obj) {
				PopupsManager.Close();
				ViewManager.ShowView(ViewName.PaveView, Vector3.zero);
				ViewManager.HideView(ViewName.SceneView);
				ViewManager.HideView(ViewName.SceneHotSpotView);
				PaveViewModel.Instance.BackHotSpot(_houseSceneModel, _sceneImageItem._SceneUseTime);
			});
		}
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if the same GameObject is registered twice.
	/// </summary>
	private void _GetListItemInfo (GameObject g) {
		_sceneList.Add(g, g.GetComponent<SceneImage>());
	}
	private Dictionary<GameObject, SceneImage> _sceneList = new Dictionary<GameObject, SceneImage>();
	private System.Action _restChildAction;
	/// <summary>
	/// Calls the reset action that SetItemInfo handed back through its ref parameter, or logs if
	/// none has been set yet.
	/// </summary>
	public void RestSceneImageList () {
		if (_restChildAction != null) {
			_restChildAction ();
		} else {
			Debug.Log ("_restChildAction 委托为空");
		}
	}
	private List<RoomSceneItemModel> sceneItemModelList = new List<RoomSceneItemModel>();

	[Header("-------- 场景类型菜单 SceneViewModel_Menu ------")]

	[SerializeField]
	private SceneType _Prefab;

	[SerializeField]
	private GameObject _SingleScene;

	[SerializeField]
	private GameObject _houseScene;

	[SerializeField]
	private UITable _SpaceTypeParent;

	[SerializeField]
	private UITable _StyleTypeParent;

	[SerializeField]
	private UIPanel _SpacePanel;

	[SerializeField]
	private UIPanel _StylePanel;

	[SerializeField]
	private SceneType _allDownload;

	[SerializeField]
	private SceneType _hadDownload;

	[SerializeField]
	private SceneType _noDownload;

	[SerializeField]
	private SceneType _newest;

	[SerializeField]
	private SceneType _popularity;

	[SerializeField]
	private SceneType _areaSize;

	/// <summary>
	/// Category items keyed by their button object; filled by InstSceneType and read by
	/// _ClickSceneTypeBtn.
	/// </summary>
	private Dictionary<GameObject, SceneType> _spaceItemList = new Dictionary<GameObject, SceneType>();
	private Dictionary<GameObject, SceneType> _styleItemList = new Dictionary<GameObject, SceneType>();

	private SpringPanel _sp;

	/// <summary>
	/// Wires the cache and sort buttons and marks "all" and "newest" as the defaults. It then
	/// builds the space and style lists and starts with the single-scene class selected.
	/// </summary>
	private void _Start_Menu () {
		
		UIEventListener.Get (_allDownload.gameObject).onClick += _AllDownload;
		UIEventListener.Get (_hadDownload.gameObject).onClick += _HadDownload;
		UIEventListener.Get (_noDownload.gameObject).onClick += _NoDownload;
		_allDownload.OnSelectType (null);

		UIEventListener.Get (_newest.gameObject).onClick += _Newest;
		UIEventListener.Get (_popularity.gameObject).onClick += _Popularity;
		UIEventListener.Get (_areaSize.gameObject).onClick += _AreaSize;
		_newest.OnSelectType (null);

		InstSpace ();
		InstStyle ();

		UIEventListener.Get (_SingleScene).onClick += _SelectRoomScene;
		UIEventListener.Get (_houseScene).onClick += _SelectHouseScene;
		_lastSceneClass = _SingleScene;
	}
	private static UIEventListener.VoidDelegate so;

	private GameObject _lastSceneClass;
	/// <summary>
	/// The delegate is swapped before it is invoked, so the query runs for the newly chosen class;
	/// the highlight and click mode follow.
	/// </summary>
	private void _SelectRoomScene (GameObject g) {
		InstSpace ();
		_InstSceneMinImage = _InstRoomImage;
		_InstSceneMinImage ();
		_SceneClassSelect(g);
		_ClickRoomImage ();
	}

	private void _SelectHouseScene (GameObject g) {
		_InstHouseSpace ();
		_InstSceneMinImage = _InstHouseImage;
		_InstSceneMinImage ();
		_SceneClassSelect(g);
		_ClickHouseImage ();
	}

	/// <summary>
	/// The previous class label gets Manager.SelectColor and the clicked one turns white; at
	/// startup the previous one is _SingleScene.
	/// </summary>
	private void _SceneClassSelect (GameObject g) {
		if (_lastSceneClass != null) {
			_lastSceneClass.GetComponent<UILabel>().color = Manager.SelectColor;
		}
		g.GetComponent<UILabel> ().color = Color.white;
		_lastSceneClass = g;
	}

	/// <summary>
	/// While delete mode is open, the first click only closes it.
	/// </summary>
	private void _AllDownload (GameObject g) {
		if (SceneImage._IsOpenDelete) {
			SceneImage.CancelDele ();
			return;
		}
		_FilterCacheScene (g);
		_allDownload.OnSelectType (g);
		RestSceneImageList ();
	}
	private void _HadDownload (GameObject g) {
		if (SceneImage._IsOpenDelete) {
			SceneImage.CancelDele ();
			return;
		}
		_FilterCacheScene (g);
		_hadDownload.OnSelectType (g);
		RestSceneImageList ();
	}
	private void _NoDownload (GameObject g) {
		if (SceneImage._IsOpenDelete) {
			SceneImage.CancelDele ();
			return;
		}
		_FilterCacheScene (g);
		_noDownload.OnSelectType (g);
		RestSceneImageList ();
	}

	/// <summary>
	/// Reads the cache type from the clicked button's SceneType and requeries with the current
	/// delegate.
	/// </summary>
	private void _FilterCacheScene (GameObject g) {
		_mCacheTypeId = g.GetComponent<SceneType>().CacheType;
		_InstSceneMinImage ();
	}
	private void _Newest (GameObject g) {
		_FilterSortScene (g);
		_newest.OnSelectType (g);
		RestSceneImageList ();
	}
	private void _Popularity (GameObject g) {
		_FilterSortScene (g);
		_popularity.OnSelectType (g);
		RestSceneImageList ();
	}
	private void _AreaSize (GameObject g) {
		_FilterSortScene (g);
		_areaSize.OnSelectType (g);
		RestSceneImageList ();
	}
	/// <summary>
	/// Same as _FilterCacheScene, but for the sort type.
	/// </summary>
	private void _FilterSortScene (GameObject g) {
		_sortTypeId = g.GetComponent<SceneType> ().SortType;
		_InstSceneMinImage ();
	}

	/// <summary>
	/// Rebuilds the space buttons only on a successful, non-null response. The last SetInfo
	/// argument is 1 here, 3 for house spaces and 2 for styles. The layout pass runs 0.3 s later.
	/// </summary>
	private void InstSpace() {
		ModelInfo.GetRoomType (delegate(KeyValuePair<bool, RoomTypeResponseModel> keyValue) {
			bool res = keyValue.Key;
			RoomTypeResponseModel resModel = keyValue.Value;
			if (!res || resModel == null) {
				Debug.Log("空间数据为空 ");
				return;
			}
			int count = resModel.list.Count;
			_ClearChild(_SpaceTypeParent.transform);
			for (int i = 0; i < count; i++) {
				SceneType st = InstSceneType (_SpaceTypeParent.transform, _ClickSpaceBtn, ref _spaceItemList);
				st.SetInfo (resModel.list [i].name, resModel.list [i].id, 1);
			}
			Invoke ("_InvokeSceneSpace", 0.3f);

		}, false);
	}

	private void _InstHouseSpace () {
		ModelInfo.GetHouseType (delegate(KeyValuePair<bool, HouseTypeResponseModel> keyValue) {
			bool res = keyValue.Key;
			HouseTypeResponseModel resModel = keyValue.Value;
			// Unlike InstSpace, this clears before checking the response, so a failed response
			// leaves the space list empty.
			_ClearChild(_SpaceTypeParent.transform);
			if (!res || resModel == null) {
				Debug.Log("户型空间数据为空 ");
				return;
			}
			int count = resModel.list.Count;
			for (int i = 0; i < count; i++) {
				SceneType st = InstSceneType(_SpaceTypeParent.transform, _ClickSpaceBtn, ref _spaceItemList);
				st.SetInfo (resModel.list [i].name, resModel.list [i].id, 3);
			}
			_SpaceTypeParent.repositionNow = true;
			_SpaceTypeParent.Reposition ();
			Invoke ("_InvokeSceneSpace", 0.3f);
		}, false);
	}

	private void _InvokeSceneSpace () {
		_SpaceTypeParent.repositionNow = true;
		_SpaceTypeParent.Reposition ();
		_SpaceTypeParent.transform.parent.GetComponent<UIScrollView> ().ResetPosition ();
	}

	private void InstStyle() {
		ModelInfo.GetStyleType (delegate(KeyValuePair<bool, StyleTypeResponseModel> keyValue) {
			bool res = keyValue.Key;
			StyleTypeResponseModel resModel = keyValue.Value;
			if (!res || resModel == null) {
				return;
			}
			int count = resModel.list.Count;
			_ClearChild(_StyleTypeParent.transform);
			for (int i = 0; i < count; i++) {
				SceneType st = InstSceneType (_StyleTypeParent.transform, _ClickStyleBtn, ref _styleItemList);
				st.SetInfo (resModel.list[i].name, resModel.list[i].id, 2);
			}
			_StyleTypeParent.repositionNow = true;
			_StyleTypeParent.Reposition ();
			Invoke ("_RestSceneStyle", 0.3f);
		}, false);
	}

	private void _RestSceneStyle () {
		_StyleTypeParent.repositionNow = true;
		_StyleTypeParent.Reposition ();
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink during
	/// the loop and every child is visited.
	/// </summary>
	private void _ClearChild (Transform parent) {
		for (int i = 0; i < parent.childCount; i++) {
			Destroy (parent.GetChild (i).gameObject);
			Resources.UnloadUnusedAssets ();
			System.GC.Collect ();
		}
	}

	/// <summary>
	/// Instantiates the prefab under parent with zero position and unit scale. The click handler is
	/// added unless onClick already equals it exactly, then the item is registered in itemList.
	/// </summary>
	private SceneType InstSceneType (Transform parent, UIEventListener.VoidDelegate clickSceneType, ref Dictionary<GameObject, SceneType> itemList) {
		SceneType st = Instantiate (_Prefab);
		Transform t = st.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		GameObject g = t.gameObject;
		if (UIEventListener.Get(g).onClick != clickSceneType) {
			UIEventListener.Get (g).onClick += clickSceneType;
		}
		itemList.Add(t.gameObject, st);
		return st;
	}

	private void _ClickSpaceBtn(GameObject g) {
		_ClickSceneTypeBtn (_spaceItemList, g, ref _spaceId);
	}

	private void _ClickStyleBtn (GameObject g) {
		_ClickSceneTypeBtn (_styleItemList, g, ref _styleId);
	}

	/// <summary>
	/// TypeId is parsed with int.Parse, which throws FormatException on non-numeric text. The
	/// parsed value goes into the ref field before the requery, so the query uses the new id.
	/// </summary>
	private void _ClickSceneTypeBtn (Dictionary<GameObject, SceneType> itemList, GameObject g, ref int typeId) {
		typeId = int.Parse(itemList[g].TypeId);
		_InstSceneMinImage ();
		SceneType tModel = itemList [g];
		tModel.OnSelectType (null);
		RestSceneImageList ();
	}
}
