/*
 * Runs a Unity NGUI paving screen with four parts: a full-screen toggle that slides the
 * series/product panel and the right menu out and back in, paving channels that feed
 * PavingManager's Main/Red/Green/Blue product slots, a product list with search and favourites,
 * and a slider panel for tile-gap width, gap colour and global light. Start wires every region's
 * events once. OnEnable re-lays the right-hand buttons for the current room, and OnDestroy removes
 * the static and singleton hooks. A product click goes through PaveView_PaveAll.GetPaveSeries to
 * SetPave. SetPave picks a channel layout from goods_common_use and keeps a delegate that handles
 * later picks of the same kind. Shared state includes _isFullScreen, _passNum, _currentIndex and
 * the static Instance.
 */
using System;
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

/// <summary>
/// Awake publishes the component in the static Instance and OnDestroy clears it, so at most one
/// live view is reachable through that field.
/// </summary>
public class PaveViewModel : MonoBehaviour
{
	#region 全屏功能
	/// <summary>
	/// These start with the same values _TrayToDecoration stages. _FullScreenBtnStae copies them
	/// onto the full-screen button whenever the right tween finishes.
	/// </summary>
	private string _fullScreenLogoSpriteName = "Icon_TrayToDecoration";
	private string _fullScreenTextName = "试装";
	/// <summary>
	/// 动画的父GameObject
	/// </summary>
	[SerializeField] private TweenPosition _seriesAndProductween;
	/// <summary>
	/// 返回场景
	/// </summary>
	[SerializeField] private GameObject _BackSceneView;
	/// <summary>
	/// VR模式
	/// </summary>
	[SerializeField] private GameObject _VR;
	/// <summary>
	/// 分享按钮
	/// </summary>
	[SerializeField] private GameObject _Share;
	/// <summary>
	/// 重置按钮
	/// </summary>
	[SerializeField] private GameObject _restScene;
	/// <summary>
	/// 按钮的Grid
	/// </summary>
	[SerializeField] private UIGrid _grid;
	/// <summary>
	/// 全屏的父物体
	/// </summary>
	[SerializeField] private GameObject _fullScreen;
	/// <summary>
	/// 拖动产品
	/// </summary>
	[SerializeField] private ProductModelData _dragProduct;
	/// <summary>
	/// 宽屏左边的Bg
	/// </summary>
	[SerializeField] private GameObject _twoSidesBg;
	/// <summary>
	/// Exposes the serialized drag product so other components can read or replace it.
	/// </summary>
	public ProductModelData _DragProduct
	{
		get
		{
			return _dragProduct;
		}

		set
		{
			_dragProduct = value;
		}
	}
	/// <summary>
	/// Optional static hook run after the mode-specific _backSceneViewAction, once the room scene
	/// has finished closing. When it is null, nothing extra runs.
	/// </summary>
	public static System.Action _backEndDel;
	private UISprite _fullScreenLogo;
	private UILabel _fullScreenText;
	/// <summary>
	/// It starts true, and every toggle flips it before the current full-screen action runs. The
	/// tween-finished handlers then copy the new value onto the back, share, reset and VR buttons.
	/// </summary>
	private bool _isFullScreen = true;
	public static PaveViewModel Instance;//存放自身的 Unity 实例
	/// <summary>
	/// Static return path, set by BackSceneList or BackHotSpot. It chooses which views
	/// OnBackSceneView restores. OnDestroy clears it.
	/// </summary>
	private static Action _backSceneViewAction;
	private UILabel _useTime;
	private RoomSceneItemModel _currentRoomModel;
	private HouseSceneItemModel _currentHouseModel;

	/// <summary>
	/// Close_FullScreen OR Open_FullSCreen Action
	/// </summary>
	private Action _fullScreenAction;
	/// <summary>
	/// 再次选择同类产品时设置铺贴通道产品
	/// </summary>
	private Action<GoodsCommonItemModel> _SetPassProduct;
	/// <summary>
	/// Holds the combined use of the last product passed to GetPave. The starting "-1" lets the
	/// first pick take the full setup path. After that, a matching value means a repeat pick of the
	/// same kind.
	/// </summary>
	private string _lastProductUse = "-1";
	private void Awake ()
	{
		// Awake runs before Start on active objects, so other components' Start methods can
		// already reach Instance.
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
		_backSceneViewAction = null;
		// This removes the exact delegate instance stored in _areaSettingAction by _Start_Setting.
		// Removing a freshly written lambda would leave that subscription in place.
		Singleton<PavingManager>.Instance.onAreaSettingEvent -= _areaSettingAction;
		OnDestroy_RightUI ();
	}
	/// <summary>
	/// The order matters. _fullScreenAction must be set before any toggle, and _FullScreenAddEvent
	/// needs the serialized tweens. The region Start methods then hook their own controls.
	/// </summary>
	void Start ()
	{
		// 设置全屏GameObject的Logo信息
		_fullScreenLogo = _fullScreen.transform.Find ("Icon").GetComponentInChildren<UISprite> ();
		_fullScreenText = _fullScreen.GetComponentInChildren<UILabel> ();

		UIEventListener.Get (_fullScreen).onClick += OnFullScreen;
		UIEventListener.Get (_BackSceneView).onClick += OnBackSceneView;
		// 试装的事件初始化
		_fullScreenAction = new Action (_CloseFullScreen);
		_FullScreenAddEvent ();
		Start_RightUI ();
		_Start_Setting ();
		_Start_Product ();
		Start_PavePass ();
	}

	/// <summary>
	/// OnEnable_RightUI runs first. On wide screens it sets _VR by is_pano, but the VR-support
	/// block below runs later, so its SetActive on _VR is the one that sticks.
	/// </summary>
	private void OnEnable ()
	{
		OnEnable_RightUI ();
		// On wide screens, the side background is hidden for panorama rooms and shown for all
		// others.
		if (ResolutionUtility.IsWideScreen) {
			if (AppConfig.CurrentRoomSceneInstance.is_pano) {
				_twoSidesBg.SetActive (false);
			} else {
				_twoSidesBg.SetActive (true);				
			}
		}
		// Rooms that support VR get a grid with cell height 212 at y 440. Other rooms get cell
		// height 270 at y 396. Reposition then re-lays the grid children with the new spacing.
		if (AppConfig.CurrentRoomSceneInstance.IsSupportVR ()) {
			if (_VR != null) {
				_VR.SetActive (true);	
				_grid.cellHeight = 212f;
				_grid.transform.localPosition = new Vector3 (872f, 440f, 0);
				_grid.Reposition ();
			}
		} else {
			if (_VR != null) {
				_VR.SetActive (false);	
				_grid.cellHeight = 270f;
				_grid.transform.localPosition = new Vector3 (872f, 396f, 0);
				_grid.Reposition ();
			}
		}
	}

	/// <summary>
	/// 返回场景界面，场景的界面有四种情况 储物放组，场景视图，热点场景视图，单品场景视图。
	/// </summary>
	/// <param name="g">G.</param>
	private void OnBackSceneView (GameObject g)
	{
		// Any open area-switch panel is closed before the room scene starts closing.
		CloseSwitchArea ();
		// Both the mode action and the static hook run only inside Close's completion callback.
		// BackSceneList or BackHotSpot must have set _backSceneViewAction before this button is
		// clicked.
		AppConfig.CurrentRoomSceneInstance.Close (delegate {
			_backSceneViewAction.Invoke ();
			if (_backEndDel != null) {
				_backEndDel.Invoke ();
			}
		});
	}

	/// <summary>
	/// 普通场景下 返回 按钮的事件。
	/// </summary>
	/// <param name="currentRoomModel">Current room model.</param>
	/// <param name="useTime">Use time.</param>
	public void BackSceneList (RoomSceneItemModel currentRoomModel, UILabel useTime)
	{
		// Only records the target and label. Nothing closes until the back button fires
		// OnBackSceneView.
		_useTime = useTime;
		_currentRoomModel = currentRoomModel;
		_backSceneViewAction = _BackSceneList;
	}

