/*
 * Makes a group of buttons behave like radio buttons by recolouring sprites and labels. Every
 * instance shares one static "last selected" reference. A click or a start-up selection first
 * returns the previous button to its default colours and fires its rest action. It then applies
 * this button's select colours, fires its select action, and records this button as the last one.
 */
using UnityEngine;

public class MyButtonPlus : MonoBehaviour
{
	#region Member

	[SerializeField]
	private UISprite[] _spriteGroup;			// selectedColor / sprite 精灵数组
	[SerializeField]
	private Color32[] _spriteDefaultColor;		// sprite default Color
	[SerializeField]
	private Color32[] _spriteSelectColor;		// sprite select Color

	[SerializeField]
	private UILabel[] _textGroup;				// selectedColor / Label文字数组
	[SerializeField]
	private Color32[] _textDefaultColor;		// text default Color
	[SerializeField]
	private Color32[] _textSelectColor;			// text select Color

	[SerializeField]
	private bool _isStartSelect;				// 是否默认选中

	private static MyButtonPlus _lastPlusButton;	// 记录上一次选中的按钮

	private System.Action _mRestAction;		// 恢复
	private System.Action _mSelectAction;	// 选中

	#endregion
	
	#region Property
	
	public System.Action _RestAction {
		get {
			return _mRestAction;
		}
		set {
			_mRestAction = value;
		}
	}
	
	public System.Action _SelectAction
	{
		get {
			return _mSelectAction;
		}
		set {
			_mSelectAction = value;
		}
	}

	#endregion
	
	#region MonoBehaviour Method

	/// <summary>
	/// When several instances have _isStartSelect set, each Start deselects the one before it, so
	/// the last to run Start stays selected.
	/// </summary>
	private void Start()
	{
		if (_isStartSelect) {
			_Select ();
		}
	}
	
	private void OnDestroy()
	{
		// Clearing the shared reference keeps a later _Select from recolouring a destroyed button.
		if (_lastPlusButton == this) {
			_lastPlusButton = null;
		}
	}

	private void OnClick()
	{
		_Select ();
	}

	#endregion
	
	#region Private Method
	
	// select button
	private void _Select()
	{
		// Clicking the button that is already selected resets it first, so its rest action fires
		// and then its select action.
		_OnRestButton ();
		_SetButtonColor(this, _spriteSelectColor, _textSelectColor);


		if (_SelectAction != null) {
			_SelectAction ();
		}

		// This is set only after the select action, so inside that action _lastPlusButton is still
		// null.
		_lastPlusButton = this;
	}
	
	// reset button
	private void _OnRestButton()
	{
		if (_lastPlusButton == null) {
			return;
		}
		
		_SetButtonColor (_lastPlusButton, _lastPlusButton._spriteDefaultColor, _lastPlusButton._textDefaultColor);

		if (_lastPlusButton._mRestAction != null) {
			_lastPlusButton._mRestAction();
		}
		
		_lastPlusButton = null;
	}
	
	// set button color
	private void _SetButtonColor(MyButtonPlus button, Color32[] spriteColor, Color32[] textColor)
	{
		// Colours are read by the group's index, so each colour array needs at least as many
		// entries as its group, or an IndexOutOfRangeException is thrown.
		for (int i = 0, spriteLength = button._spriteGroup.Length; i < spriteLength; i++) {
			button._spriteGroup [i].color = spriteColor [i];
		}
		
		for (int i = 0, textLength = button._textGroup.Length; i < textLength; i++) {
			button._textGroup [i].color = textColor [i];
		}
	}
	
	#endregion
}
