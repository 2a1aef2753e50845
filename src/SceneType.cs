using UnityEngine;
using com.sytelor;

/// <summary>
/// A scene-list filter button: a space, style or house type (SetInfo), or a fixed download-state or
/// sort button. Its group is its parent: selecting it deselects its siblings.
/// </summary>
public class SceneType : MonoBehaviour {
	[SerializeField] private UILabel _name;
	[SerializeField] private CacheType _cacheType;
	[SerializeField] private SortType _sortType;
	private string _typeId;

	public string TypeId {
		get { return _typeId; }
	}

	public CacheType CacheType {
		get { return _cacheType; }
	}

	public SortType SortType {
		get { return _sortType; }
	}

	public void SetInfo(string name, string id, int group) {
		_name.text = name;
		_typeId = id;
	}

	/// <summary>
	/// g is the clicked button or null; either way this button is the one marked.
	/// </summary>
	public void OnSelectType(GameObject g) {
		Transform parent = transform.parent;
		for (int i = 0; i < parent.childCount; i++) {
			SceneType st = parent.GetChild(i).GetComponent<SceneType>();
			if (st != null) {
				st._name.color = st == this ? Manager.SelectColor : Manager.White;
			}
		}
	}
}
