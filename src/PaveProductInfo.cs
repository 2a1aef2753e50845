using UnityEngine;
using com.sytelor;

/// <summary>
/// One product row of a paved area on the share image: its number, picture, name and size, and a cut
/// line above every row but the first.
/// </summary>
public class PaveProductInfo : MonoBehaviour {
	[SerializeField] private UILabel _number;
	[SerializeField] private UITexture _image;
	[SerializeField] private UILabel _name;
	[SerializeField] private UILabel _size;
	[SerializeField] private GameObject _cutLine;

	public void SetDetaildInfo(string number, GoodsCommonItemModel product) {
		_number.text = number;
		_name.text = product.goods_name;
		_size.text = product.goods_size;
		product.GetThumbnail((Texture2D image) => {
			_image.mainTexture = image != null ? image : Manager.DefaultImage;
		});
	}

	public void OpenCutLine() {
		_cutLine.SetActive(true);
	}
}
