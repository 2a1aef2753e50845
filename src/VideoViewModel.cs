/*
 * Loads the video resources of the fourth company-resource category into a recycling list. It
 * shows a toast and an empty list on failure or missing data. Each recycled item object is mapped
 * to the data it currently displays. That mapping lets late thumbnail callbacks be dropped, and it
 * lets a click play the right video.
 */
using System.Collections.Generic;
using UnityEngine;
using com.sytelor;

public class VideoViewModel : MonoBehaviour {

	[SerializeField]
	private WrapContent					_videoList;

	private List<CompanyResourceItemModel>	_videoData = new List<CompanyResourceItemModel> ();
	private Dictionary<GameObject, CompanyResourceItemModel>	_videlDataList = new Dictionary<GameObject, CompanyResourceItemModel> ();
	
	#region MonoBehaviour

	// Use this for initialization
	void Start () {
		_InstVideo ();
	}

	#endregion

	#region instVideo

	private void _InstVideo () {
		ModelInfo.GetCompanyResourceCategory (delegate(KeyValuePair<bool, CompanyResourceCategoryResponseModel> keyValue) {
			bool							isSuccess	= keyValue.Key;
			CompanyResourceCategoryResponseModel reponseModel	= keyValue.Value;
			
			// Only list[3] is used. Failure, a null response or list, fewer than four categories
			// or a null fourth entry all fall back to an empty list.
			if (!isSuccess || reponseModel == null || reponseModel.list == null || reponseModel.list.Count < 4 || reponseModel.list[3] == null) {
				_InitListItem (null);

				return;
			}
			
			ModelManager.GetCompanyResourceData (reponseModel.list [3], delegate(List<CompanyResourceItemModel> list) {
				_InitListItem (list);
			});
		}, false);
	}

	private void _InitListItem (List<CompanyResourceItemModel> listData) {
		int count = 0;

		if (listData == null || listData.Count < 1) {
			count = 0;

			PopupsManager.ShowToast ("视频资源没有数据！", 2f);
		} else {
			count = listData.Count;
		}

		// Null is stored when there is no data; _SetInfo checks for that before indexing.
		_videoData = listData;
		_videoList.SetItemInfo (count, _SetInfo, _ClickProduct, null, false);
	}

	private void _SetInfo (Transform t, int i) {
		var picInfo = t.GetComponent <PictureInfo> ();

		if (picInfo == null) {
			Debug.Log ("视频没有绑定脚本！");
			return;
		}

		if (_videoData == null || _videoData.Count < 1) {
			Debug.Log ("没有视频数据！");
			return ;
		}

		// Each item object is mapped to the data it is bound to now, before its thumbnail arrives.
		_videlDataList [t.gameObject] = _videoData [i];

		// The placeholder image shows until the thumbnail callback fills the item in.
		picInfo.LoadDefaultImage ();

		_videoData[i].GetThumbnail ((Texture2D image) => {

			// A late callback for data the recycled item no longer shows is dropped.
			if (_videlDataList [t.gameObject] != _videoData [i]) {
				return;
			}

			if (image == null) {
				Debug.Log ("视频资源没有图片！");
			}

			picInfo.SetPictureInfo (image, _videoData[i].name, i);
		});

		// The roll effect starts at once and does not wait for the thumbnail.
		picInfo.RollEffct ();
	}

	private void _ClickProduct (GameObject g) {
		g.GetComponent <PictureInfo> ().SetBorderColor ();
		// This plays whatever data _SetInfo last bound to this item object.
		_videlDataList [g].PlayVideo ();
	}
	#endregion
}
