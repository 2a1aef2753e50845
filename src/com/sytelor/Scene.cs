using System.Collections.Generic;

namespace com.sytelor
{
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

    public class RoomSceneResponseModel : ResponseModel
    {
        public List<RoomSceneItemModel> list;
    }

    /// <summary>
    /// A room scene; file is the address of its scene file, add_time is in Unix seconds.
    /// </summary>
    public class RoomSceneItemModel
    {
        public string code;
        public string name;
        public string house_name;
        public int space_id;
        public int style_id;
        public float area;
        public long add_time;
        public string use_num;
        public bool is_pano;
        public bool is_vr;
        public int version;
        public string thumbnail;
        public string file;
    }

    public class HouseSceneResponseModel : ResponseModel
    {
        public List<HouseSceneItemModel> list;
    }

    /// <summary>
    /// A house scene; space_id is a house type, plan the floor plan image, hotspots point at room scenes.
    /// </summary>
    public class HouseSceneItemModel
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
        public string plan;
        public List<HouseHotspotItemModel> hotspots;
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