	private void _BackSceneList ()
	{
		if (_currentRoomModel != null) {
			// After the room model closes, the scene list is shown, this view is hidden, and the
			// label is refreshed from use_num.
			_currentRoomModel.Close (() => {
				ViewManager.ShowView (ViewName.SceneView);
				ViewManager.HideView (ViewName.PaveView);
				if (_useTime != null) {
					_useTime.text = _currentRoomModel.use_num;
				}
			});
		}
	}

	/// <summary>
	/// 热点场景下 返回 按钮的事件
	/// </summary>
	/// <param name="currentHouse">Current house.</param>
	/// <param name="useTime">Use time.</param>
	public void BackHotSpot (HouseSceneItemModel currentHouse, UILabel useTime)
	{
		_useTime = useTime;
		_currentHouseModel = currentHouse;
		_backSceneViewAction = _BackHotSpot;
	}

	private void _BackHotSpot ()
	{
		if (_currentHouseModel != null) {
			// Shows both the hotspot view and the scene view. The usage label is filled later,
			// when the UsageCount callback delivers the number.
			_currentHouseModel.CloseRoomScene (() => {
				ViewManager.ShowView (ViewName.SceneHotSpotView);	
				ViewManager.ShowView (ViewName.SceneView);
				ViewManager.HideView (ViewName.PaveView);
				if (_useTime != null) {
					_currentHouseModel.UsageCount (delegate(int num) {
						_useTime.text = num.ToString ();
					});
				}
			});
		}
	}
	/// <summary>
	/// Each handler fires when its tween finishes in either direction, so button visibility follows
	/// whatever _isFullScreen holds at that moment. The VR handler is added only on mobile builds
	/// that are not the Windows player.
	/// </summary>
	private void _FullScreenAddEvent ()
	{
		EventDelegate.Add (_seriesAndProductween.onFinished, _SwitchBackSceneBtn);
		EventDelegate.Add (_rightTween.onFinished, _FullScreenBtnStae);
		EventDelegate.Add (_rightTween.onFinished, _SwitchShareBtn);
		EventDelegate.Add (_rightTween.onFinished, _SwitchRestSceneBtn);
		if (Manager.IsMobile && Application.platform != RuntimePlatform.WindowsPlayer) {
			EventDelegate.Add (_rightTween.onFinished, _SwitchVRBrn);
		}
	}

	private void _SwitchBackSceneBtn ()
	{
		// The back button follows the series panel tween. The other buttons follow the right
		// tween.
		_BackSceneView.SetActive (_isFullScreen);
	}

	private void _SwitchVRBrn ()
	{
		// When the room does not support VR, _VR is left in its current state.
		if (AppConfig.CurrentRoomSceneInstance.IsSupportVR ()) {
			_VR.SetActive (_isFullScreen);
		}
	}

	private void _SwitchShareBtn ()
	{
		_Share.SetActive (_isFullScreen);
	}

	private void _SwitchRestSceneBtn ()
	{
		_restScene.SetActive (_isFullScreen);
	}

	/// <summary>
	/// Applies whichever sprite and text _TrayToDecoration or _Preview staged last. On narrow
	/// screens it also fixes the logo width to 52, with height following the width.
	/// </summary>
	private void _FullScreenBtnStae ()
	{
		_fullScreenLogo.spriteName = _fullScreenLogoSpriteName;
		_fullScreenLogo.MakePixelPerfect ();
		_fullScreenText.text = _fullScreenTextName;
		if (ResolutionUtility.IsWideScreen) {
			return;
		}
		_fullScreenLogo.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		_fullScreenLogo.width = 52;
	}

	/// <summary>
	/// Only stages values; they appear on the button after the next right-tween finish.
	/// </summary>
	private void _TrayToDecoration ()
	{
		_fullScreenLogoSpriteName = "Icon_TrayToDecoration";
		_fullScreenTextName = "试装";
	}

	/// <summary>
	/// Staged by _CloseFullScreen, so the label changes once the panels have slid back in.
	/// </summary>
	private void _Preview ()
	{
		_fullScreenLogoSpriteName = "Icon_Eyes";
		_fullScreenTextName = "预览";
	}

	/// <summary>
	/// Click entry point. After the toggle, camera auto-rotation follows the new _isFullScreen and
	/// the last selected MyButton is reset.
	/// </summary>
	public void OnFullScreen (GameObject g)
	{
		OnFullScreen ();		
		AppConfig.IsAutoRotateCamera = _isFullScreen;
		if (MyButton.LastButton != null) {
			MyButton.LastButton.RestSelect ();
		}
	}

	/// <summary>
	/// Returns true only when the paving-channel menu was open and this call closed it.
	/// </summary>
	public bool OnFullScreen ()
	{
		_isFullScreen = !_isFullScreen;
		_fullScreenAction.Invoke ();
		return ClosePavePassMenu ();
	}

	//产品拖动完毕
	public void OnFullScreen_DragProductEnd ()
	{
		// Same toggle as OnFullScreen, but it leaves the channel menu, camera rotation and button
		// selection untouched.
		_isFullScreen = !_isFullScreen;
		_fullScreenAction.Invoke ();
	}

	/// <summary>
	/// _OpenFullScreen and _CloseFullScreen each store the other in _fullScreenAction, so
	/// successive invocations alternate. On desktop, PaveView_Pave is also told to open or close
	/// its full-screen state.
	/// </summary>
	private void _OpenFullScreen ()
	{
		PaveView_SeriesControl.Instance._ProductAndSeriesOutScreen ();
		_RightGroupOutScreen ();
		_TrayToDecoration ();		
		if (!Manager.IsMobile) {
			PaveView_Pave.Instance.OpenFullScreen ();			
		}
		_fullScreenAction = new Action (_CloseFullScreen);
	}

	private void _CloseFullScreen ()
	{		
		// The close path guards against a missing series control. The open path calls it directly.
		if (PaveView_SeriesControl.Instance != null) {								
		PaveView_SeriesControl.Instance._productAndSeriesIntoScreen ();
		}
		_RightGroupIntoScreen ();
		_Preview ();		
		if (!Manager.IsMobile) {
			PaveView_Pave.Instance.CloseFullScreen ();			
		}
		_fullScreenAction = new Action (_OpenFullScreen);	
	}

	/// <summary>
	/// 选择产品后设置铺贴
	/// </summary>
	/// <param name="productModel">Product model.</param>
	public void SetPave (GoodsCommonItemModel productModel)
	{
		// SetPave is the callback that _ClickProduct hands to GetPaveSeries.
		GetPave (productModel);
	}

	private void GetPave (GoodsCommonItemModel productModel)
	{
		string productUse = productModel.goods_common_use;
		// combineUse is compared with _lastProductUse to tell a repeat pick from a new kind of
		// product.
		string combineUse = String_Expand.Combine (productUse);
		//同类产品再次选择
		if (_lastProductUse == combineUse) {
			if (_SetPassProduct != null) {
				_SetPassProduct.Invoke (productModel);
			}
			return;
		}
		// Recorded before setup, so the next pick of the same kind takes the repeat branch above.
		_lastProductUse = combineUse;
		PaveView_Pave.Instance.SelectQDPave ();
		//角砖
		if (productModel.goods_common_use == "12" || productModel.goods_common_use == "10") {
			InitJiaoZhuanPassInfo (productModel);
			_SetPassProduct = delegate(GoodsCommonItemModel product) {
				if (product.goods_common_use == combineUse) {
					SetZhuZhuanPassInfo (product);
				} else {
					SetJiaoZhuanPassInfo (product);
				}
			};
			return;
		}
		//主砖
		if (productModel.goods_common_use == "9" || productModel.goods_common_use == "11") {
			InitZhuZhuanPassInfo (productModel);
			_SetPassProduct = delegate(GoodsCommonItemModel product) {
				if (product.goods_common_use == combineUse) {
					SetZhuZhuanPassInfo (product);
				} else {
					SetJiaoZhuanPassInfo (product);
				}
			};
			return;
		}
		// Any other use rebuilds the channels from the current PavingManager.PavingTypeItem and
		// fills every open channel with this product. Later picks go round-robin through
		// SetPavePassInfo, and QD pave is re-selected each time.
		InitPavePass1 (PavingManager.PavingTypeItem);
		InitPavePassInfo (productModel);
		_SetPassProduct = delegate(GoodsCommonItemModel product) {
			SetPavePassInfo (product);
			PaveView_Pave.Instance.SelectQDPave ();
		};
	}

