/*
 * Expands or collapses a category list with a scale tween, flips its arrow, and sizes the list
 * background for a given button count.
 */
using UnityEngine;

public class TypeBtnControl : MonoBehaviour {
	[SerializeField] private Transform _arrow;
	[SerializeField] private TweenScale _tweenSize;
	[SerializeField] private UISprite   _listHeight;

	private bool _isOpen;

	private void OnClick() {
		OnSwitch();
	}

	public void OnSwitch() {
		_isOpen = !_isOpen;
		_tweenSize.Play(_isOpen);
		_arrow.Rotate(new Vector3(180, 0, 0));
	}

	public void SetBgHeight(int num) {
		if (num == 0) {
			_listHeight.height = 0;
			return;
		}

		// Rows of three: num 4 gives CeilToInt(4/3) = 2 rows, so the height is 2 × cellHeight +
		// 23. The grid is read from the sprite's first child.
		int rowCount = Mathf.CeilToInt((float) num / 3);
		_listHeight.height = rowCount * (int) _listHeight.transform.GetChild(0).GetComponent<UIGrid>().cellHeight + 23;
	}
}
