/*
 * Wraps a UIInput for searching. Each change the input reports is passed to _searchDel, and the
 * clear button is shown or hidden to match the text. A click on the input field calls
 * _clickSearch. Clear() and the clear button both empty the text and hide the button.
 */
using System;
using UnityEngine;

public class SearchPanel_2 : MonoBehaviour {
	[SerializeField] private UIInput       _input;
	[SerializeField] private GameObject    _clear;
	public                   Action<string> _searchDel;
	public                   Action         _clickSearch;

	private GameObject _mObj;
	public string      _value {
		get { return _input.value; }
	}

	/// <summary>
	/// Caches gameObject on first access.
	/// </summary>
	public GameObject _obj {
		get {
			if (null == _mObj) {
				_mObj = gameObject;
			}

			return _mObj;
		}
	}

	/// <summary>
	/// Tracks the clear button's visibility so repeated show or hide calls skip SetActive.
	/// </summary>
	private bool _isShowClear;

	void Start() {
		// Every change the input reports runs _OnSearch.
		EventDelegate.Add(_input.onChange, _OnSearch);
		UIEventListener.Get(_clear).onClick += _OnClear;
		UIEventListener.Get(_input.gameObject).onClick += delegate(GameObject g) {
			if (_clickSearch != null) {
				_clickSearch();
			}
			else {
				Debug.Log("null");
			}
		};
	}

	private void _OnSearch() {
		string value = _input.value;
		if (_searchDel != null) {
			_searchDel(value);
		}

		Debug.Log(value);
		// The clear button is only ever shown here, and hidden here once the text is gone.
		if (!String.IsNullOrEmpty(value)) {
			_ShowClearBtn();
		}
		else {
			_HideClearBtn();
		}
	}

	private void _OnClear(GameObject g) {
		_input.value = string.Empty;
		_HideClearBtn();
	}

	private void _ShowClearBtn() {
		if (_isShowClear) {
			return;
		}

		_isShowClear = true;
		_clear.gameObject.SetActive(true);
	}

	private void _HideClearBtn() {
		if (!_isShowClear) {
			return;
		}

		_isShowClear = false;
		_clear.SetActive(false);
	}

	public void Clear() {
		_input.value = string.Empty;
		_HideClearBtn();
	}
}