	/// <summary>
	/// Maps "10" to "9" and "12" to "11", and returns anything else unchanged. For example, "12"
	/// becomes "11" and "7" stays "7".
	/// </summary>
	private string _ProductUseConverter (string productUse)
	{
		if (productUse == "10") {
			return "9";
		}
		if (productUse == "12") {
			return "11";
		}
		return productUse;
	}

	/// <summary>
	/// Ignores its argument and only installs _SetNoPaveProduct as the repeat-pick handler.
	/// </summary>
	private void _InitNoPassPaveProduct (GoodsCommonItemModel productModel)
	{
		_SetPassProduct = _SetNoPaveProduct;
	}

	/// <summary>
	/// Switches to HP pave and makes the product the main slot.
	/// </summary>
	private void _SetNoPaveProduct (GoodsCommonItemModel productModel)
	{
		PaveView_Pave.Instance.Select_HPPave ();
		PavingManager.ProductItem_Main = productModel;
	}
	#endregion

	#region 铺贴通道

	[Header ("_______ 铺贴通道 PaveViewModel_PavePass ______")]
	[SerializeField] private TweenScale _passTween;//铺贴通道打开动画
	[SerializeField] private UISprite _pavePassBg;//铺贴通道背景
	[SerializeField] private PaveView_PavePassProduct[] _pavePassProduct;//铺贴通道产品下标1
	[SerializeField] private UILabel _paveSeriesPrefab;

	private PavingTypeItemModel _currentPaveModel;
	/// <summary>
	/// Guards the channel menu tween so that opening or closing twice does not replay it.
	/// </summary>
	private bool _isOpened;//是否打开
	/// <summary>
	/// Parsed from display_channel_number. Values below 2 mean the channel menu stays closed and
	/// the product goes straight to the main slot.
	/// </summary>
	private int _passNum;//铺贴通道数量0 1 2 3
	/// <summary>
	/// The channel the next round-robin product goes into. A channel click sets it, and
	/// SetPavePassInfo and SetZhuZhuanPassInfo advance it.
	/// </summary>
	private int _currentIndex;//当前应该添加的产品下标

