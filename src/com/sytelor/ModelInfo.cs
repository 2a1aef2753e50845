using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// One call per server request. Callbacks run on the main thread in a later frame with Key = success
    /// and Value = the reply (also on failure, carrying errmsg), or null when the server cannot be reached.
    /// isCache true answers the last successful reply of the same request from memory when there is one.
    /// </summary>
    public static class ModelInfo
    {
        /// <summary>
        /// The session token, set by a successful login and sent with every later call.
        /// </summary>
        public static string Token;

        static readonly HttpClient _client = new HttpClient();
        static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true };
        static readonly Dictionary<string, ResponseModel> _cache = new Dictionary<string, ResponseModel>();

        #region Session
        // Counts logouts, so that a login answered after a logout does not open the session again.
        static int _logouts;

        public static void GetToken(string account, string password, Action<KeyValuePair<bool, TokenResponseModel>> cb, bool isCache)
        {
            int logouts = _logouts;
            _Post<TokenResponseModel>("login", keyValue =>
            {
                if (keyValue.Key && logouts == _logouts)
                    Token = keyValue.Value.token;
                cb(keyValue);
            }, isCache, "account", account, "password", password);
        }

        /// <summary>
        /// Asks again for the current token's account and kind.
        /// </summary>
        public static void GetToken(Action<KeyValuePair<bool, TokenResponseModel>> cb, bool isCache = false)
        {
            _Post("token", cb, isCache);
        }

        /// <summary>
        /// Ends the session on the server; the token is forgotten at once.
        /// </summary>
        public static void OnLogout(Action<KeyValuePair<bool, ResponseModel>> cb)
        {
            _Post("logout", cb, false);
            Token = null;
            _logouts++;
        }
        #endregion

        #region Goods
        public static void GetGoodsClass(Action<KeyValuePair<bool, GoodsClassResponseModel>> cb, bool isCache = false)
        {
            _Post("goods_class", cb, isCache);
        }

        /// <summary>
        /// The whole catalogue, or a null list when version is already the current catalogue version.
        /// </summary>
        public static void GetGoods(int version, Action<KeyValuePair<bool, GoodsCommonResponseModel>> cb, bool isCache)
        {
            _Post("goods_list", cb, isCache, "version", version);
        }

        public static void GetGoodsFavorite(Action<KeyValuePair<bool, GoodsFavoriteResponseModel>> cb, bool isCache)
        {
            _Post("favorite_list", cb, isCache);
        }

        public static void OnAddGoodsFavorite(int goodsCommonId, Action<KeyValuePair<bool, ResponseModel>> cb)
        {
            _Post("favorite_add", cb, false, "goods_commonid", goodsCommonId);
        }

        public static void OnDelGoodsFavorite(int goodsCommonId, Action<KeyValuePair<bool, ResponseModel>> cb)
        {
            _Post("favorite_del", cb, false, "goods_commonid", goodsCommonId);
        }
        #endregion

        #region Company
        public static void GetCompanyInfo(Action<KeyValuePair<bool, CompanyInfoResponseModel>> cb, bool isCache)
        {
            _Post("company_info", cb, isCache);
        }

        public static void GetCompanyResourceCategory(Action<KeyValuePair<bool, CompanyResourceCategoryResponseModel>> cb, bool isCache)
        {
            _Post("company_resource_category", cb, isCache);
        }

        /// <summary>
        /// Every category's resources, certificates first.
        /// </summary>
        public static void GetCompanyResource(Action<KeyValuePair<bool, CompanyResourceResponseModel>> cb, bool isCache)
        {
            _Post("company_resource", cb, isCache);
        }

        public static void GetCompanyResourceData(int categoryId, Action<KeyValuePair<bool, CompanyResourceDataResponseModel>> cb, bool isCache)
        {
            _Post("company_resource_data", cb, isCache, "category_id", categoryId);
        }

        public static void GetCompanyAgency(Action<KeyValuePair<bool, CompanyAgencyResponseModel>> cb, bool isCache)
        {
            _Post("company_agency", cb, isCache);
        }
        #endregion

        #region Guest
        public static void GetGuest(Action<KeyValuePair<bool, GuestResponseModel>> cb, bool isCache)
        {
            _Post("guest_list", cb, isCache);
        }

        public static void OnAddGuest(string name, string mobile, bool isMan, Action<KeyValuePair<bool, GuestAddResponseModel>> cb)
        {
            _Post("guest_add", cb, false, "guest_name", name, "guest_mobile", mobile, "sex", isMan ? 1 : 2);
        }

        public static void OnDeleteGuest(int guestId, Action<KeyValuePair<bool, ResponseModel>> cb)
        {
            _Post("guest_del", cb, false, "guest_id", guestId);
        }

        public static void OnSetTryoutStatus(int guestId, SwitchType status, Action<KeyValuePair<bool, TryoutStatusSetResponseModel>> cb)
        {
            _Post("guest_tryout", cb, false, "guest_id", guestId, "status", status == SwitchType.On ? 1 : 0);
        }
        #endregion

        #region Scene
        public static void GetRoomType(Action<KeyValuePair<bool, RoomTypeResponseModel>> cb, bool isCache)
        {
            _Post("room_type", cb, isCache);
        }

        public static void GetStyleType(Action<KeyValuePair<bool, StyleTypeResponseModel>> cb, bool isCache)
        {
            _Post("style_type", cb, isCache);
        }

        public static void GetHouseType(Action<KeyValuePair<bool, HouseTypeResponseModel>> cb, bool isCache)
        {
            _Post("house_type", cb, isCache);
        }

        public static void GetRoomScenes(Action<KeyValuePair<bool, RoomSceneResponseModel>> cb, bool isCache)
        {
            _Post("room_scene_list", cb, isCache);
        }

        public static void GetHouseScenes(Action<KeyValuePair<bool, HouseSceneResponseModel>> cb, bool isCache)
        {
            _Post("house_scene_list", cb, isCache);
        }

        /// <summary>
        /// Counts one use of a room or house scene; the reply carries the new count.
        /// </summary>
        public static void OnUseScene(string code, Action<KeyValuePair<bool, SceneUseResponseModel>> cb)
        {
            _Post("scene_use", cb, false, "code", code);
        }

        /// <summary>
        /// The paving types for products of one use code (goods_common_use).
        /// </summary>
        public static void GetPavingType(string productTypeId, Action<KeyValuePair<bool, PavingTypeResponseModel>> cb, bool isCache)
        {
            _Post("paving_type", cb, isCache, "product_type_id", productTypeId);
        }
        #endregion

        #region Panorama
        public static void GetPanorama(Action<KeyValuePair<bool, PanoramaResponseModel>> cb, bool isCache)
        {
            _Post("panorama_list", cb, isCache);
        }

        public static void GetPanoramaAllow(Action<KeyValuePair<bool, PanoramaAllowResponseModel>> cb, bool isCache)
        {
            _Post("panorama_allow", cb, isCache);
        }

        /// <summary>
        /// Uploads a panorama (PNG bytes, may be null); the reply's item carries its address.
        /// </summary>
        public static void OnCreatePanorama(string title, int spaceId, int styleId, byte[] image, Action<KeyValuePair<bool, PanoramaCreateResponseModel>> cb)
        {
            _Post("panorama_create", cb, false, "title", title, "space_id", spaceId, "style_id", styleId,
                  "image", image == null ? null : Convert.ToBase64String(image));
        }
        #endregion

        #region Download
        /// <summary>
        /// The image at url, or null on failure.
        /// </summary>
        public static void GetTexture(string url, Action<Texture2D> cb)
        {
            GetBytes(url, bytes =>
            {
                Texture2D texture = new Texture2D(2, 2);
                cb(bytes != null && texture.LoadImage(bytes) ? texture : null);
            });
        }

        /// <summary>
        /// The file at url, or null on failure.
        /// </summary>
        public static async void GetBytes(string url, Action<byte[]> cb)
        {
            byte[] bytes = null;
            await Task.Yield();
            try
            {
                HttpResponseMessage response = await _client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                    bytes = await response.Content.ReadAsByteArrayAsync();
            }
            catch (Exception)
            {
            }
            cb(bytes);
        }
        #endregion

        /// <summary>
        /// Posts the token and the name, value pairs to api/name.
        /// </summary>
        static async void _Post<T>(string name, Action<KeyValuePair<bool, T>> cb, bool isCache, params object[] fields) where T : ResponseModel
        {
            Dictionary<string, object> body = new Dictionary<string, object>();
            body["token"] = Token;
            for (int i = 0; i < fields.Length; i += 2)
                body[(string)fields[i]] = fields[i + 1];
            string json = JsonSerializer.Serialize(body, _json);
            string key = name + json;
            ResponseModel cached;
            T reply = null;
            await Task.Yield();
            if (isCache && _cache.TryGetValue(key, out cached))
            {
                reply = (T)cached;
            }
            else
            {
                try
                {
                    HttpResponseMessage response = await _client.PostAsync(AppConfig.ServerUrl + "api/" + name, new StringContent(json, Encoding.UTF8, "application/json"));
                    if (response.IsSuccessStatusCode)
                        reply = JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync(), _json);
                }
                catch (Exception)
                {
                }
                if (reply != null && reply.errcode == 0)
                    _cache[key] = reply;
            }
            cb(new KeyValuePair<bool, T>(reply != null && reply.errcode == 0, reply));
        }
    }
}
