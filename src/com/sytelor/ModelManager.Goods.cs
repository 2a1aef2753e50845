using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// The product catalogue, kept in local storage: OnSync brings it up to the server's version and
    /// the product queries run on that copy (fetched first when there is none yet).
    /// </summary>
    public static partial class ModelManager
    {
        static readonly JsonSerializerOptions _goodsJson = new JsonSerializerOptions { IncludeFields = true };

        static string _GoodsPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Goods.json"); }
        }

        /// <summary>
        /// Stores the server's catalogue when its version differs from the stored one; onDone runs
        /// either way.
        /// </summary>
        public static void OnSync(Action onDone)
        {
            GoodsCommonResponseModel stored = _ReadGoods();
            ModelInfo.GetGoods(stored == null ? 0 : stored.version, keyValue =>
            {
                if (keyValue.Key && keyValue.Value.list != null)
                    File.WriteAllText(_GoodsPath, JsonSerializer.Serialize(keyValue.Value, _goodsJson));
                onDone();
            }, false);
        }

        public static void GetAllProducts(Action<List<GoodsCommonItemModel>> cb)
        {
            _GetProducts(goods => true, cb);
        }

        /// <summary>
        /// The products of the category and of every category under it.
        /// </summary>
        public static void GetCategoryProducts(GoodsClassItemModel category, Action<List<GoodsCommonItemModel>> cb)
        {
            List<int> ids = new List<int>();
            _AddCategoryIds(category, ids);
            _GetProducts(goods => ids.Contains(goods.stc_id), cb);
        }

        public static void GetSearchInAllProducts(string text, Action<List<GoodsCommonItemModel>> cb)
        {
            _GetProducts(goods => goods.goods_name.Contains(text), cb);
        }

        /// <summary>
        /// The account's favourites (asked from the server) among the stored products; null when the
        /// server does not answer.
        /// </summary>
        public static void GetFavoriteProducts(Action<List<GoodsCommonItemModel>> cb)
        {
            ModelInfo.GetGoodsFavorite(keyValue =>
            {
                if (!keyValue.Key)
                    cb(null);
                else
                    _GetProducts(goods => keyValue.Value.list.Contains(goods.goods_commonid), cb);
            }, false);
        }

        static void _AddCategoryIds(GoodsClassItemModel category, List<int> ids)
        {
            ids.Add(category.stc_id);
            if (category.stc_children != null)
                foreach (GoodsClassItemModel child in category.stc_children)
                    _AddCategoryIds(child, ids);
        }

        static void _GetProducts(Predicate<GoodsCommonItemModel> match, Action<List<GoodsCommonItemModel>> cb)
        {
            if (_ReadGoods() == null)
                OnSync(() => _AnswerProducts(match, cb));
            else
                _AnswerProducts(match, cb);
        }

        /// <summary>
        /// Answers in a later frame; null when nothing is stored.
        /// </summary>
        static async void _AnswerProducts(Predicate<GoodsCommonItemModel> match, Action<List<GoodsCommonItemModel>> cb)
        {
            await Task.Yield();
            GoodsCommonResponseModel stored = _ReadGoods();
            cb(stored == null ? null : stored.list.FindAll(match));
        }

        static GoodsCommonResponseModel _ReadGoods()
        {
            if (!File.Exists(_GoodsPath))
                return null;
            return JsonSerializer.Deserialize<GoodsCommonResponseModel>(File.ReadAllText(_GoodsPath), _goodsJson);
        }
    }
}
