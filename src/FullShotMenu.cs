/*
 * Slide-in filter menu that, on its first opening, builds space and style category buttons from
 * the FullShotType prefab, using lists fetched through ModelInfo. OnOpen and OnClose play the
 * position tween and show or hide the close button. Each list sizes its background through its
 * TypeBtnControl, and an empty or failed fetch shows a toast.
 */
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

public class FullShotMenu : MonoBehaviour {
	[SerializeField] private FullShotType _prefab;
	[SerializeField] private Transform    _spaceParent;
	[SerializeField] private Transform    _styleParent;
	[SerializeField] private TweenPosition _tweenPos;

	[SerializeField] private TypeBtnControl _spaceSwitch;
	[SerializeField] private TypeBtnControl _styleSwitch;

	[SerializeField] private GameObject _close;
	/// <summary>
	/// _isOpen makes OnOpen and OnClose no-ops when the menu is already in that state; _isStart
	/// limits button building to the first opening.
	/// </summary>
	private                  bool       _isOpen;
	private bool _isStart = true;

	void Start() {
		UIEventListener.Get(_close).onClick += _OnClose;
	}

	public void OnOpen() {
		if (_isOpen) {
			return;
		}

		_isOpen = true;
		_tweenPos.Play(true);
		_close.SetActive(true);

		if (_isStart) {
			_InstSpace();
			_InstStyle();
			_isStart = false;
		}
	}

	private void _OnClose(GameObject g) {
		OnClose();
	}

	public void OnClose() {
		if (!_isOpen) {
			return;
		}

		_isOpen = false;
		_tweenPos.Play(false);
		_close.SetActive(false);
	}

	private void _InstSpace() {
		// A failed request and an empty list show the same toast; an empty list also collapses the
		// background to height 0.
		ModelInfo.GetRoomType(delegate(KeyValuePair<bool, RoomTypeResponseModel> keyValue) {
			string text = Manager.GetCurrentText("获取空间分类数据失败，请同步数据或退出重新登录",
			                                     "Failed to get data,Synchronize data!",
			                                     "Por favor, la sincronización de los datos");
			if (keyValue.Key) {
				List<RoomTypeItemModel> list = keyValue.Value.list;
				if (list == null || list.Count < 1) {
					PopupsManager.ShowToast(text);
					_spaceSwitch.SetBgHeight(0);
					return;
				}

				for (int i = 0; i < list.Count; i++) {
					// Space buttons use group 1 and style buttons group 2. FullShotType deselects
					// only within a group, so one space and one style can stay highlighted
					// together.
					_Inst(_spaceParent, list[i].name, list[i].id, 1, FullShotBtnType.Space);
				}

				_spaceSwitch.SetBgHeight(list.Count);
				// Only the space list is toggled after building. TypeBtnControl starts closed, so
				// this expands the space list while the style list stays collapsed.
				_spaceSwitch.OnSwitch();
				// Lays out the newly parented buttons in the grid.
				_spaceParent.GetComponent<UIGrid>().Reposition();
			}
			else {
				PopupsManager.ShowToast(text);
			}
		}, false);
	}

	private void _InstStyle() {
		ModelInfo.GetStyleType(delegate(KeyValuePair<bool, StyleTypeResponseModel> keyValue) {
			string text = Manager.GetCurrentText("获取空间分类数据失败，请同步数据或退出重新登录",
			                                     "Failed to get data,Synchronize data!",
			                                     "Por favor, la sincronización de los datos");
			if (keyValue.Key) {
				List<StyleTypeItemModel> list = keyValue.Value.list;
				if (list == null || list.Count < 1) {
					PopupsManager.ShowToast(text);
					_styleSwitch.SetBgHeight(0);
					return;
				}

				for (int i = 0; i < list.Count; i++) {
					_Inst(_styleParent, list[i].name, list[i].id, 2, FullShotBtnType.Style);
				}

				_styleSwitch.SetBgHeight(list.Count);
				_styleParent.GetComponent<UIGrid>().Reposition();
			}
			else {
				PopupsManager.ShowToast(text);
			}
		}, false);
	}

	private void _Inst(Transform parent, string name, string id, int group, FullShotBtnType type) {
		// Position and scale are reset after reparenting, so each button sits at the grid's origin
		// at unit scale until Reposition places it.
		FullShotType fst = Instantiate(_prefab);
		Transform    t   = fst.transform;
		t.parent        = parent;
		t.localPosition = Vector3.zero;
		t.localScale    = Vector3.one;
		fst.InfoSet(name, id, group, type);
	}
}
