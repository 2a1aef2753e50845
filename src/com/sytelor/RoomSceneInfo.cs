using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// The opened room's paving areas; List is null while no room is open.
    /// </summary>
    public class RoomSceneInfo
    {
        public List<PavingAreaInfo> List;

        internal static RoomSceneInfo Current;

        public static RoomSceneInfo Read()
        {
            return Current ?? new RoomSceneInfo();
        }
    }

    /// <summary>
    /// One paving area: its object's renderer, whether it is shown, and its paving (layout and products;
    /// no layout while unpaved).
    /// </summary>
    public class PavingAreaInfo
    {
        public string Name;
        public PavingAreaType Type;
        public Renderer Renderer;
        public bool IsShow;
        public PavingTypeItemModel PavingType;
        public List<GoodsCommonItemModel> ProductList;
    }
}
