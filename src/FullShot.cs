/*
 * Drives a share dialog in four panels: share type (cancel, 720 panorama, 2D screenshot), a create
 * panel where the panorama is named, a progress panel while it is generated, and a share-to panel
 * with a QR code and platform buttons. Open() starts the sequence, and each step moves on by
 * toggling the panels' GameObjects. The generated PanoramaItemModel is kept in _panoramaModel and
 * read by every share-to handler. The flow ends in _CloseShareTo or _OnCancel, and both call
 * PaveViewModel.Instance.CloseShare.
 */
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

public class FullShot : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no FullShot is alive.
	/// </summary>
	public static    FullShot _instance;
	[SerializeField] private TweenAlpha   _bgTweenA;
	[Header("分享类型")]
	[SerializeField] private TweenPosition _tweenPos;
	[SerializeField] private TweenScale    _tweenScale;
	[SerializeField] private TweenAlpha    _tweenAlpha;
	[SerializeField] private GameObject    _cancel;
	[SerializeField] private GameObject    _share720;
	[SerializeField] private GameObject    _share2D;

	[Header("创建全景")]
	[SerializeField] private GameObject   _creat;
	[SerializeField] private UIInput      _input;
	[SerializeField] private GameObject   _cancelShare;
	[SerializeField] private GameObject   _sureShare;

	[Header("生成进度")]
	[SerializeField] private GameObject _progress;
	[SerializeField] private UISprite   _progressing;
	[SerializeField] private UITexture  _printscreen;

	[Header("分享至")]
	[SerializeField] private GameObject   _share;
	[SerializeField] private UILabel      _shareTotitle;
	[SerializeField] private UITexture    _QRCode;
	[SerializeField] private GameObject   _gotoSee;
	[SerializeField] private GameObject   _wechat;
	[SerializeField] private GameObject   _friend;
	[SerializeField] private GameObject   _QQ;
	[SerializeField] private GameObject   _album;
	[SerializeField] private GameObject   _closeShareTo;

	/// <summary>
	/// Assigned only after a generated panorama's QR code has arrived; the share-to handlers and
	/// _GotoSee read it and rely on that step having run.
	/// </summary>
	private PanoramaItemModel _panoramaModel;

	void Awake() {
		_instance = this;
	}

	private void OnDestroy() {
		_instance = null;
	}

	void Start() {
		// Handlers are attached one second after Start, so clicks on these buttons before then do
		// nothing.
		Invoke("_Invoke", 1f);
	}

	private void _Invoke() {
		_AddShareTypeEvent();
		_AddCreatEvent();
		_AddShareToEvent();
	}

	#region 分享方式

	private void _AddShareTypeEvent() {
		UIEventListener.Get(_cancel).onClick += _OnCancel;
		UIEventListener.Get(_share720).onClick += _OnShare720;
		UIEventListener.Get(_share2D).onClick += _OnShare2D;
	}

	/// <summary>
	/// Rewinds the panel tweens before playing them, so reopening after a cancel animates again
	/// instead of starting at the end state.
	/// </summary>
	public void Open() {
		_bgTweenA.Play(true);
		_tweenPos.ResetToBeginning();
		_tweenPos.Play(true);
		_tweenScale.ResetToBeginning();
		_tweenScale.Play(true);
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.Play(true);
	}

	/// <summary>
	/// Fades the share-type panel back in after the create panel is dismissed, without replaying
	/// position and scale.
	/// </summary>
	private void _RestOpen() {
		_tweenAlpha.Play(true);
	}

	private void _OnCancel(GameObject g) {
		_OnCancel();
	}

	/// <summary>
	/// Sets the panel sprite's alpha to 0 directly rather than tweening it, so the panel vanishes
	/// at once while the background fades out.
	/// </summary>
	private void _OnCancel() {
		_bgTweenA.Play(false);
		_tweenAlpha.GetComponent<UISprite>().alpha = 0;
		PaveViewModel.Instance.CloseShare();
	}

	private void _CloseBigBg() {
		_bgTweenA.Play(false);
	}

	/// <summary>
	/// Needs a valid token first. If creation is allowed, the share-type panel fades and the create
	/// panel opens. Otherwise a tryout account may confirm overwriting its earlier panorama, and
	/// any other account is offered the panorama list, whose back delegate restores PaveView and
	/// removes the list.
	/// </summary>
	private void _OnShare720(GameObject g) {
		ModelInfo.GetToken(delegate(KeyValuePair<bool, TokenResponseModel> token) {
			if (token.Key) {
				ModelManager.IsAllowCreatePanorama(delegate(bool isAllow) {
					if (isAllow) {
						_tweenAlpha.Play(false);
						_OpenCreat();
					}
					else {
						if (token.Value.IsTryoutAccount()) {
							string message = Manager.GetCurrentText("是否确认覆盖之前分享的全景", "Are you sure you want to \n share the panorama before overwriting?", "Si se confirma el panorama \n de cobertura antes de compartir");
							string sure    = Manager.GetCurrentText("确认", "confirm", "Confirmar");
							string cancel  = Manager.GetCurrentText("取消", "Cancel", "Cancelar");
							PopupsManager.ShowConfirm(message, sure, cancel, delegate {
								_tweenAlpha.Play(false);
								_OpenCreat();
							});
						}
						else {
							string message = Manager.GetCurrentText("全景仓位已满，\n 请购买仓位或删除已有全景", "Panorama is full, \n please buy a position or delete an existing panorama", "Se llena el panorama de posiciones,\n comprar o eliminar el panorama de posiciones existentes");
							string sure    = Manager.GetCurrentText("去设置", "Go set", "Ve a poner");
							string cancel  = Manager.GetCurrentText("取消", "Cancel", "Cancelar");
							PopupsManager.ShowConfirm(message, sure, cancel, delegate {
								_OnCancel();
								ViewManager.ShowView(ViewName.FullShotListView);
								ViewManager.HideView(ViewName.PaveView);
								FullShotListViewModel._instance._backDel = delegate {
									ViewManager.ShowView(ViewName.PaveView);
									ViewManager.DeleView(ViewName.FullShotListView);
								};
							}, delegate { });
						}
					}
				});
			}
			else {
				string text = Manager.GetCurrentText("分享失败，请重新登录！", "Share failed, please login again!", "¡Compartir falló, por favor entra de nuevo!");
				PopupsManager.ShowToast(text);
			}
		});
	}

	private void _OnShare2D(GameObject g) {
		Debug.Log("Share 2D");
		// The callback closes this dialog, hands the capture to PaveViewModel for ShareView, and
		// hides PaveView and the room root while ShareView is shown.
		ScreenshotUtility.CaptureScreenWithoutUI((Texture2D image) => {
			_OnCancel();
			PaveViewModel.Instance.Printscreen = image;
			ViewManager.ShowView(ViewName.ShareView);
			ViewManager.HideViewAlpha(ViewName.PaveView);
			AppConfig.RoomRoot.gameObject.SetActive(false);
		}, false);
	}

	#endregion

	#region 创建全景

	private void _AddCreatEvent() {
		UIEventListener.Get(_cancelShare).onClick += _CloseCreat;
		UIEventListener.Get(_sureShare).onClick += _SureCreat;
	}

	private void _OpenCreat() {
		_creat.SetActive(true);
		// The default title arrives asynchronously and replaces whatever the field holds when it
		// lands.
		ModelManager.GetDefaultPanoramaTitle(delegate(string text) { _input.value = text; });
	}

	/// <summary>
	/// Reopens the panel without fetching a default title, so the name the user typed survives a
	/// failed generation.
	/// </summary>
	private void _OpenCreatAgain() {
		_creat.SetActive(true);
	}

	private void _CloseCreat(GameObject g) {
		_creat.SetActive(false);
		_RestOpen();
	}

	/// <summary>
	/// Read at the moment generation starts; this is the title passed to OnGeneratePanorama.
	/// </summary>
	private string _fullViewName {
		get { return _input.value; }
	}

	private void _SureCreat(GameObject g) {
		_creat.SetActive(false);
		_OpenProgress();
	}

	#endregion

	#region 生成进度

	private void _OpenProgress() {
		_progress.SetActive(true);
		_MakeFullView();
	}

	private void _CloseProgress() {
		_progress.SetActive(false);
	}

	private void _CloseProgressToCreat() {
		_OpenCreatAgain();
		_progress.SetActive(false);
	}

	/// <summary>
	/// Three callbacks drive the progress panel: preview image, progress fraction and finished
	/// model. The preview starts hidden. A null preview swaps in the default image but leaves it
	/// hidden, and progress reaching 1 hides the preview again.
	/// </summary>
	private void _MakeFullView() {
		_printscreen.alpha = 0;
		ModelManager.OnGeneratePanorama(_fullViewName, delegate(Texture2D image) {
			if (image == null) {
				_printscreen.mainTexture = Manager.DefaultImage;
			}
			else {
				_printscreen.mainTexture = image;
				_printscreen.alpha       = 1;
			}
		}, delegate(float progress) {
			_progressing.fillAmount = progress;
			if (progress == 1) {
				_printscreen.alpha       = 0;
				_printscreen.mainTexture = Manager.DefaultImage;
			}
		}, delegate(PanoramaItemModel fullShot) {
			// A null model means generation failed: a toast is shown, then the create panel
			// returns with the typed title kept.
			if (fullShot == null) {
				string text = Manager.GetCurrentText("全景生成失败！", "Failed to create panorama!", "Crear un panorama de derrota!");
				PopupsManager.ShowToast(text);
				_CloseProgressToCreat();
			}
			else {
				// Only tryout accounts get the success title; for other accounts the label keeps
				// whatever text it already had.
				ModelInfo.GetToken(delegate(KeyValuePair<bool, TokenResponseModel> token) {
					if (token.Key && token.Value.IsTryoutAccount()) {
						_setshareToTitle = Manager.GetCurrentText("全景已生成！", "Succeed!", "Fue un éxito!");
					}
				});

				// The share-to panel opens only once the QR code exists, and the model is stored
				// at that same point.
				fullShot.GetQRCode(delegate(Texture2D tex) {
					_CloseProgress();
					_OpenShareTo();
					_setQRCode      = tex;
					_panoramaModel = fullShot;
				});
			}
		});
	}

	#endregion

	#region 分享至

	/// <summary>
	/// Write-only setters that skip the write when the serialized reference is unassigned, using
	/// Unity's null check.
	/// </summary>
	private string _setshareToTitle {
		set {
			if (null != _shareTotitle) {
				_shareTotitle.text = value;
			}
		}
	}

	private Texture2D _setQRCode {
		set {
			if (null != _QRCode) {
				_QRCode.mainTexture = value;
			}
		}
	}

	/// <summary>
	/// _gotoSee stays hidden until a valid token arrives. Tryout accounts get no WeChat, moments or
	/// QQ handlers, and their album button moves to y 0. Other accounts get all three handlers.
	/// </summary>
	private void _AddShareToEvent() {
		UIEventListener.Get(_album).onClick    += _ShareToAlbum;
		UIEventListener.Get(_closeShareTo).onClick += g => _CloseShareTo();
		_gotoSee.SetActive(false);
		ModelInfo.GetToken(delegate(KeyValuePair<bool, TokenResponseModel> token) {
			if (token.Key) {
				_gotoSee.SetActive(true);
				UIEventListener.Get(_gotoSee).onClick += _GotoSee;
				if (token.Value.IsTryoutAccount()) {
					_album.transform.localPosition = new Vector3(_album.transform.localPosition.x, 0f, 1f);
				}
				else {
					UIEventListener.Get(_wechat).onClick += _ShareToWechat;
					UIEventListener.Get(_friend).onClick += _ShareToFriend;
					UIEventListener.Get(_QQ).onClick     += _ShareToQQ;
				}
			}
			else {
				// On token failure only the error message is shown, and _gotoSee stays hidden.
				PopupsManager.ShowToast(token.Value.errmsg);
			}
		});
	}

	private void _OpenShareTo() {
		_share.SetActive(true);
		// Runs on every opening, so the platform layout is reapplied each time.
		SetPlatformShare();
	}

	private void _CloseShareTo() {
		_share.SetActive(false);
		_CloseBigBg();
		PaveViewModel.Instance.CloseShare();
	}

	/// <summary>
	/// Tryout accounts open the stored panorama in FullShotView once loading reaches 1; other
	/// accounts go to the panorama list. Either view's back delegate restores PaveView and the room
	/// root.
	/// </summary>
	private void _GotoSee(GameObject g) {
		ModelInfo.GetToken(delegate(KeyValuePair<bool, TokenResponseModel> token) {
			if (token.Key) {
				if (token.Value.IsTryoutAccount()) {
					Manager._currentPanorama = _panoramaModel;
					_panoramaModel.Open(delegate(float progress) {
						if (progress >= 1) {
							ViewManager.ShowView(ViewName.FullShotView);
							ViewManager.HideViewAlpha(ViewName.PaveView);
							AppConfig.RoomRoot.gameObject.SetActive(false);
							FullShotViewModel._instance._backDel = delegate {
								ViewManager.DeleView(ViewName.FullShotView);
								ViewManager.ShowView(ViewName.PaveView);
								AppConfig.RoomRoot.gameObject.SetActive(true);
							};
						}
					});
				}
				else {
					ViewManager.ShowView(ViewName.FullShotListView);
					ViewManager.HideView(ViewName.PaveView);
					AppConfig.RoomRoot.gameObject.SetActive(false);
					FullShotListViewModel._instance._backDel = delegate {
						ViewManager.ShowView(ViewName.PaveView);
						ViewManager.DeleView(ViewName.FullShotListView);
						AppConfig.RoomRoot.gameObject.SetActive(true);
						PaveViewModel.Instance.CloseShare();
					};
				}
			}
			else {
				string text = Manager.GetCurrentText("查看失败，请重新登录！", "View failed, please login again!", "Ver el fracaso, por favor entra de nuevo!");
				PopupsManager.ShowToast(text);
			}
		});
		// Called outside the token callback, so the share panel closes whatever the token result
		// is.
		_CloseShareTo();
		Debug.Log("马上查看");
	}

	private void _ShareToWechat(GameObject g) {
		_panoramaModel.ShareToWeChat();
		_CloseShareTo();
		Debug.Log("分享微信");
	}

	private void _ShareToFriend(GameObject g) {
		_panoramaModel.ShareToWeChatMoment();
		_CloseShareTo();
		Debug.Log("分享朋友圈");
	}

	private void _ShareToAlbum(GameObject g) {
		// Closes the panel first, then fetches the QR code again and passes it to ShareToAlbum.
		_CloseShareTo();
		_panoramaModel.GetQRCode(delegate(Texture2D tex) { _panoramaModel.ShareToAlbum(tex); });
	}

	private void _ShareToQQ(GameObject g) {
		_panoramaModel.ShareToQQ();
		_CloseShareTo();
		Debug.Log("分享到qq");
	}

	private void SetPlatformShare() {
		// On the Windows player or editor, the three social buttons are hidden and the album
		// button is centred at x 0, with z reset to 0.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			_QQ.SetActive(false);
			_wechat.SetActive(false);
			_friend.SetActive(false);
			_album.transform.localPosition = new Vector3(0, _album.transform.localPosition.y, 0);
		}
	}

	#endregion
}
