using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Screen shape and full screen: wide screens (16:9) and narrow ones (4:3) load different views.
    /// </summary>
    public static class ResolutionUtility
    {
        public static bool IsWideScreen
        {
            get { return Screen.width / (float)Screen.height > 1.5f; }
        }

        public static void SetResolution(bool fullScreen)
        {
            Screen.SetResolution(Screen.width, Screen.height, fullScreen);
        }
    }
}
