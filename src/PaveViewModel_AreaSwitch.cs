using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

/// <summary>
/// The area switch panel (切换布局): each time it opens it lists the opened room's areas, one AreaSwitch
/// each, showing whether the area is shown.
/// </summary>
public class PaveViewModel_AreaSwitch : MonoBehaviour
{
	public static PaveViewModel_AreaSwitch Instance;
	[SerializeField] private AreaSwitch _prefab;
	[SerializeField] private UIGrid _grid;

	private List<AreaSwitch> _items = new List<AreaSwitch> ();

	private void Awake ()
	{
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
	}

	private void OnEnable ()
	{
		PavingAreaUtility.GetAreaList (delegate(List<KeyValuePair<string, PavingAreaType>> areaList) {
			int count = areaList == null ? 0 : areaList.Count;
			// Items are reused between rooms; the ones past the room's area count are hidden.
			for (int i = 0; i < Mathf.Max (count, _items.Count); i++) {
				if (i == _items.Count) {
					_items.Add (Instantiate (_prefab, _grid.transform));
				}
				_items [i].gameObject.SetActive (i < count);
				if (i < count) {
					_items [i].InitAreaState (areaList [i].Key, areaList [i].Value);
				}
			}
			_grid.Reposition ();
		});
	}

	public void OnClose ()
	{
		gameObject.SetActive (false);
	}
}
