using System;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// The opened room's paving areas by type: their names, and showing or hiding each.
    /// </summary>
    public static class PavingAreaUtility
    {
        /// <summary>
        /// Each area's name and type; null while no room is open.
        /// </summary>
        public static void GetAreaList(Action<List<KeyValuePair<string, PavingAreaType>>> cb)
        {
            List<PavingAreaInfo> areas = RoomSceneInfo.Read().List;
            cb(areas == null ? null : areas.ConvertAll(a => new KeyValuePair<string, PavingAreaType>(a.Name, a.Type)));
        }

        public static bool IsShow(PavingAreaType type)
        {
            PavingAreaInfo area = _Find(type);
            return area != null && area.IsShow;
        }

        public static void Show(PavingAreaType type, bool show)
        {
            PavingAreaInfo area = _Find(type);
            if (area == null)
                return;
            area.IsShow = show;
            area.Renderer.gameObject.SetActive(show);
        }

        static PavingAreaInfo _Find(PavingAreaType type)
        {
            List<PavingAreaInfo> areas = RoomSceneInfo.Read().List;
            return areas == null ? null : areas.Find(a => a.Type == type);
        }
    }
}
