/*
 * Makes a set of menu buttons behave like radio buttons. A click recolours the Chinese and English
 * labels and shows the selection icon. A static LastButton, shared by every instance, names the
 * button that the next click will restore to its default look. Restoring fires that button's rest
 * action, and then the new button's select action runs.
 */
using UnityEngine;

public class MyButton_OnOffIcon : MonoBehaviour {
	#region Member

	[SerializeField]
	private UILabel _btnName;               // 按钮名称(中文)
	[SerializeField]
	private UILabel _btnEnglishName;        // 按钮英文名称
	[SerializeField]
	private GameObject _btnSelectIco;       // 按钮选中显示的貂头
	[SerializeField]
	private bool _allowClickAgain;          // 是否允许再点击一次

	[SerializeField]
	private Color32 _defaultColor = Color.white;	//默认颜色
	[SerializeField]
	private Color32 _selectColor = Manager.SelectColor; 	// 按钮选中颜色

    /// <summary>
    /// Static, shared by every instance; destroying the selected button clears it.
    /// </summary>
    private static MyButton_OnOffIcon _LastButton;

	private System.Action _mRestAction;		// 恢复
	private System.Action _mSelectAction;	// 选中

	#endregion

	#region Property
	
	/// <summary>
	/// The public setter changes which button the next click resets, without recolouring either
	/// button.
	/// </summary>
	public static MyButton_OnOffIcon LastButton {
		get {
			return _LastButton;
		}
		set {
			_LastButton = value;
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

	private void OnDestroy () {
		if (_LastButton == this) {
			_LastButton = null;
		}
	}
	
	private void OnClick()
	{
		// With _allowClickAgain off, a repeat click on the selected button does nothing. With it
		// on, the button resets itself, firing its rest action, and is then selected again.
		if (this == _LastButton && !_allowClickAgain) {
			return;
		} 
		_ClickBtn ();
	}

	#endregion
	
	#region Private Method

	// click button
	private void _ClickBtn()
	{
		_RestLastBtn ();

		_btnName.color = _selectColor;
		_SetEnglishName (this, _selectColor);

		_btnSelectIco.SetActive (true);

		// This is assigned before the select action runs, so the handler already sees this button
		// as LastButton.
		_LastButton = this;

		if (_mSelectAction != null) {
			_mSelectAction ();
		}
	}
	
	// reset button
	private void _RestLastBtn()
	{
		if (_LastButton == null) {
			return;
		}

		_LastButton._btnName.color = _LastButton._defaultColor;
		_SetEnglishName (_LastButton, _LastButton._defaultColor);

		_LastButton._btnSelectIco.SetActive (false);

		if (_LastButton._mRestAction != null) {
			_LastButton._mRestAction ();
		}
	}

	/// <summary>
	/// Only the visuals are restored. The rest action does not fire and LastButton keeps pointing
	/// here, so the next click on another button resets this one again and fires its rest action.
	/// </summary>
	public void RestButton () {
		_btnName.color = _defaultColor;
		_SetEnglishName (this, _defaultColor);
		
		_btnSelectIco.SetActive (false);
	}
	
	private void _SetEnglishName (MyButton_OnOffIcon btn, Color32 color) {
		btn._btnEnglishName.color = color;
		// Alpha is set after color so the English name stays at half opacity whatever alpha the
		// chosen colour carries.
		btn._btnEnglishName.alpha = 0.5f;
	}


	#endregion
}
