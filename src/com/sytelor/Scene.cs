using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace com.sytelor
{
    public enum CacheType
    {
        All,
        Cached,
        NotCached
    }

    public enum SortType
    {
        Newest,
        Popularity,
        Area
    }

    public enum SceneSearchType
    {
        SceneName
    }

    public class RoomTypeResponseModel : ResponseModel
    {
        public List<RoomTypeItemModel> list;
    }

    public class RoomTypeItemModel
    {
        public string id;
        public string name;
    }

    public class StyleTypeResponseModel : ResponseModel
    {
        public List<StyleTypeItemModel> list;
    }

    public class StyleTypeItemModel
    {
        public string id;
        public string name;
    }

    public class HouseTypeResponseModel : ResponseModel
    {
        public List<HouseTypeItemModel> list;
    }

    public class HouseTypeItemModel
    {
        public string id;
        public string name;
    }

    /// <summary>
    /// A room or house scene; add_time is in Unix seconds. Its download is stored under the persistent
    /// data path as Scenes/code.json, with the version it was downloaded at.
    /// </summary>
    public abstract class SceneItemModel
    {
        public string code;
        public string name;
        public int space_id;
        public int style_id;
        public float area;
        public long add_time;
        public string use_num;
        public int version;
        public string thumbnail;

        protected static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true };
        // Progress of the running downloads by local file, so a list fetched again still sees them.
        static readonly Dictionary<string, float> _downloads = new Dictionary<string, float>();

        public void GetDisplayName(Action<string> cb)
        {
            cb(name);
        }

        public void GetThumbnail(Action<Texture2D> cb)
        {
            ModelInfo.GetTexture(thumbnail, cb);
        }

        public bool IsDownloading()
        {
            return _downloads.ContainsKey(_LocalFile(".json"));
        }

        /// <summary>
        /// 0 to 1 while downloading; otherwise 1 for a stored, current scene and 0 for any other.
        /// </summary>
        public float GetDownloadProgress()
        {
            float progress;
            if (_downloads.TryGetValue(_LocalFile(".json"), out progress))
                return progress;
            return _IsDownloaded() && !_HasUpdate() ? 1 : 0;
        }

        protected string _LocalFile(string extension)
        {
            return Path.Combine(Application.persistentDataPath, "Scenes", code + extension);
        }

        internal bool _IsDownloaded()
        {
            return File.Exists(_LocalFile(".json"));
        }

        internal bool _HasUpdate()
        {
            return _IsDownloaded() && _Read<SceneItemVersion>().version < version;
        }

        /// <summary>
        /// Removes the stored scene (and a house's floor plan).
        /// </summary>
        public void Delete()
        {
            File.Delete(_LocalFile(".json"));
            File.Delete(_LocalFile(".png"));
        }

        protected T _Read<T>()
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(_LocalFile(".json")), _json);
        }

        protected void _Write(string extension, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_LocalFile(extension)));
            File.WriteAllBytes(_LocalFile(extension), data);
        }

        protected void _Write(object data)
        {
            _Write(".json", JsonSerializer.SerializeToUtf8Bytes(data, data.GetType(), _json));
        }

        /// <summary>
        /// Sets the running download's progress; null ends the download.
        /// </summary>
        protected void _SetProgress(float? progress)
        {
            if (progress.HasValue)
                _downloads[_LocalFile(".json")] = progress.Value;
            else
                _downloads.Remove(_LocalFile(".json"));
        }

        class SceneItemVersion
        {
            public int version;
        }
    }

    public class RoomSceneResponseModel : ResponseModel
    {
        public List<RoomSceneItemModel> list;
    }

    /// <summary>
    /// A room scene; file is the address of its scene file (the paving areas).
    /// </summary>
    public class RoomSceneItemModel : SceneItemModel
    {
        public string house_name;
        public bool is_pano;
        public bool is_vr;
        public string file;

        public void GetHouseName(Action<string> cb)
        {
            cb(house_name);
        }

        public bool IsDownloaded()
        {
            return _IsDownloaded();
        }

        public bool HasUpdate()
        {
            return _HasUpdate();
        }

        public bool IsSupportVR()
        {
            return is_vr;
        }

        /// <summary>
        /// Stores the scene file at the current version; a stored, current scene reports 1 at once.
        /// </summary>
        public void Download(Action<float> onProgress)
        {
            if (IsDownloading())
                return;
            if (IsDownloaded() && !HasUpdate())
            {
                onProgress(1);
                return;
            }
            _SetProgress(0);
            ModelInfo.GetBytes(file, bytes =>
            {
                if (bytes != null)
                {
                    RoomSceneFileModel scene = JsonSerializer.Deserialize<RoomSceneFileModel>(bytes, _json);
                    scene.version = version;
                    _Write(scene);
                }
                _SetProgress(null);
                onProgress(GetDownloadProgress());
            });
        }

        /// <summary>
        /// Builds the stored room under AppConfig.RoomRoot, one object with a renderer and a collider per
        /// paving area, makes it the current room and counts a use; hands back null when not downloaded.
        /// </summary>
        public void Open(Action<GameObject> cb)
        {
            if (!IsDownloaded())
            {
                cb(null);
                return;
            }
            if (AppConfig.CurrentRoomSceneInstance != null)
                AppConfig.CurrentRoomSceneInstance.Close(delegate { });

            GameObject room = new GameObject(code);
            room.transform.SetParent(AppConfig.RoomRoot, false);
            List<PavingAreaInfo> areas = new List<PavingAreaInfo>();
            foreach (RoomSceneAreaModel area in _Read<RoomSceneFileModel>().areas)
            {
                GameObject mesh = new GameObject(area.name, typeof(MeshRenderer), typeof(BoxCollider));
                mesh.transform.SetParent(room.transform, false);
                mesh.transform.localPosition = new Vector3(area.position[0], area.position[1], area.position[2]);
                mesh.transform.localRotation = Quaternion.Euler(area.rotation[0], area.rotation[1], area.rotation[2]);
                mesh.GetComponent<BoxCollider>().size = new Vector3(area.size[0], area.size[1], 0.01f);
                areas.Add(new PavingAreaInfo { Name = area.name, Type = Enum.Parse<PavingAreaType>(area.type), Renderer = mesh.GetComponent<Renderer>() });
            }
            AppConfig.RoomSceneMeshRoot = room.transform;
            AppConfig.CurrentRoomSceneInstance = this;
            RoomSceneInfo.Current = new RoomSceneInfo { List = areas };
            Reset();

            ModelInfo.OnUseScene(code, keyValue =>
            {
                if (keyValue.Key)
                    use_num = keyValue.Value.use_num;
                cb(room);
            });
        }

        /// <summary>
        /// Removes the room when it is the current one.
        /// </summary>
        public void Close(Action cb)
        {
            if (AppConfig.CurrentRoomSceneInstance == this)
            {
                GameObject.Destroy(AppConfig.RoomSceneMeshRoot.gameObject);
                AppConfig.CurrentRoomSceneInstance = null;
                RoomSceneInfo.Current = null;
                Singleton<PavingManager>.Instance.OnRoomChanged();
            }
            cb();
        }

        /// <summary>
        /// Puts the current room back as opened: every area shown and unpaved with the default gap, and
        /// nothing to undo.
        /// </summary>
        public void Reset()
        {
            if (AppConfig.CurrentRoomSceneInstance != this)
                return;
            foreach (PavingAreaInfo area in RoomSceneInfo.Read().List)
            {
                area.PavingType = null;
                area.ProductList = new List<GoodsCommonItemModel>();
                PavingAreaUtility.Show(area.Type, true);
                ShaderUtility.SetGapWidth(area.Renderer, ShaderUtility.DefaultGapWidth);
                ShaderUtility.SetGapColor(area.Renderer, Color.white);
            }
            Singleton<PavingManager>.Instance.OnRoomChanged();
        }
    }

    /// <summary>
    /// A scene file: its paving areas, each a rectangle of size[0] x size[1] metres at position, turned by
    /// rotation (Euler degrees); type is a PavingAreaType name.
    /// </summary>
    public class RoomSceneFileModel
    {
        public int version;
        public List<RoomSceneAreaModel> areas;
    }

    public class RoomSceneAreaModel
    {
        public string name;
        public string type;
        public float[] position;
        public float[] rotation;
        public float[] size;
    }

    public class HouseSceneResponseModel : ResponseModel
    {
        public List<HouseSceneItemModel> list;
    }

    /// <summary>
    /// A house scene; space_id is a house type, plan the floor plan image, hotspots point at room scenes.
    /// </summary>
    public class HouseSceneItemModel : SceneItemModel
    {
        public string plan;
        public List<HouseHotspotItemModel> hotspots;

        RoomSceneItemModel _room;

        public string GetName()
        {
            return name;
        }

        public void UsageCount(Action<int> cb)
        {
            cb(int.Parse(use_num));
        }

        public void IsDownloaded(Action<bool> cb)
        {
            cb(_IsDownloaded());
        }

        public void HasUpdate(Action<bool> cb)
        {
            cb(_HasUpdate());
        }

        /// <summary>
        /// Downloads the floor plan and the room scenes of the hotspots; the house is stored once all
        /// of them are.
        /// </summary>
        public void Download(Action<float> onProgress)
        {
            if (IsDownloading())
                return;
            _SetProgress(0);
            ModelInfo.GetRoomScenes(keyValue =>
            {
                List<RoomSceneItemModel> rooms = keyValue.Key ? keyValue.Value.list.FindAll(r => hotspots.Exists(h => h.room_scene_code == r.code)) : new List<RoomSceneItemModel>();
                int left = rooms.Count + 1;
                bool failed = !keyValue.Key;
                Action<bool> step = delegate(bool done)
                {
                    failed |= !done;
                    if (--left > 0)
                    {
                        _SetProgress(1 - left / (rooms.Count + 1f));
                        return;
                    }
                    if (!failed)
                        _Write(this);
                    _SetProgress(null);
                    onProgress(GetDownloadProgress());
                };
                foreach (RoomSceneItemModel room in rooms)
                    room.Download(progress => step(progress >= 1));
                ModelInfo.GetBytes(plan, bytes =>
                {
                    if (bytes != null)
                        _Write(".png", bytes);
                    step(bytes != null);
                });
            }, false);
        }

        /// <summary>
        /// Builds the stored floor plan under parent: an object with the plan's UITexture whose first child
        /// holds one child per hotspot, carrying its HotSpotInfo. Hands back null when not downloaded.
        /// </summary>
        public void OpenHotspotMap(Transform parent, Action<GameObject> cb)
        {
            if (!_IsDownloaded())
            {
                cb(null);
                return;
            }
            GameObject map = new GameObject(code, typeof(UITexture));
            map.transform.SetParent(parent, false);
            UITexture plan = map.GetComponent<UITexture>();
            Texture2D image = new Texture2D(2, 2);
            image.LoadImage(File.ReadAllBytes(_LocalFile(".png")));
            plan.mainTexture = image;
            plan.MakePixelPerfect();

            Transform spots = new GameObject("HotSpots").transform;
            spots.SetParent(map.transform, false);
            foreach (HouseHotspotItemModel hotspot in _Read<HouseSceneItemModel>().hotspots)
            {
                GameObject spot = new GameObject(hotspot.room_scene_code, typeof(BoxCollider), typeof(HotSpotInfo));
                spot.transform.SetParent(spots, false);
                // Plan pixels count from the top left corner, the map's space from its centre upwards.
                spot.transform.localPosition = new Vector3(hotspot.x - image.width / 2f, image.height / 2f - hotspot.y, 0);
                spot.GetComponent<HotSpotInfo>().RoomSceneCode = hotspot.room_scene_code;
            }
            cb(map);
        }

        /// <summary>
        /// Opens one of the house's rooms and counts a use of the house.
        /// </summary>
        public void OpenRoomScene(string roomSceneCode, Action<GameObject> cb)
        {
            ModelInfo.GetRoomScenes(keyValue =>
            {
                _room = keyValue.Key ? keyValue.Value.list.Find(r => r.code == roomSceneCode) : null;
                if (_room == null)
                {
                    cb(null);
                    return;
                }
                ModelInfo.OnUseScene(code, use =>
                {
                    if (use.Key)
                        use_num = use.Value.use_num;
                });
                _room.Open(cb);
            }, false);
        }

        public void CloseRoomScene(Action cb)
        {
            if (_room == null)
                cb();
            else
                _room.Close(cb);
        }
    }

    /// <summary>
    /// A hotspot at pixel x, y of the floor plan image.
    /// </summary>
    public class HouseHotspotItemModel
    {
        public string room_scene_code;
        public float x;
        public float y;
    }

    public class SceneUseResponseModel : ResponseModel
    {
        public string use_num;
    }
}
