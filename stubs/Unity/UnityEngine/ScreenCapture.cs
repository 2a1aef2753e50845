// Stands in for UnityEngine's ScreenCapture: there is no renderer, so a capture is a blank texture of the screen's size.
namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
		{
			return new Texture2D(Screen.width * superSize, Screen.height * superSize);
		}
	}
}
