/*
 * Shows the captured scene image together with a list of the room's paving entries. It builds one
 * entry per shown paving, with a row for each product, and sizes the backgrounds to fit. The Share
 * button slides in a panel of share targets. Each target captures a region of the UI, hides the
 * overlay and top group first, and passes the image to ShareManager. Back restores the room and
 * pave view, then deletes this view. AddEvent_SharePass must run before OnShare, because it
 * fetches the Share button's collider that OnShare and the capture toggle.
 */
using UnityEngine;
using com.sytelor;

public class ShareViewModel : MonoBehaviour {
	[Header("_____________ ShareViewModel _____________")]
	[SerializeField]
	private Transform	_Scheme_Prefab;
	[SerializeField]
	private Transform	_Scheme_Parent;

	[SerializeField]
	private Transform	_DetailedInfo_Prefab;

	[SerializeField]
	private GameObject	_TopGroup;
	
	[SerializeField]
	private GameObject	_Back;
	[SerializeField]
	private GameObject	_Share;
	
	[SerializeField]
	private UITexture	_SceneImage;
	
	[SerializeField]
	private UISprite	_Scheme_Bg;
	[SerializeField]
	private UISprite	_Scheme_Fg;

	[SerializeField]
	private Transform	_Top;
	[SerializeField]
	private Transform	_Bottom;
	[SerializeField]
	private Transform	_Center;
	
	//
	// ShareWay
	//
	[SerializeField]
	private GameObject		_ChildView;
	
	[SerializeField]
	private TweenPosition	_ShareWay;
	
	[Header("_____________ ShareWay _____________")]
	[SerializeField]
	private Vector3			_From = new Vector3(0f, 1900, 0f);		//正向
	[SerializeField]
	private Vector3			_To = new Vector3(0f, 2740, 0f);		//反向

	[SerializeField]
	private Transform		_DetailedInfoPanel;
	
	/// <summary>
	/// This sum of the built entries' heights is only added to, so InstDetailedInfo is meant to run
	/// once.
	/// </summary>
	private int	_Scheme_Bg_height;
	
	/// <summary>
	/// This flips on every open and on every cancel. OnShare pairs it with from/to swaps so that
	/// the opening motion always looks the same.
	/// </summary>
	private bool _IsForward;
	
	[SerializeField]
	private GameObject		_CancelShare;
	[SerializeField]
	private GameObject		_ShareToWeChat;
	[SerializeField]
	private GameObject		_ShareToFriend;
	[SerializeField]
	private GameObject		_ShareToQQ;
	[SerializeField]
	private GameObject		_ShareToAlbum;
	[SerializeField]
	private UIGrid			_SharePassGroup;
	
	[SerializeField]
	private SwitchButton	_IsBigImage;
	[SerializeField]
	private SwitchButton	_IsDetailedInfo;

	[SerializeField]
	private TweenAlpha		_SharePass_Bg;
	private BoxCollider		_ShareBtn_Box;
	/// <summary>
	/// This is true while the share panel is open or opening. CloseSharePassView reads it so that a
	/// finished opening tween does not hide the panel.
	/// </summary>
	private bool			_IsOpenShareWay;

	#region Start
	
	private void Start () {
		_SceneImage.mainTexture = PaveViewModel.Instance.Printscreen;
		
		InstDetailedInfo ();
		
		// The flag alone leaves layout to the table's own update, while the direct Reposition call
		// lays out the new entries at once.
		_Scheme_Parent.GetComponent <UITable> ().repositionNow = true;
		_Scheme_Parent.GetComponent <UITable> ().Reposition ();

		UIEventListener.Get (_Back).onClick	+= OnBack;
		UIEventListener.Get (_Share).onClick	+= OnShare;

		AddEvent_SharePass ();
	}
	
	#endregion Start
	
	#region InstDetailedInfo

