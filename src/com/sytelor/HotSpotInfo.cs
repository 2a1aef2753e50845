using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// On each hotspot of a house's floor plan: the room scene it opens.
    /// </summary>
    public class HotSpotInfo : MonoBehaviour
    {
        public string RoomSceneCode;
    }
}
