using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.sytelor
{
    public static partial class ModelManager
    {
        #region Scenes
        /// <summary>
        /// The server's room scenes of a space and a style (0 = any) whose name holds the search text,
        /// sorted, then kept by cache state; null when the request fails.
        /// </summary>
        public static void GetRoomScenes(Action<List<RoomSceneItemModel>> callback, int spaceId, int styleId, CacheType cache, SortType sort, string search, SceneSearchType searchType)
        {
            ModelInfo.GetRoomScenes(keyValue => callback(keyValue.Key ? _Scenes(keyValue.Value.list, spaceId, styleId, cache, sort, search) : null), false);
        }

        /// <summary>
        /// The same for house scenes, whose space is a house type.
        /// </summary>
        public static void GetHouseScenes(Action<List<HouseSceneItemModel>> callback, int spaceId, int styleId, CacheType cache, SortType sort, string search, SceneSearchType searchType)
        {
            ModelInfo.GetHouseScenes(keyValue => callback(keyValue.Key ? _Scenes(keyValue.Value.list, spaceId, styleId, cache, sort, search) : null), false);
        }

        static List<T> _Scenes<T>(List<T> scenes, int spaceId, int styleId, CacheType cache, SortType sort, string search) where T : SceneItemModel
        {
            IEnumerable<T> found = scenes.Where(s => (spaceId == 0 || s.space_id == spaceId) && (styleId == 0 || s.style_id == styleId)
                && (string.IsNullOrEmpty(search) || s.name.Contains(search)));
            if (sort == SortType.Newest)
                found = found.OrderByDescending(s => s.add_time);
            else if (sort == SortType.Popularity)
                found = found.OrderByDescending(s => int.Parse(s.use_num));
            else
                found = found.OrderByDescending(s => s.area);
            return found.Where(s => cache == CacheType.All || s._IsDownloaded() == (cache == CacheType.Cached)).ToList();
        }
        #endregion

        #region Panoramas
        /// <summary>
        /// Whether the account may create a panorama now (a slot left, or a trial account's first share).
        /// </summary>
        public static void IsAllowCreatePanorama(Action<bool> callback)
        {
            ModelInfo.GetPanoramaAllow(keyValue => callback(keyValue.Key && keyValue.Value.allow), false);
        }

        /// <summary>
        /// The opened room's name.
        /// </summary>
        public static void GetDefaultPanoramaTitle(Action<string> callback)
        {
            RoomSceneItemModel room = AppConfig.CurrentRoomSceneInstance;
            callback(room == null ? "全景" : room.name);
        }

        /// <summary>
        /// Captures the opened room (the preview image), uploads it with the title and hands back the new
        /// panorama, or null when the server refuses.
        /// </summary>
        public static void OnGeneratePanorama(string title, Action<Texture2D> onImage, Action<float> onProgress, Action<PanoramaItemModel> onDone)
        {
            onProgress(0);
            ScreenshotUtility.CaptureScreenWithoutUI(image =>
            {
                onImage(image);
                onProgress(0.5f);
                RoomSceneItemModel room = AppConfig.CurrentRoomSceneInstance;
                ModelInfo.OnCreatePanorama(title, room == null ? 0 : room.space_id, room == null ? 0 : room.style_id, image.EncodeToPNG(), keyValue =>
                {
                    onProgress(1);
                    onDone(keyValue.Key ? keyValue.Value.item : null);
                });
            }, false);
        }
        #endregion
    }
}
