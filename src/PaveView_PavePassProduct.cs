using com.sytelor;
using UnityEngine;

/// <summary>
/// One paving channel slot (0 main, 1 red, 2 green, 3 blue): the product it holds and whether it is
/// the selected slot, the one filled next.
/// </summary>
public class PaveView_PavePassProduct : MonoBehaviour
{
	[SerializeField] private int _index;
	[SerializeField] private UITexture _image;
	[SerializeField] private UILabel _name;
	[SerializeField] private GameObject _select;

	private static PaveView_PavePassProduct _lastSelect;
	private GoodsCommonItemModel _productModel;

	public int _Index {
		get {
			return _index;
		}
	}

	public GoodsCommonItemModel _ProductModel {
		get {
			return _productModel;
		}
	}

	public void SelectPavePass ()
	{
		if (_lastSelect != null) {
			_lastSelect._select.SetActive (false);
		}
		_select.SetActive (true);
		_lastSelect = this;
	}

	public void SetPavePassInfo (GoodsCommonItemModel product)
	{
		_productModel = product;
		_image.mainTexture = Manager.DefaultImage;
		if (product == null) {
			_name.text = string.Empty;
			return;
		}
		_name.text = product.goods_name;
		// A late thumbnail is dropped when the slot holds another product by then.
		product.GetThumbnail (delegate(Texture2D image) {
			if (image != null && _productModel == product) {
				_image.mainTexture = image;
			}
		});
	}

	public void ClearPass ()
	{
		SetPavePassInfo (null);
	}

	public void OpenPass ()
	{
		gameObject.SetActive (true);
	}

	public void ClosePass ()
	{
		gameObject.SetActive (false);
	}
}