	private void InstDetailedInfo () {
		// A null list counts as zero entries, so nothing is built and the heights receive only
		// their fixed padding.
		var	paveCount = RoomSceneInfo.Read ().List == null ? 0 : RoomSceneInfo.Read ().List.Count;

		// This starts at the entry count and loses one per skipped entry, so it ends as the number
		// of entries built; for example, 5 entries with 2 hidden give 3.
		var	scrollbarHeight = paveCount;
		
		for (var paveIndex = 0; paveIndex < paveCount; paveIndex++) {

			if (RoomSceneInfo.Read ().List[paveIndex].PavingType == null || !RoomSceneInfo.Read ().List[paveIndex].IsShow) {
				scrollbarHeight--;
				
				continue;
			}
			
			//
			//	克隆物体
			//
			var	scheme = Instantiate (_Scheme_Prefab);

			scheme.parent = _Scheme_Parent;
			scheme.localScale = Vector3.one;
			scheme.localPosition = Vector3.zero;
			
			//
			//	拿到纹理
			//
			RoomSceneInfo.Read ().List[paveIndex].PavingType.GetThumbnail((Texture2D tex2D) => {
				scheme.Find("PaveTex").GetComponent <UITexture> ().mainTexture = tex2D;
			});
			
			scheme.FindChild ("PaveName").GetComponent <UILabel> ().text = RoomSceneInfo.Read ().List[paveIndex].PavingType.name;

			//
			// 遍历每个物体
			//
			var	productCount = RoomSceneInfo.Read ().List[paveIndex].ProductList.Count;

			for (var productIndex = 0; productIndex < productCount; productIndex++) {
				//
				//	产品实例化
				//
				var	productInfo = Instantiate (_DetailedInfo_Prefab);
				
				productInfo.parent = scheme.FindChild ("ProductParent");
				productInfo.localScale = Vector3.one;
				// Product rows stack downward 210 units apart, so the third row sits at y = -420.
				productInfo.localPosition = new Vector3 (0, productIndex * -210, 0);

				var	productCmpt = productInfo.GetComponent <PaveProductInfo> ();
				
				productCmpt.SetDetaildInfo ((productIndex + 1).ToString (), RoomSceneInfo.Read ().List[paveIndex].ProductList[productIndex]);

				//
				//	不是第1个物体
				//
				if (productIndex == 0) {
					continue;
				}
				
				// The first row gets no cut line; every later row opens one.
				productCmpt.OpenCutLine ();
			}
			
			//--
			//	计算totalheight
			//--
			scheme.FindChild ("Background").GetComponent <UISprite> ().height = 41 + productCount * 210;
			
			_Scheme_Bg_height += 41 + productCount * 210;
		}
		
		// The background grows from its inspector height while the foreground is set outright. For
		// entries with 1 and 3 products the sum is 251 + 671 = 922, and adding 140*2 + 10 gives
		// 1212.
		_Scheme_Bg.height += _Scheme_Bg_height + 140 * scrollbarHeight + 10;		//高度
		_Scheme_Fg.height = _Scheme_Bg_height + 140 * scrollbarHeight + 10;			//前景

		//
		//	重排
		//
		_Scheme_Parent.GetComponent <UITable> ().repositionNow = true;
	}

	#endregion InstDetailedInfo
	
	
	#region OnBack
	
	private void OnBack (GameObject g) {
		// The screenshot is swapped out first, so that UnloadUnusedAssets and the collection can
		// release it once nothing references it.
		if (_SceneImage.mainTexture != null) {
			_SceneImage.mainTexture = Manager.DefaultImage;
		}
		
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();

		//
		//	打开地砖背景
		//
		AppConfig.RoomSceneMeshRoot.gameObject.SetActive (true);
		
		//
		//	打开地砖界面
		//
		ViewManager.ShowView (ViewName.PaveView, Vector3.zero);
		
		//
		//	隐藏分享界面
		//
		ViewManager.DeleView (ViewName.ShareView);
		
		AppConfig.RoomRoot.gameObject.SetActive (true);
	}

	#endregion OnBack

	#region OnShare

	private void OnShare (GameObject g) {
		_ShareWay.gameObject.SetActive (true);
		_ShareWay.transform.localPosition = _From;
		
		_ChildView.SetActive (true);
		
		_IsOpenShareWay = true;
		
		// Whatever _IsForward holds, the panel moves _From→_To and the backdrop fades 0→0.6. With
		// _IsForward true, from=_To,to=_From is played in reverse, giving the same motion.
		if (_IsForward) {
			_ShareWay.from = _To;
			_ShareWay.to = _From;
			
			_SharePass_Bg.from = 0.6f;
			_SharePass_Bg.to = 0f;
		}
		else {
			_ShareWay.from = _From;
			_ShareWay.to = _To;
			
			_SharePass_Bg.from = 0f;
			_SharePass_Bg.to = 0.6f;
		}
		
		_IsForward = !_IsForward;
		
		_ShareWay.Play (_IsForward);
		_SharePass_Bg.Play (_IsForward);
		
		// The Share button ignores clicks while the panel is up; cancel or a capture turns it back
		// on.
		_ShareBtn_Box.enabled = false;
	}
	
	#endregion OnShare
	
	//--------------------------------------------------------------------------------------------------------------------------――
	
	#region ShareWay
	
	private void AddEvent_SharePass () {
		UIEventListener.Get (_CancelShare).onClick	+= OnCancelShare;
		
		UIEventListener.Get (_IsDetailedInfo.gameObject).onClick	+= OnClickDetailedInfo;
		UIEventListener.Get (_IsBigImage.gameObject).onClick		+= OnSelectShareBigImage;
		
		//
		//	分享 BoxCollider
		//
		_ShareBtn_Box = _Share.GetComponent <BoxCollider> ();

		//--
		//	显示相册
		//--
		UIEventListener.Get (_ShareToAlbum).onClick += ShareToAlbum;

		// On iPhone and Windows players the WeChat, Moments and QQ targets are hidden and their
		// click handlers are not attached. Album moves into the WeChat slot.
		var	isOpenNativeShare = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer;
		
		if (isOpenNativeShare) {
			_ShareToWeChat.SetActive (false);
			
			_ShareToFriend.SetActive (false);
			_ShareToQQ.SetActive (false);
			
			_ShareToAlbum.transform.localPosition = _ShareToWeChat.transform.localPosition;
			
			return;
		}
		
		UIEventListener.Get (_ShareToWeChat).onClick	+= ShareToWeChat;
		UIEventListener.Get (_ShareToFriend).onClick	+= ShareToFriends;
		UIEventListener.Get (_ShareToQQ).onClick		+= ShareToQq;
	}
	
