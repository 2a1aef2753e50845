using UnityEngine;

/// <summary>
/// Tool button of the pave view: one selected button at a time, select and reset actions as a pair;
/// a disabled button is greyed out and its collider takes no clicks.
/// </summary>
public class MyButton : MonoBehaviour
{
	#region Member

	[SerializeField] private UISprite _icon;
	[SerializeField] private UILabel _name;
	[SerializeField] private bool _allowClickAgain;	// 是否允许再点击一次 (undo)

	private static MyButton _lastButton;

	private System.Action _mRestAction;		// 恢复
	private System.Action _mSelectAction;	// 选中

	#endregion

	#region Property

	public static MyButton LastButton {
		get {
			return _lastButton;
		}
	}

	public System.Action _RestAction {
		get {
			return _mRestAction;
		}
		set {
			_mRestAction = value;
		}
	}

	public System.Action _SelectAction {
		get {
			return _mSelectAction;
		}
		set {
			_mSelectAction = value;
		}
	}

	#endregion

	private void OnDestroy ()
	{
		if (_lastButton == this) {
			_lastButton = null;
		}
	}

	private void OnClick ()
	{
		if (this == _lastButton && !_allowClickAgain) {
			return;
		}
		if (_lastButton != null) {
			_lastButton.RestSelect ();
		}
		_SetColor (Manager.SelectColor);
		_lastButton = this;
		if (_mSelectAction != null) {
			_mSelectAction ();
		}
	}

	/// <summary>
	/// Deselects this button and runs its reset action.
	/// </summary>
	public void RestSelect ()
	{
		_SetColor (Color.white);
		if (_lastButton == this) {
			_lastButton = null;
		}
		if (_mRestAction != null) {
			_mRestAction ();
		}
	}

	public void Activate ()
	{
		GetComponent<Collider> ().enabled = true;
		_icon.alpha = _name.alpha = 1f;
	}

	public void Disable ()
	{
		GetComponent<Collider> ().enabled = false;
		_icon.alpha = _name.alpha = 0.4f;
	}

	private void _SetColor (Color color)
	{
		_icon.color = new Color (color.r, color.g, color.b, _icon.alpha);
		_name.color = new Color (color.r, color.g, color.b, _name.alpha);
	}
}
