using System;
using System.Collections.Generic;
using com.sytelor;
using UnityEngine;

/// <summary>
/// The product and series panel of the pave view: it slides out in full screen and back in after, and
/// its series list (the catalogue's top categories) fills the product list with the chosen series.
/// </summary>
public class PaveView_SeriesControl : MonoBehaviour
{
	public static PaveView_SeriesControl Instance;
	[SerializeField] private TweenPosition _tween;//产品和系列移入屏幕
	[SerializeField] private GameObject _seriesBtn;//打开系列列表
	[SerializeField] private GameObject _seriesList;
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UILabel _prefab;

	private Action _closeSeriesAction;
	private bool _isInit;

	/// <summary>
	/// Set while the series list is open.
	/// </summary>
	public Action _CloseSeriesAction {
		get {
			return _closeSeriesAction;
		}
	}

	private void Awake ()
	{
		Instance = this;
	}

	private void OnDestroy ()
	{
		Instance = null;
	}

	private void Start ()
	{
		UIEventListener.Get (_seriesBtn).onClick += _OpenSeries;
	}

	public void _ProductAndSeriesOutScreen ()
	{
		_tween.Play (false);
	}

	public void _productAndSeriesIntoScreen ()
	{
		_tween.Play (true);
	}

	private void _OpenSeries (GameObject g)
	{
		_seriesList.SetActive (true);
		_closeSeriesAction = _CloseSeries;
		if (_isInit) {
			return;
		}
		_isInit = true;
		ModelInfo.GetGoodsClass (delegate(KeyValuePair<bool, GoodsClassResponseModel> keyValue) {
			if (!keyValue.Key || keyValue.Value.list == null) {
				_isInit = false;
				return;
			}
			foreach (GoodsClassItemModel series in keyValue.Value.list) {
				GoodsClassItemModel item = series;
				UILabel label = Instantiate (_prefab, _grid.transform);
				label.gameObject.SetActive (true);
				label.text = item.stc_name;
				UIEventListener.Get (label.gameObject).onClick += delegate {
					_CloseSeries ();
					PaveViewModel.Instance.CancelSearchAndFavorite ();
					ModelManager.GetCategoryProducts (item, PaveViewModel.Instance.InstProduct);
				};
			}
			_grid.Reposition ();
		}, true);
	}

	private void _CloseSeries ()
	{
		_seriesList.SetActive (false);
		_closeSeriesAction = null;
	}
}
