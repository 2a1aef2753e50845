using System.Text.Json;
using UnityEngine;

namespace com.sytelor
{
    public static class AppConfig
    {
        /// <summary>
        /// The server's address, read each time from the settings file (Resources/Settings).
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                using (JsonDocument settings = JsonDocument.Parse(Resources.Load<TextAsset>("Settings").text))
                    return settings.RootElement.GetProperty("server").GetString();
            }
        }

        #region Room
        static Transform _roomRoot;

        /// <summary>
        /// The parent of the opened room, made on first use.
        /// </summary>
        public static Transform RoomRoot
        {
            get
            {
                if (_roomRoot == null)
                    _roomRoot = new GameObject("RoomRoot").transform;
                return _roomRoot;
            }
        }

        /// <summary>
        /// The opened room's object and scene; null while none is open.
        /// </summary>
        public static Transform RoomSceneMeshRoot;
        public static RoomSceneItemModel CurrentRoomSceneInstance;

        /// <summary>
        /// The pave view's tools: the preview's camera rotation, moving, turning and gap setting of tiles.
        /// </summary>
        public static bool IsAutoRotateCamera;
        public static bool IsEnableTileOffset;
        public static bool IsEnableTileRotation;
        public static bool IsEnableTileGap;
        #endregion
    }
}
