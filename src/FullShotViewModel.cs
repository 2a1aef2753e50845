using UnityEngine;

/// <summary>
/// Panorama viewer: shows Manager._currentPanorama; its back runs _backDel, set by whoever opened it.
/// _instance is the last one awakened and is cleared on destroy.
/// </summary>
public class FullShotViewModel : MonoBehaviour {
	public static FullShotViewModel _instance;
	[SerializeField] private UILabel    _title;
	[SerializeField] private UITexture  _image;
	[SerializeField] private GameObject _back;

	public System.Action _backDel;

	void Awake() {
		_instance = this;
	}

	private void OnDestroy() {
		_instance = null;
	}

	void Start() {
		UIEventListener.Get(_back).onClick += delegate {
			if (_backDel != null) {
				_backDel();
			}
		};
	}

	private void OnEnable() {
		if (Manager._currentPanorama != null) {
			_title.text         = Manager._currentPanorama.title;
			_image.mainTexture  = Manager._currentPanorama.Image;
		}
	}
}
