using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public class GoodsClassResponseModel : ResponseModel
    {
        public List<GoodsClassItemModel> list;
    }

    /// <summary>
    /// A product category; stc_children is null for a leaf.
    /// </summary>
    public class GoodsClassItemModel
    {
        public int stc_id;
        public string stc_name;
        public List<GoodsClassItemModel> stc_children;
    }

    /// <summary>
    /// The catalogue at its version; list is null when the asked version is already the current one.
    /// </summary>
    public class GoodsCommonResponseModel : ResponseModel
    {
        public int version;
        public List<GoodsCommonItemModel> list;
    }

    public class GoodsCommonItemModel
    {
        public int goods_commonid;
        public string goods_name;
        public string goods_size;
        public string goods_price;
        public string goods_url;
        public string goods_common_use;
        public string goods_use_name;
        public int stc_id;
        public string stc_name;
        public List<string> case_list;
        public string thumbnail;
        public string image_256;
        public string image_512;
        public string image;

        #region Images
        public void GetThumbnail(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(thumbnail, cb);
        }

        public void GetThumbnail_256(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(image_256, cb);
        }

        public void GetImage_512(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(image_512, cb);
        }

        public void GetOriginalImage(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(image, cb);
        }

        public void GetOriginalImageUrl(Action<string> cb)
        {
            cb(image);
        }

        /// <summary>
        /// A scene photo of case_list; the photo itself serves as its thumbnail.
        /// </summary>
        public void GetCaseThumbnail(string caseEntry, Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(caseEntry, cb);
        }

        public void GetCaseImage(string caseEntry, Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(caseEntry, cb);
        }
        #endregion

        public string GetCategoryName()
        {
            return stc_name;
        }

        /// <summary>
        /// The use's name, null when the product has none.
        /// </summary>
        public void GetProductType(Action<string> cb)
        {
            cb(goods_use_name);
        }

        /// <summary>
        /// Asks the server whether the product is among the account's favourites.
        /// </summary>
        public void IsInFavorite(Action<bool> cb)
        {
            ModelInfo.GetGoodsFavorite(keyValue => cb(keyValue.Key && keyValue.Value.list.Contains(goods_commonid)), false);
        }
    }

    /// <summary>
    /// The account's favourites as goods_commonid values.
    /// </summary>
    public class GoodsFavoriteResponseModel : ResponseModel
    {
        public List<int> list;
    }
}
