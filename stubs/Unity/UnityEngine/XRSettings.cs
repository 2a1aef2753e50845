// Stands in for UnityEngine.XR's XRSettings: the loaded device and the enabled state are only recorded.
namespace UnityEngine.XR
{
	public static class XRSettings
	{
		public static bool enabled { get; set; }
		public static string loadedDeviceName { get; private set; } = "";

		public static void LoadDeviceByName(string deviceName)
		{
			loadedDeviceName = deviceName;
		}
	}
}
