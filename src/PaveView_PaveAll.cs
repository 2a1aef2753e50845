using System;
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

/// <summary>
/// The paving layouts of the clicked product's use code, one QDPaveType each; clicking one makes it
/// the paving type and lays out the channels for it.
/// </summary>
public class PaveView_PaveAll : MonoBehaviour
{
	public static PaveView_PaveAll _Instance;
	[SerializeField] private QDPaveType _prefab;
	[SerializeField] private UIGrid _grid;

	private List<PavingTypeItemModel> _types = new List<PavingTypeItemModel> ();
	private List<QDPaveType> _items = new List<QDPaveType> ();
	private string _use;//列出的产品种类

	private void Awake ()
	{
		_Instance = this;
	}

	private void OnDestroy ()
	{
		_Instance = null;
	}

	/// <summary>
	/// Lists the product's layouts, then sets the product through setPave; with no layout the layout
	/// is cleared, the product is set alone and closePave runs. A product of the listed kind (a main
	/// tile and its corner tile are one kind) keeps the list and its selection.
	/// </summary>
	public void GetPaveSeries (GoodsCommonItemModel product, Action<GoodsCommonItemModel> setPave, Action closePave)
	{
		string use = String_Expand.Combine (product.goods_common_use);
		if (use == _use) {
			setPave (product);
			return;
		}
		ModelInfo.GetPavingType (product.goods_common_use, delegate(KeyValuePair<bool, PavingTypeResponseModel> keyValue) {
			if (!keyValue.Key || keyValue.Value.list == null || keyValue.Value.list.Count < 1) {
				_use = null;
				PavingManager.PavingTypeItem = null;
				setPave (product);
				closePave ();
				return;
			}
			_use = use;
			_types = keyValue.Value.list;
			// Items are reused, not destroyed: a destroyed QDPaveType clears the shared selection.
			for (int i = 0; i < Mathf.Max (_types.Count, _items.Count); i++) {
				if (i == _items.Count) {
					int index = i;
					_items.Add (Instantiate (_prefab, _grid.transform));
					UIEventListener.Get (_items [i].gameObject).onClick += delegate {
						Select (index);
						PaveViewModel.Instance.InitPavePass (_types [index]);
						PaveView_Pave.Instance.ClosePaveType ();
					};
				}
				_items [i].gameObject.SetActive (i < _types.Count);
				if (i < _types.Count) {
					_items [i].GetComponentsInChildren<UILabel> (true) [0].text = _types [i].name;
				}
			}
			_grid.Reposition ();
			setPave (product);
		}, true);
	}

	public void Select (int index)
	{
		// Nothing listed: a product without layouts keeps the cleared layout.
		if (_use == null) {
			return;
		}
		_items [index].SetSelect ();
		PavingManager.PavingTypeItem = _types [index];
	}
}