	private void Start_PavePass ()
	{
		// pavePass is declared inside the loop, so each click handler captures its own channel. A
		// click selects that channel and makes its _Index the next write target.
		for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
			var pavePass = _pavePassProduct [i];

			UIEventListener.Get (pavePass.gameObject).onClick += delegate(GameObject g) {				
				pavePass.SelectPavePass ();
				_currentIndex = pavePass._Index;
			};
		}
	}
	/// <summary>
	/// 打开铺贴通道菜单
	/// </summary>
	public void OpenPavePassMenu ()
	{
		// Makes OpenPavePassMenu idempotent.
		if (_isOpened) {
			return;
		}
		_passTween.Play (true);
		_isOpened = true;		
	}

	/// <summary>
	/// 关闭铺贴通道菜单
	/// </summary>
	public bool ClosePavePassMenu ()
	{		
		// The tween reverses only if the menu is open. The return value tells OnFullScreen whether
		// anything closed.
		if (_isOpened) {
			_passTween.Play (false);
			_isOpened = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 产品 铺贴初始化铺贴通道
	/// </summary>
	/// <param name="paveModel">Pave model.</param>
	public void InitPavePass (PavingTypeItemModel paveModel)
	{
		if (paveModel == null) {
			Debug.Log ("______ 铺贴样式为空 ");
		}
		PavingManager.PavingTypeItem = paveModel;
		// int.Parse throws FormatException for a display_channel_number that is not an integer.
		_passNum = int.Parse (paveModel.display_channel_number);
		if (_passNum >= 2) {
			#region 布局切换
			// With the same product_type_id as the current layout, channel contents are kept. With
			// a different id, every channel is overwritten with _CurrentProduct. On the first
			// layout, only the first _passNum channels that are empty or hold another use are
			// filled.
			if (_currentPaveModel != null && paveModel.product_type_id == _currentPaveModel.product_type_id) {
			} else 
				//产品和当前产品不同初始化处理
			if (_currentPaveModel != null && paveModel.product_type_id != _currentPaveModel.product_type_id) {						
					for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
						_pavePassProduct [i].SetPavePassInfo (_CurrentProduct);							
						_SwitchSetPassProduct (i, _CurrentProduct);
					}
				}//没有产品，第一次加载布局初始化处理			 
				else if (_currentPaveModel == null) {				
					_currentIndex = 0;
					for (int i = _passNum - 1; i >= 0; i--) {
						if (_pavePassProduct [i]._ProductModel == null || _pavePassProduct [i]._ProductModel.goods_common_use != paveModel.product_type_id) {							
							_pavePassProduct [i].SetPavePassInfo (_CurrentProduct);							
							_SwitchSetPassProduct (i, _CurrentProduct);
						}
					}
				}	
			
			#endregion

			// Shows the menu, sizes the background and selects channel 0. Then channels beyond
			// _passNum are closed and their slots nulled, and open channels are refilled by
			// _AddFullProductPass.
			OpenPavePassMenu ();
			
			_SetPassBg (_passNum);
			_currentPaveModel = paveModel;
			_pavePassProduct [0].SelectPavePass ();
			_currentIndex = 0;
			for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
				if (i > _passNum - 1) {
					_pavePassProduct [i].ClosePass ();
					_SwitchSetPassProduct (i, null);
				} else {
					_pavePassProduct [i].OpenPass ();	
					_AddFullProductPass (i);
				}
			}
		} else {		
			PavingManager.ProductItem_Main = _CurrentProduct;
			ClosePavePassMenu ();
		}
	}

	/// <summary>
	/// 初始化铺贴通道1
	/// </summary>
	/// <param name="paveModel">Pave model.</param>
	public void InitPavePass1 (PavingTypeItemModel paveModel)
	{
		// Unlike InitPavePass, a null layout closes the menu and stops there.
		if (paveModel == null) {
			ClosePavePassMenu ();
			return;
		}
		PavingManager.PavingTypeItem = paveModel;
		_passNum = int.Parse (paveModel.display_channel_number);
		// Same layout switch as InitPavePass, except open channels are not refilled through
		// _AddFullProductPass. The below-two branch also leaves the menu state alone.
		if (_passNum >= 2) {
			#region 布局切换
			if (_currentPaveModel != null && paveModel.product_type_id == _currentPaveModel.product_type_id) {              
			} else 
				//产品和当前产品不同初始化处理
			if (_currentPaveModel != null && paveModel.product_type_id != _currentPaveModel.product_type_id) {						
					for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
						_pavePassProduct [i].SetPavePassInfo (_CurrentProduct);							
						_SwitchSetPassProduct (i, _CurrentProduct);
						//执行一次第一个选择 产生的结果和初始化时一样
						_pavePassProduct [0].SelectPavePass ();
						_currentIndex = 0;
					}
				} 
				//没有产品，第一次加载布局初始化处理			 
				else if (_currentPaveModel == null) {	
				_pavePassProduct [0].SelectPavePass ();
				_currentIndex = 0;
					for (int i = _passNum - 1; i >= 0; i--) {
						if (_pavePassProduct [i]._ProductModel == null || _pavePassProduct [i]._ProductModel.goods_common_use != paveModel.product_type_id) {							
							_pavePassProduct [i].SetPavePassInfo (_CurrentProduct);							
							_SwitchSetPassProduct (i, _CurrentProduct);
						}
					}
				}	
			
			#endregion
			
			
			_SetPassBg (_passNum);
			_currentPaveModel = paveModel;
			OpenPavePassMenu ();
			for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
				if (i > _passNum - 1) {
					_pavePassProduct [i].ClosePass ();
				// Repeated for each closed channel; the outcome is the same as calling it once.
				_pavePassProduct [0].SelectPavePass ();
				_currentIndex = 0;
					_SwitchSetPassProduct (i, null);
				} else {
					_pavePassProduct [i].OpenPass ();	
				}
			}			

		} else {
			PavingManager.ProductItem_Main = _CurrentProduct;	
		}
	}

	private void _SetPassBg (int passNum)
	{
		// For example, 3 channels gives 3 * 136 + 10 = 418 and 2 channels gives 282.
		_pavePassBg.height = passNum * 136 + 10;
	}

	/// <summary>
	/// 普通产品 铺贴通道内的产品初始化
	/// </summary>
	/// <param name="productModel">Product model.</param>
	public void SetPavePassInfo (GoodsCommonItemModel productModel)
	{
		// Without a paving type or with fewer than two channels, channel 0 and the main slot take
		// the product and the menu closes.
		if (PavingManager.PavingTypeItem == null || _passNum < 2) {
			PavingManager.ProductItem_Main = productModel;
			_pavePassProduct [0].SetPavePassInfo (productModel);	
			ClosePavePassMenu ();
			return;
		}
		OpenPavePassMenu ();
		int _maxIndex = _passNum - 1;
		// Wraps an out-of-range index, for instance one left by a channel click or by a layout
		// with more channels.
		if (_currentIndex > _maxIndex) {
			_currentIndex = 0;			
		} 				
		// Trace with _passNum 3 and _currentIndex 2: channel 2 and the Green slot get the product,
		// channel 0 is selected, and the index becomes 3. The next call wraps it to 0.
		_pavePassProduct [_currentIndex].SetPavePassInfo (productModel);
		_SwitchSetPassProduct (_currentIndex, productModel);
		int _tempIndex = _currentIndex + 1;
		if (_tempIndex > _maxIndex) {
			_tempIndex = 0;
		}
		_pavePassProduct [_tempIndex].SelectPavePass ();
		_currentIndex++;
	}

	/// <summary>
	/// 全屏铺贴通道内的产品初始化
	/// </summary>
	private void _AddFullProductPass (int passIndex)
	{
		// A channel is replaced only when it is empty or holds a different goods_common_use.
		// PavingManager slots are not touched here.
		if (_pavePassProduct [passIndex]._ProductModel == null || _pavePassProduct [passIndex]._ProductModel.goods_common_use != _CurrentProduct.goods_common_use) {
			_pavePassProduct [passIndex].SetPavePassInfo (_CurrentProduct);
		}
	}

	/// <summary>
	/// 第一次点击铺贴产品 通道1 产品初始化
	/// </summary>
	/// <param name="productModel">Product model.</param>
	public void InitPavePassInfo (GoodsCommonItemModel productModel)
	{
		// With _passNum 2 and four channels, channels 0 and 1 get the product (Main and Red),
		// while channels 2 and 3 are cleared and Green and Blue are nulled. With _passNum 0, every
		// channel is cleared.
		for (int i = _pavePassProduct.Length - 1; i >= 0; i--) {
			if (i > _passNum - 1) {
				_pavePassProduct [i].ClearPass ();
				_SwitchSetPassProduct (i, null);
			} else {
				_pavePassProduct [i].SetPavePassInfo (productModel);	
				_SwitchSetPassProduct (i, productModel);
			}
		}
		// With no channels, the main slot falls back to _CurrentProduct.
		if (_passNum == 0) {
			PavingManager.ProductItem_Main = _CurrentProduct;
		}
		_pavePassProduct [0].SelectPavePass ();
	}

	/// <summary>
	/// 放点角砖 角砖设置产品    第一排摆放
	/// </summary>
	/// <param name="ProductModel">Product model.</param>
	public void InitJiaoZhuanPassInfo (GoodsCommonItemModel productModel)
	{
		// Opens the three-channel layout, then puts the product in channel 2 and the Green slot.
		_OpenJiaoZhuanPass ();
		//修改铺贴颜色为绿色
		_pavePassProduct [2].SelectPavePass ();
		_pavePassProduct [2].SetPavePassInfo (productModel);
		PavingManager.ProductItem_Green = productModel;
		// With channel 0 empty there is nothing to reconcile against.
		if (_pavePassProduct [0]._ProductModel == null) {
			return;
		}
		// If channel 0 holds a use other than productModel.goods_common_use.ReduceOne(), channels
		// 0 and 1 are cleared along with the Main and Red slots.
		if (_pavePassProduct [0]._ProductModel != null && _pavePassProduct [0]._ProductModel.goods_common_use != productModel.goods_common_use.ReduceOne ()) {
			_pavePassProduct [0].ClearPass ();
			_pavePassProduct [1].ClearPass ();
			PavingManager.ProductItem_Main = null;
			PavingManager.ProductItem_Red = null;
		}

	}

	/// <summary>
	/// Same as InitJiaoZhuanPassInfo without reopening the layout, so the current channel
	/// visibility is kept.
	/// </summary>
	public void SetJiaoZhuanPassInfo (GoodsCommonItemModel productModel)
	{		
		//修改铺贴颜色为绿色
		_pavePassProduct [2].SelectPavePass ();
		_pavePassProduct [2].SetPavePassInfo (productModel);
		PavingManager.ProductItem_Green = productModel;
		if (_pavePassProduct [0]._ProductModel == null) {
			return;
		}
		if (_pavePassProduct [0]._ProductModel != null && _pavePassProduct [0]._ProductModel.goods_common_use != productModel.goods_common_use.ReduceOne ()) {
			_pavePassProduct [0].ClearPass ();
			_pavePassProduct [1].ClearPass ();
			PavingManager.ProductItem_Main = null;
			PavingManager.ProductItem_Red = null;
		}

	}

	/// <summary>
	/// Puts the product in channels 0 and 1 (Main and Red) and clears Blue. Channel 2 and Green are
	/// cleared when channel 2 holds a use other than productModel.goods_common_use.AddOne().
	/// </summary>
	public void InitZhuZhuanPassInfo (GoodsCommonItemModel productModel)
	{
		_OpenJiaoZhuanPass ();
		//修改铺贴颜色为红色
		_pavePassProduct [0].SelectPavePass ();
		_pavePassProduct [0].SetPavePassInfo (productModel);
		_pavePassProduct [1].SetPavePassInfo (productModel);
		PavingManager.ProductItem_Main = productModel;
		PavingManager.ProductItem_Red = productModel;
		PavingManager.ProductItem_Blue = null;
		if (_pavePassProduct [2]._ProductModel != null && _pavePassProduct [2]._ProductModel.goods_common_use != productModel.goods_common_use.AddOne ()) {
			_pavePassProduct [2].ClearPass ();			
			PavingManager.ProductItem_Green = null;
		}	
	}


	/// <summary>
	/// 再次点击同样的产品执行动作
	/// </summary>
	/// <param name="productModel"></param>
	private void _SetJiaoZhuanProduct (GoodsCommonItemModel productModel)
	{
		// int.Parse throws on a non-numeric use. An even use such as "12" goes to
		// SetJiaoZhuanPassInfo, and an odd use such as "9" goes to SetZhuZhuanPassInfo.
		Debug.LogError ("再次点击角砖");
		PaveView_Pave.Instance.Select_HPPave ();
		if (int.Parse (productModel.goods_common_use) % 2 == 0) {
			SetJiaoZhuanPassInfo (productModel);
		} else {
			SetZhuZhuanPassInfo (productModel);
		}
	}

	/// <summary>
	/// 第二次放点角砖  第二排角砖摆放
	/// </summary>
	/// <param name="productModel"></param>
	public void SetZhuZhuanPassInfo (GoodsCommonItemModel productModel)
	{
		// A different kind in channel 0 resets both main channels to this product and sets the
		// index to 0. Those slots are assigned directly rather than through _SwitchSetPassProduct.
		if (_pavePassProduct [0]._ProductModel == null || _pavePassProduct [0]._ProductModel.goods_common_use != productModel.goods_common_use) {
			_pavePassProduct [0].SelectPavePass ();
			_pavePassProduct [0].SetPavePassInfo (productModel);
			_pavePassProduct [1].SetPavePassInfo (productModel);
			PavingManager.ProductItem_Main = productModel;
			PavingManager.ProductItem_Red = productModel;
			_currentIndex = 0;
		} else {
			// Same kind alternates between channels 0 and 1. From index 0, channel 0 (Main) is
			// written, channel 1 is selected, and the index becomes 1. The next call writes
			// channel 1 (Red) and selects channel 0. The call after that wraps to 0.
			if (_currentIndex > 1) {
				_currentIndex = 0;			
			} 				
			_pavePassProduct [_currentIndex].SetPavePassInfo (productModel);
			int _tempIndex = _currentIndex + 1 > 1 ? 0 : _currentIndex + 1;
			_pavePassProduct [_tempIndex].SelectPavePass ();
			_SwitchSetPassProduct (_currentIndex, productModel);
			_currentIndex++;
		}
	}
    /// <summary>
    /// 想要添加角砖到 通道2 先使用该方法
    /// </summary>
    private void _OpenJiaoZhuanPass()
    {
        // Sizes the background for three channels (418) and shows channels 0 to 2. Indexing [3]
        // needs at least four channel entries.
        _SetPassBg(3);
        _pavePassProduct[0].OpenPass();
        _pavePassProduct[1].OpenPass();
        _pavePassProduct[2].OpenPass();
        _pavePassProduct[3].ClosePass();
    }

	/// <summary>
	/// 设置的产品 分给 铺贴通道产品里
	/// </summary>
	/// <param name="i">下标</param>
	/// <param name="product">产品数据类</param>
	private void _SwitchSetPassProduct (int i, GoodsCommonItemModel product)
	{
		// Channel indices 0 to 3 map to the Main, Red, Green and Blue slots. Any other index
		// changes nothing.
		switch (i) {
		case 0:
			PavingManager.ProductItem_Main = product;
			break;
		case 1:
			PavingManager.ProductItem_Red = product;
			break;
		case 2:
			PavingManager.ProductItem_Green = product;
			break;
		case 3:
			PavingManager.ProductItem_Blue = product;
			break;
		}
	}
	#endregion

	#region 产品
	[Header ("_________ 产品 PaveViewModel_Product _________")]
	[SerializeField] private WrapContent _ProductList;//产品列表
	[SerializeField] private UIInput _search;//产品搜索
	[SerializeField] private GameObject _favorites;//收藏夹

	private GoodsCommonItemModel _currentProduct;//当前选择的 产品数据类		
	/// <summary>
	/// 当前的产品数据类
	/// </summary>
	public GoodsCommonItemModel _CurrentProduct {
		get {
			return _currentProduct;
		}
	}

	public WrapContent ProductList {
		get {
			return _ProductList;
		}
	}
	/// <summary>
	/// 全部产品的数据集合
	/// </summary>
	private List<GoodsCommonItemModel> productDataList = new List<GoodsCommonItemModel> ();

	/// <summary>
	/// Maps each list item object to its Product component. _AddProductComponent fills it as items
	/// are created. Looking up an unregistered object throws KeyNotFoundException.
	/// </summary>
	private Dictionary<GameObject, Product> _productItemList = new Dictionary<GameObject, Product> ();//所有产品

	private Product _currentProductItem;

	private void _Start_Product ()
	{
		EventDelegate.Add (_search.onChange, _OnSearch);
		UIEventListener.Get (_search.gameObject).onClick += delegate {						
			RestFavoriteColor ();
		};
		UIEventListener.Get (_favorites).onClick += _InitFavoritesProduct;	
	}

	/// <summary>
	/// 实例化 产品列表
	/// </summary>
	public void InstProduct (List<GoodsCommonItemModel> productList)
	{
		// A null or empty list yields a count of 0. The old highlight is reset and forgotten
		// because the list now shows different data, and the list position is reset.
		int _productCount = 0;
		productDataList = productList;
		if (productDataList == null || productDataList.Count < 1) {
			_productCount = 0;	
		} else {
			_productCount = productDataList.Count;
		}
		_ProductList.SetItemInfo (_productCount, ProductInfo, _ClickProduct, _AddProductComponent, false);
		if (_currentProductItem != null) {
			_currentProductItem.RestSelectEffct2 ();
			_currentProductItem = null;
		}
		_ProductList.RestItemPos ();
		_ProductList.RestListTrans ();
	}

	/// <summary>
	/// 产品数据赋值
	/// </summary>
	/// <param name="t">T.</param>
	/// <param name="i">The index value.</param>
	public void ProductInfo (Transform t, int i)
	{
		// The indexer throws for an unknown object rather than returning null. The null check
		// covers an item registered without a Product component.
		Product product = _productItemList [t.gameObject];
		if (product == null) {
			Debug.LogError ("没有添加 ItemInfo 组件");
			return;
		}
		// i indexes productDataList, which must be the list passed to the most recent InstProduct.
		product.SetProductInfo (productDataList [i], i);
		product.RollEffct1 (false);
	}

	private void _AddProductComponent (GameObject g)
	{
		// Dictionary.Add throws ArgumentException if the same object is registered twice.
		_productItemList.Add (g, g.GetComponent<Product> ());
	}

	/// <summary>
	/// Highlights the item, closes the series panel through its stored action, and records the
	/// current product. It then asks PaveView_PaveAll for the series, passing SetPave and
	/// ClosePaveGroup as callbacks.
	/// </summary>
	public void _ClickProduct (GameObject g)
	{
		Product _product = _productItemList [g];
		_currentProductItem = _product;
		_product.SelectEffct2 ();
		if (PaveView_SeriesControl.Instance._CloseSeriesAction != null) {
			PaveView_SeriesControl.Instance._CloseSeriesAction.Invoke ();
		}
		_currentProduct = _product.ProductModel;
		PaveView_PaveAll._Instance.GetPaveSeries (_product.ProductModel, SetPave, PaveView_Pave.Instance.ClosePaveGroup);
		//切换布局关闭
		CloseSwitchArea ();
		if (MyButton.LastButton != null) {
			MyButton.LastButton.RestSelect ();
		}
	}

	/// <summary>
	/// Default selection bypasses the series lookup and calls SetPave directly. It does not record
	/// _currentProductItem, so a later InstProduct will not reset this highlight.
	/// </summary>
	public void _DefaultSelectProduct (GameObject g)
	{
		Product _product = _productItemList [g];
		_product.SelectEffct2 ();
		Debug.Log ("产品用途 ： " + _product.ProductModel.goods_common_use);
		_currentProduct = _product.ProductModel;	
		SetPave (_product.ProductModel);

	}

	private void _OnSearch ()
	{
		// ClearSearch sets this flag while it empties the field, so an onChange raised by that
		// assignment does not start a search.
		if (_isClearSearch) {//防止 Delay 后在执行搜索了
			return;
		}
		Debug.Log ("产品收索在这里! " + _search.value);
		// Delegates compare equal when they share target and method, so this only assigns when a
		// different action is stored. Either way, _cleaSaerchAction ends up holding _ClearSearch.
		if (new Action (_ClearSearch) != _cleaSaerchAction) {
			_cleaSaerchAction = _ClearSearch;
		}
		// Results arrive asynchronously and replace the whole list through InstProduct.
		ModelManager.GetSearchInAllProducts (_search.value, delegate(List<GoodsCommonItemModel> productList) {
			InstProduct (productList);
		});
	}

	/// <summary>
	/// Non-null only after a search has run. ClearSearch consumes it once.
	/// </summary>
	private Action _cleaSaerchAction;//取消搜索后为空

	/// <summary>
	/// 初始化收藏产品
	/// </summary>
	/// <param name="g">G.</param>
	private void _InitFavoritesProduct (GameObject g)
	{
		// Clears any search first, then tints the button with Manager.SelectColor and stores
		// _RestFavorite to undo the tint. A null result shows the list's no-data state.
		ClearSearch ();				
		_favorites.GetComponentInChildren<UILabel> ().color = Manager.SelectColor;
		_favorites.GetComponentInChildren<UISprite> ().color = Manager.SelectColor;	
		restFavoriteAction = _RestFavorite;
		ModelManager.GetFavoriteProducts (delegate(List<GoodsCommonItemModel> list) {
			if (list == null) {
				Debug.Log ("收藏夹没有产品");
				_ProductList.NoData ();
				return;
			}
			InstProduct (list);
		});
	}

	public void CancelSearchAndFavorite ()
	{
		ClearSearch (); 
		RestFavoriteColor ();
	}

	private bool _isClearSearch;

	public void ClearSearch ()
	{
		// The flag is raised before _ClearSearch empties the field, and _ClearSearch lowers it
		// again afterwards.
		if (_cleaSaerchAction != null) {
			_isClearSearch = true;
			_cleaSaerchAction.Invoke ();
			_cleaSaerchAction = null;
		}
	}

	private void _ClearSearch ()
	{
		_search.value = string.Empty;
		_isClearSearch = false;
	}

	private Action restFavoriteAction;

	public void RestFavoriteColor ()
	{
		// Runs the stored reset once, so repeated calls after a single favourites open do nothing.
		if (restFavoriteAction != null) {							
			restFavoriteAction.Invoke ();
			restFavoriteAction = null;
		}
	}

	private void _RestFavorite ()
	{
		_favorites.GetComponentInChildren<UILabel> ().color = Manager.Color51;
		_favorites.GetComponentInChildren<UISprite> ().color = Manager.Color51;	
	}
	#endregion

	#region 右侧菜单

	[Header ("---------- 右侧菜单_功能按钮PaveViewModel_RightUI -----------")]
	[SerializeField] private MyButton _rotate;//调整方向
	[SerializeField] private MyButton _move;//平移
	[SerializeField] private MyButton _undo;//撤销
	[SerializeField] private MyButton _openBrickGap;//调节砖缝
	[SerializeField] private GameObject _light;//亮度
	[SerializeField] private MyButton _switchArea;//切换布局
	[SerializeField] private GameObject _backFromSwitchArea;//切换布局关闭
	[SerializeField] private TweenPosition _rightTween;//右侧三个按钮移动
	[SerializeField] private TweenPosition _btnListTween;//按钮整体移动
	[SerializeField] private TweenPosition _PaveTween;//布局父物体位置移动
	[SerializeField] private GameObject _PaveGroup;//布局父物体
	[SerializeField] private GameObject _AreaSwitch_Group;//切换布局父物体

	/// <summary>
	/// Filled by the ToShare capture callback and read through Printscreen.
	/// </summary>
	private Texture _printscreen;//截屏的图片

	/// <summary>
	/// 截屏时的贴图
	/// </summary>
	public Texture Printscreen {
		get {
			return _printscreen;
		}
		set {
			_printscreen = value;
		}
	}

	/// <summary>
	/// 包含按钮的父物体
	/// </summary>
	[SerializeField] private GameObject _buttonGroup;

	/// <summary>
	/// 全景截屏图预览
	/// </summary>
	[SerializeField] private FullShot _fullShot;

	/// <summary>
	/// Desktop builds return before the area-switch back button and the VR handler are hooked.
	/// </summary>
	private void Start_RightUI ()
	{
		_AddRotateAndMoveEvent ();
		UIEventListener.Get (_light).onClick += _OnLight;
		UIEventListener.Get (_switchArea.gameObject).onClick += _OpenSwitchArea;
		UIEventListener.Get (_Share).onClick += _OnShare;
		UIEventListener.Get (_restScene).onClick += _OnRestScene;		
		Singleton<UndoCommandManager>.Instance.onUndoStateChanged += _AwakenUndo;
		if (!Manager.IsMobile) {			
			return;
		}
		UIEventListener.Get (_backFromSwitchArea).onClick += _CloseSwitchArea;
		// Added before the check: the view is only hidden between rooms, so a later room may support VR.
		UIEventListener.Get (_VR).onClick += _OnVR;
		// 非编辑器 & 场景内不支持VR
		if (Application.platform != RuntimePlatform.WindowsEditor && !AppConfig.CurrentRoomSceneInstance.IsSupportVR ()) {
			_VR.SetActive (false);
			return;
		}
	}

	private void OnEnable_RightUI ()
	{
		//判断场景是否有布局	
		PavingAreaUtility.GetAreaList (delegate(List<KeyValuePair<string, PavingAreaType>> areaList) {
			if (areaList == null || areaList.Count < 1) {
				_switchArea.Disable ();
			} else {
				_switchArea.Activate ();
			}
		});				
		// Undo starts disabled on every enable. _AwakenUndo turns it on when the undo manager
		// reports a change.
		_undo.Disable ();
		if (!ResolutionUtility.IsWideScreen) {			
			return;
		}
		if (AppConfig.CurrentRoomSceneInstance.is_pano) {
			_VR.SetActive (true);
		} else {
			_VR.SetActive (false);
		}
	}

	private void OnDestroy_RightUI ()
	{
		// Skips unsubscribing when the undo singleton is already gone.
		if (Singleton<UndoCommandManager>.Instance == null) {
			return;
		}
		Singleton<UndoCommandManager>.Instance.onUndoStateChanged -= _AwakenUndo;
	}

	/// <summary>
	/// 移动按钮，旋转按钮的事件
	/// </summary>
	private void _AddRotateAndMoveEvent ()
	{
		//MoveEvent
		_move._SelectAction += () => {
			// Each toggle button's select and reset actions raise and lower one AppConfig flag.
			// Undo has only a select action, which calls Undo.
			AppConfig.IsEnableTileOffset = true;
		};
		_move._RestAction += () => {
			AppConfig.IsEnableTileOffset = false;
		};
		//Rotate
		_rotate._SelectAction += () => {
			AppConfig.IsEnableTileRotation = true;
		};
		_rotate._RestAction += () => {
			AppConfig.IsEnableTileRotation = false;
		};
		_openBrickGap._SelectAction += () => {
			// Gap mode only sets the flag and shows the toast. The gap panel opens later, when the
			// area-setting event reports a renderer.
			PopupsManager.ShowToast ("请点击需要设置砖缝的区域，设置砖缝宽度和颜色。", 1);
			AppConfig.IsEnableTileGap = true;
		};
		_openBrickGap._RestAction += () => {
			AppConfig.IsEnableTileGap = false;
		};
		_undo._SelectAction += () => {
			Debug.Log ("点击执行Undo");
			Singleton<UndoCommandManager>.Instance.Undo ();
		};
	}

	/// <summary>
	/// 按下VR按钮 进入VR模式
	/// </summary>
	private void _OnVR (GameObject g)
	{
		// Enables VR, shows the VR view, and hides this view's overlay buttons.
		VRUtility.Enable (true, true);
		ViewManager.ShowView (ViewName.VRView);
		IntoVRView (true);
	}

	/// <summary>
	/// 右侧菜单整体移出屏幕
	/// </summary>
	private void _RightGroupOutScreen ()
	{
		_rightTween.Play (false);
	}

	/// <summary>
	/// 右侧菜单整体添入屏幕
	/// </summary>
	private void _RightGroupIntoScreen ()
	{
		_rightTween.Play (true);
	}

	public void ToShare ()
	{
		// The button group and the full-screen button are hidden before capture. CloseShare shows
		// them again.
		_buttonGroup.SetActive (false);
		_fullScreen.SetActive (false);
		ScreenshotUtility.CaptureScreenWithoutUI (image => {
            _printscreen = image;
            // Panorama rooms preview the capture in FullShot. Other rooms switch to the share
            // view.
            if (AppConfig.CurrentRoomSceneInstance.is_pano)
            {
                _fullShot.Open ();
            }
            else
            {
                ViewManager.ShowView (ViewName.ShareView);
                ViewManager.HideView (ViewName.PaveView);
            }
		}, false);			
	}

	public void CloseShare ()
	{
		_buttonGroup.SetActive (true);
		_fullScreen.SetActive (true);
	}

	private void _OnShare (GameObject g)
	{
		ToShare ();
	}

	private void _OnRestScene (GameObject g)
	{
		AppConfig.CurrentRoomSceneInstance.Reset ();
	}

	private void _OnLight (GameObject g)
	{
		_InitLight ();
	}

	public MyButton _OpenSwitchAreaBtn {
		get {
			return _switchArea;
		}
		set {
			_switchArea = value;
		}
	}

	/// <summary>
	/// 打开布局的事件，
	/// </summary>
	private void _OpenSwitchArea (GameObject g)
	{		
        // Mobile slides the button list and shows the back button's parent, while desktop
        // activates the area group. In both cases, the matching close steps are stored for
        // CloseSwitchArea to run once.
        if (Manager.IsMobile)
        {
            _backFromSwitchArea.transform.parent.gameObject.SetActive (true);
            _btnListTween.Play (true);
            _closeSwitchAreaAction = delegate
            {
                PaveViewModel_AreaSwitch.Instance.OnClose ();
                _btnListTween.Play (false);
            };
        }
        else
        {
            _AreaSwitch_Group.SetActive (true);
            _closeSwitchAreaAction = delegate
            {
                PaveViewModel_AreaSwitch.Instance.OnClose ();
            };                   
        }	
	}

	private void _CloseSwitchArea (GameObject g)
	{
		// The back button only slides the list back. _closeSwitchAreaAction stays set, so a later
		// CloseSwitchArea still runs it.
		_btnListTween.Play (false);
	}

	/// <summary>
	/// 关闭切换布局按钮 方法
	/// </summary>
	public void CloseSwitchArea ()
	{
		// Runs the stored close once and clears it, so repeated calls are harmless.
		if (_closeSwitchAreaAction != null) {
			_closeSwitchAreaAction.Invoke ();
			_closeSwitchAreaAction = null;
		}
	}

	/// <summary>
	/// 关闭切换布局按钮方法
	/// </summary>
	public System.Action _closeSwitchAreaAction;

	/// <summary>
	/// VR 场景切换 界面隐藏的按钮
	/// </summary>
	/// <param name="isVR">If set to <c>true</c> is V.</param>
	public void IntoVRView (bool isVR)
	{
		// Passing true hides the five overlay controls. Passing false shows all five, whatever
		// their state was before.
		_VR.SetActive (!isVR);
		_fullScreen.SetActive (!isVR);
		_BackSceneView.SetActive (!isVR);
		_Share.SetActive (!isVR);
		_restScene.SetActive (!isVR);
	}

	private void _AwakenUndo (bool isWake)
	{
		if (isWake) {
			_undo.Activate ();
		} else {
			_undo.Disable ();
		}
	}
	#endregion

	#region 砖缝和亮度调节

	[Header ("------- 砖缝、亮度调节[PaveViewModel_Setting] -------")]
	[SerializeField] private GameObject _adjustGroup;//调节亮度砖缝的主User //
	[SerializeField] private Vector3 _adjustGroupStartPos;
	[SerializeField] private GameObject _adjustGroupBg;//背景
	[SerializeField] private GameObject _adjustRoot;

	private TweenAlpha _adjustAlphaTween;//动画通道 change the alpha value 
	private TweenScale _adjustScaleTween;//change the scale value 
	private TweenPosition _adjustPosTween;//change the position value 

	[SerializeField] private GameObject _switchBtn;//滑块变化按钮
	private BoxCollider _switchBtnBox;
	[SerializeField] private UISprite _switchBtnIcon;//点击后出现的图标 用于getcomponent

	[SerializeField] private UILabel _switchBtnText;//用于划块改变的文字
	private TweenPosition _switchBtnTween;//change the position value 
	private GameObject _switchBtnIconGo;//滑块图标的图标物体

	[SerializeField] private UITexture _brickGapWidthAndLightFg;//砖缝宽度 亮度背景
	[SerializeField] private UISprite _brickGapColorThumb;//bar砖缝颜色框
	[SerializeField] private UISlider _brickGapWidthAndLightSlider;//砖缝宽度 亮度
	[SerializeField] private UISlider _brickGapColorSlider;//砖缝颜色

	[SerializeField] private TweenPosition _switchBrickGapWidthAndColor;//通过Grid切换砖缝宽度 颜色
	private Transform _switchTweenTrans;
	private Renderer _cacheRender;//当前区域的Render
	private System.Action _brickBtnAction;//切换砖缝颜色动作
	private System.Action<Renderer> _areaSettingAction;//区域点击动作

	private void _Start_Setting ()
	{
		// With ten palette entries, a step of 1/9 places colour i at slider value i/9, so the
		// slider range 0 to 1 covers indices 0 to 9.
		_stepsValue = 1 / 9f;
		UIEventListener.Get (_adjustGroupBg).onClick += _HideAdjest;
		_adjustAlphaTween = _adjustGroup.GetComponent<TweenAlpha> ();
		_adjustScaleTween = _adjustGroup.GetComponent<TweenScale> ();
		_adjustPosTween = _adjustGroup.GetComponent<TweenPosition> ();
		_switchBtnTween = _switchBtnIcon.GetComponent<TweenPosition> ();
		_switchBtnBox = _switchBtn.GetComponent<BoxCollider> ();
		_switchBtnIconGo = _switchBtnIcon.gameObject;
		_switchTweenTrans = _switchBrickGapWidthAndColor.transform;
		_brickBtnAction = _BrickGapColor;
		// The alpha tween also finishes on the forward play. _CloseAdject checks _isOpenAdjust to
		// ignore that case.
		EventDelegate.Add (_adjustAlphaTween.onFinished, _CloseAdject);	
		UIEventListener.Get (_switchBtn).onClick += _ClickBrickGapBtn;
		EventDelegate.Add (_switchBtnTween.onFinished, () => {			
			// The switch icon is raised to depth 30 while its tween runs and dropped back to 4
			// when it finishes.
			_switchBtnIcon.depth = 4;
		});
		// slider enter 事件
		EventDelegate.Add (_brickGapWidthAndLightSlider.onChange, _ChangeSliderEvent);
		EventDelegate.Add (_brickGapColorSlider.onChange, _BrickColorEvent);
		// Every area click caches the renderer. The gap panel opens only while gap mode is
		// enabled.
		_areaSettingAction = delegate(Renderer material) {
			_cacheRender = material;
			if (AppConfig.IsEnableTileGap) {
				_InitBrickGap ();				
			}
		};
		Singleton<PavingManager>.Instance.onAreaSettingEvent += _areaSettingAction;
	}

	/// <summary>
	/// 砖缝和亮度调节的动画
	/// </summary>
	private void _OpenAdjust ()
	{
		_isOpenAdjust = true;
		_adjustRoot.SetActive (true);
		_adjustAlphaTween.Play (true);
		_adjustScaleTween.Play (true);
		_adjustPosTween.Play (true);
	}

	/// <summary>
	/// 砖缝调色板滚动条不在显示
	/// </summary>
	/// <param name="g">G.</param>
	private void _HideAdjest (GameObject g)
	{
		//点击背景的操作
		_isOpenAdjust = false;
		_adjustAlphaTween.Play (false);
		_adjustScaleTween.Play (false);
		Singleton<PavingManager>.Instance.OnAdjustEnded ();
		if (_isOpenLightSetting && MyButton.LastButton != null) {
			MyButton.LastButton.RestSelect ();
		}
	}
	/// <summary>
	/// 关闭砖缝调节，初始化。
	/// </summary>
	private void _CloseAdject ()
	{
		if (_isOpenAdjust) {
			return;
		}
		// After a hide, the position tween is rewound and the group is restored to its start
		// position at 0.8 scale, ready for the next open.
		_adjustPosTween.ResetToBeginning ();
		_adjustRoot.SetActive (false);
		_adjustGroup.transform.localPosition = _adjustGroupStartPos;
		_adjustGroup.transform.localScale = Vector3.one * 0.8F;
	}

	/// <summary>
	/// 用于展开砖缝调色板滚动条，初始化更多砖缝信息
	/// </summary>
	private void _InitBrickGap ()
	{
		_OpenAdjust ();		
		_InitSetBrickGap ();
	}

	private void _InitSetBrickGap ()
	{
		// If the panel was left in colour mode, it is first switched back to width mode.
		if (_backBrickGapWidth != null) { //在里点击亮度进来的				
			_backBrickGapWidth.Invoke ();
			_backBrickGapWidth = null;
		}
		_isOpenLightSetting = false;
		// Routes the shared slider to gap width. The slider and its fill are then loaded from the
		// cached renderer's gap width.
		_changeSliderEvent = _BrickWidthEvent;
		//滑块图标 按钮属性
		_switchBtnBox.enabled = true;
		_switchBtnIconGo.SetActive (true);
		//界面化
		_switchBrickGapWidthAndColor.ResetToBeginning ();
		_switchBtnTween.ResetToBeginning ();		
		//位置初始化 color width gap		
		_switchBtnIconGo.transform.localPosition = new Vector3 (-44, 0, 0);
		_switchTweenTrans.localPosition = Vector3.zero;
		_switchBtnText.pivot = UIWidget.Pivot.Right;
		_switchBtnText.text = "宽度";
		_brickGapWidthAndLightSlider.value = ShaderUtility.GetGapWidth (_cacheRender);
		_brickGapWidthAndLightFg.fillAmount = ShaderUtility.GetGapWidth (_cacheRender);
	}

	private System.Action<float> _changeSliderEvent;//slider变化 回调事件			

	private void _InitLight ()
	{
		_isOpenLightSetting = true;
		// Routes the shared slider to global light. The width/colour switch button is disabled and
		// its icon hidden.
		_changeSliderEvent = _LightEvent;	
		//设置
		_brickGapWidthAndLightSlider.value = ShaderUtility.GlobalLightIntensity;
		_brickGapWidthAndLightFg.fillAmount = ShaderUtility.GlobalLightIntensity;
		//界面化
		_switchBtnBox.enabled = false;
		_switchBtnIconGo.SetActive (false);
		_switchBtnText.pivot = UIWidget.Pivot.Center;
		_switchBtnText.text = "亮度";
		_switchTweenTrans.localPosition = Vector3.zero;
		_OpenAdjust ();
	}

	private void _ClickBrickGapBtn (GameObject g)
	{
		// Alternates between colour and width, because each handler stores the other in
		// _brickBtnAction.
		_brickBtnAction.Invoke ();		
	}

	private void _BrickGapWidth ()
	{
		_switchBtnIcon.depth = 30;
		_switchBtnTween.Play (false);
		_switchBtnText.pivot = UIWidget.Pivot.Right;
		_switchBtnText.text = "宽度";
		_backBrickGapWidth = null;
		_brickBtnAction = _BrickGapColor;
		_switchBrickGapWidthAndColor.Play (false);
	}

	private void _BrickGapColor ()
	{
		_switchBtnIcon.depth = 30;
		_switchBtnTween.Play (true);
		_switchBtnText.pivot = UIWidget.Pivot.Left;
		_switchBtnText.text = "颜色";
		_brickBtnAction = _BrickGapWidth;
		//为了砖缝宽度调节在点击颜色的属性
		_backBrickGapWidth = _BrickGapWidth;
		_switchBrickGapWidthAndColor.Play (true);
		//设置color
		Color32 color = (Color32)ShaderUtility.GetGapColor (_cacheRender);	
		_brickGapColorSlider.value = _ColorToFloat (color);	
	}

	private void _LightEvent (float value)
	{
		ShaderUtility.GlobalLightIntensity = value;
		_brickGapWidthAndLightFg.fillAmount = value;
	}
	private void _BrickWidthEvent (float value)
	{
		_brickGapWidthAndLightFg.fillAmount = value;
		_SetBrickWidth (value);
	}

	private void _SetBrickWidth (float value)
	{
		if (_cacheRender != null) {
			ShaderUtility.SetGapWidth (_cacheRender, value);
		}
	}
	/// <summary>
	/// 砖缝宽度、亮度滑块变化
	/// </summary>
	private void _ChangeSliderEvent ()
	{
		// Forwards the value to the width handler or the light handler, depending on which mode
		// opened the panel.
		if (_changeSliderEvent != null) {
			_changeSliderEvent (_brickGapWidthAndLightSlider.value);
		}
	}

	private bool _isOpenAdjust;//是否打开亮度砖缝设置
	private bool _isOpenLightSetting;//是不是正在调整亮度
	private System.Action _backBrickGapWidth;//返回砖缝宽度
	private float _stepsValue = 1f;//每个色块对应的值
	//色板数据
	private Color32[] _brickGapColors = {
		new Color32 (0x1c, 0x16, 0x18, 0xff),
		new Color32 (0x9e, 0xa1, 0xa0, 0xff),
		new Color32 (0xbe, 0xc3, 0xbf, 0xff),
		new Color32 (0xde, 0x22, 0x20, 0xff),
		new Color32 (0xea, 0x9a, 0xa2, 0xff),
		new Color32 (0x01, 0x94, 0xd0, 0xff),
		new Color32 (0x77, 0xc3, 0xf0, 0xff),
		new Color32 (0xb5, 0xdc, 0x7d, 0xff), 
		new Color32 (0xfe, 0xf8, 0x74, 0xff),
		new Color32 (0xff, 0xff, 0xff, 0xff)
	};

	private void _BrickColorEvent ()
	{
		// For example, a slider value of 0.6 divided by 1/9 gives 5.4, which rounds to index 5.
		int index = Mathf.RoundToInt (_brickGapColorSlider.value / _stepsValue);	
		_brickGapColorThumb.color = _brickGapColors [index];	
		_SetBrickColor (_brickGapColors [index]);
	}

	private void _SetBrickColor (Color32 color)
	{
		// Until a panel has routed _changeSliderEvent, a colour change only updates the thumb.
		if (_changeSliderEvent != null) {
			ShaderUtility.SetGapColor (_cacheRender, color);
		}
	}

	private float _ColorToFloat (Color32 color)
	{
		for (int i = 0, length = _brickGapColors.Length; i < length; i++) {
			// Matches on RGB only, ignoring alpha. Palette index 3 returns 3/9 (about 0.333). A
			// colour not in the palette returns 0.
			if (_brickGapColors [i].r == color.r && _brickGapColors [i].g == color.g && _brickGapColors [i].b == color.b) {
				return i * _stepsValue;
			}
		}
		return 0;
	}
	#endregion
}
