using UnityEngine.XR;

namespace com.sytelor
{
    public static class VRUtility
    {
        /// <summary>
        /// Turns VR on or off; loadDevice first loads the headset device (or unloads it).
        /// </summary>
        public static void Enable(bool enable, bool loadDevice)
        {
            if (loadDevice)
                XRSettings.LoadDeviceByName(enable ? "cardboard" : "None");
            XRSettings.enabled = enable;
        }
    }
}
