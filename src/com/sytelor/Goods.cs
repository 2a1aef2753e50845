using System.Collections.Generic;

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
    }

    /// <summary>
    /// The account's favourites as goods_commonid values.
    /// </summary>
    public class GoodsFavoriteResponseModel : ResponseModel
    {
        public List<int> list;
    }
}
