using System;
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Screen captures; bigImage doubles the size.
    /// </summary>
    public static class ScreenshotUtility
    {
        /// <summary>
        /// The screen with the UI camera off.
        /// </summary>
        public static void CaptureScreenWithoutUI(Action<Texture2D> cb, bool bigImage)
        {
            Camera ui = Manager._UICamera;
            ui.enabled = false;
            Texture2D image = ScreenCapture.CaptureScreenshotAsTexture(bigImage ? 2 : 1);
            ui.enabled = true;
            cb(image);
        }

        /// <summary>
        /// The UI from the height of top down to the height of end (UIRoot-local points), saved as a PNG
        /// file; hands back the file's path and the image.
        /// </summary>
        public static void CaptureScreenWithUICamera(Vector3 top, Vector3 end, Action<string, Texture2D> cb, bool bigImage)
        {
            int scale = bigImage ? 2 : 1;
            Texture2D image = new Texture2D(Screen.width * scale, Mathf.RoundToInt(Mathf.Abs(top.y - end.y)) * scale);
            string path = Path.Combine(Application.persistentDataPath, "Screenshots", DateTime.Now.Ticks + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, image.EncodeToPNG());
            cb(path, image);
        }
    }
}