	private void OnDestroy_ShareWay () {
		UIEventListener.Get (_CancelShare).onClick	-= OnCancelShare;
		
		UIEventListener.Get (_IsDetailedInfo.gameObject).onClick	-= OnClickDetailedInfo;
		UIEventListener.Get (_IsBigImage.gameObject).onClick		-= OnSelectShareBigImage;

		//--
		//	显示相册
		//--
		UIEventListener.Get (_ShareToAlbum).onClick -= ShareToAlbum;
		
		// This uses the same platform test as AddEvent_SharePass, so only handlers that were
		// attached get removed.
		var	isOpenNativeShare = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer;
		
		if (isOpenNativeShare) {
			return;
		}
		
		UIEventListener.Get (_ShareToWeChat).onClick	-= ShareToWeChat;
		UIEventListener.Get (_ShareToFriend).onClick	-= ShareToFriends;
		UIEventListener.Get (_ShareToQQ).onClick		-= ShareToQq;
	}
	
	#endregion ShareWay
	
	//--------------------------------------------------------------------------------------------------------------------------――

	#region Button_Event

	private void OnCancelShare (GameObject g) {
		// Playing opposite to the last opening always returns the panel _To→_From and fades the
		// backdrop out; the flip below then readies the next OnShare.
		_ShareWay.Play (!_IsForward);
		_SharePass_Bg.Play (!_IsForward);
		
		_ShareBtn_Box.enabled = true;
		
		// The handler stays on onFinished, so it also runs after later openings; _IsOpenShareWay
		// keeps it from hiding the panel then.
		EventDelegate.Add (_ShareWay.onFinished, CloseSharePassView);
		
		_IsOpenShareWay = false;
		
		
		_IsForward = !_IsForward;
	}
	
	private void CloseSharePassView () {
		if (_IsOpenShareWay) {
			return;
		}
		
		_ShareWay.gameObject.SetActive (false);
	}

	private void OnClickDetailedInfo (GameObject g) {
		// The two switches exclude each other. Turning one on turns the other off, while turning
		// one off leaves the other unchanged.
		if (!_IsDetailedInfo.Value) {
			return;
		}
		
		_IsBigImage.Value = false;
	}

	private void OnSelectShareBigImage (GameObject g) {
		if (!_IsBigImage.Value) {
			return;
		}
		
		_IsDetailedInfo.Value = false;
	}
	
	#endregion
	
	//--------------------------------------------------------------------------------------------------------------------------――

	#region Share_Event

	private void OnPrintScreen (System.Action<string, Texture> callback, bool isShareToOnLineStore = false) {
		// The overlay and top group are hidden before capture so they stay out of the image; each
		// share callback shows the top group again.
		_ShareBtn_Box.enabled = true;
		
		_ChildView.SetActive (false);

		_TopGroup.SetActive (false);

		_IsOpenShareWay = false;
		
		//
		//	得到范围
		//
		var	topPos		= ViewManager.UIRoot.InverseTransformPoint (_Top.position);		//顶边	Pos
		var	centerPos	= ViewManager.UIRoot.InverseTransformPoint (_Center.position);	//中心	Pos
		var	bottomPos	= ViewManager.UIRoot.InverseTransformPoint (_Bottom.position);	//底边	Pos
		var	endPos		= Vector3.zero;		//底边位置
		
		if (_IsDetailedInfo.Value) {
			endPos = bottomPos;
		}
		else {
			endPos = centerPos;
		}

		//
		//	分享截图
		//
		ScreenshotUtility.CaptureScreenWithUICamera (topPos, endPos, (string path, Texture2D texture) => {
			if (callback != null) {
				callback (path, texture);
			}
		}, _IsBigImage.Value);
	}
	
	private void ShareToWeChat (GameObject g) {
		OnPrintScreen ((string imagePath, Texture texture) => {
			Singleton <ShareManager>.Instance.ShareLocalImageToWeChatFriend (imagePath);

			_TopGroup.SetActive (true);
		});
	}
	
	private void ShareToFriends (GameObject g) {
		OnPrintScreen ((string imagePath, Texture texture) => {
			Singleton <ShareManager>.Instance.ShareLocalImageToWeChatMoment (imagePath);

			_TopGroup.SetActive (true);
		});
	}
	
	private void ShareToQq (GameObject g) {
		OnPrintScreen ((string imagePath, Texture texture) => {
			Singleton <ShareManager>.Instance.ShareLocalImageToQQ (imagePath);

			_TopGroup.SetActive (true);
		});
	}

	private void ShareToAlbum (GameObject g) {
		OnPrintScreen ((string imagePath, Texture texture) => {
			// The cast relies on the capture handing back the Texture2D it produced.
			Singleton <ShareManager>.Instance.ShareImageToAlbum ((Texture2D)texture, null, true);

			_TopGroup.SetActive (true);
		});
	}
	
	#endregion Share_Event

}
