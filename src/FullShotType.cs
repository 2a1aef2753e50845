/*
 * Category button whose selection state is static and shared by every instance. A click runs in
 * this order: _Rest clears the earlier choice in the same group, _Select highlights this button
 * and records it in _lasts, and _SetId stores its id as the space or style id. _clickDel then
 * receives both ids; for example, with space "A" already chosen, clicking a style button passes
 * ("A", that style's id).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FullShotType : MonoBehaviour {
	[SerializeField] private UILabel _name;
	[SerializeField] private UISprite _border;
	private                  int          _group;
	private                  FullShotBtnType   _type;
	private static           FullShotType _lastSelect;
	private                  string       _id;
	/// <summary>
	/// Gets the current space and style ids on every click; either may still be null if that kind
	/// has never been clicked.
	/// </summary>
	public static Action<string, string> _clickDel;

	private static string                  _spaceId;
	private static string                  _styleId;
	/// <summary>
	/// Highlighted buttons. Each click removes the earlier entry of the clicked button's group.
	/// </summary>
	private static List<FullShotType> _lasts    = new List<FullShotType>();
	private static Color32                 _original = new Color32(145, 145, 145, 255);
	private static Color32                 _select   = new Color32(252, 157, 21, 255);

	public void InfoSet(string name, string id, int group, FullShotBtnType type) {
		_name.text = name;
		_id        = id;
		_group     = group;
		_type      = type;
	}

	private void OnClick() {
		_Rest();
		_Select();
		_SetId();

		if (_clickDel != null) {
			_clickDel(_spaceId, _styleId);
		}
	}

	private void _SetId() {
		// Every type other than Space is stored as the style id.
		if (_type == FullShotBtnType.Space) {
			_spaceId = _id;
		}
		else {
			_styleId = _id;
		}
	}

	private void _Select() {
		// _lastSelect is shared by both groups, so this skips only a button that was the very last
		// one clicked.
		if (this == _lastSelect) {
			return;
		}

		_lastSelect = this;
		_SelectColor();
		int count = _lasts.Count;
		if (count < 1) {
			_lasts.Add(this);
		}
		else {
			// Adds this button only when the scan reaches the last entry without finding it.
			for (int i = 0; i < count; i++) {
				if (_lasts[i] == this) {
					return;
				}

				if (i == count - 1) {
					_lasts.Add(this);
				}
			}
		}
	}

	/// <summary>
	/// Resets and removes at most one entry, the first one in the same group. If that entry is this
	/// button, it stays selected.
	/// </summary>
	private void _Rest() {
		int count = _lasts.Count;
		for (int i = 0; i < count; i++) {
			if (_lasts[i]._group == _group) {
				if (_lasts[i] != this) {
					_lasts[i]._RestColor();
					_lasts.RemoveAt(i);
				}
				return;
			}
		}
	}

	private void _SelectColor() {
		_changeColor(_select);
	}

	private void _RestColor() {
		_changeColor(_original);
	}

	private void _changeColor(Color32 color) {
		_name.color   = color;
		_border.color = color;
	}
}
