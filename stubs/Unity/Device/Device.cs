// Stand-in for the device's native services (WeChat and QQ sharing, the photo album): each call leaves a trace a test can read.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Device
{
	public static class Sharing
	{
		/// <summary>
		/// Every share as "target:content" (targets WeChat, WeChatMoment, QQ; content a url or a file path).
		/// </summary>
		public static readonly List<string> Shared = new List<string>();

		public static void Share(string target, string content)
		{
			Shared.Add(target + ":" + content);
		}
	}

	public static class Album
	{
		/// <summary>
		/// The files saved to the album.
		/// </summary>
		public static readonly List<string> Saved = new List<string>();

		public static string Save(Texture2D image, string name)
		{
			string folder = Path.Combine(Application.persistentDataPath, "Album");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name + ".png");
			File.WriteAllBytes(path, image.EncodeToPNG());
			Saved.Add(path);
			return path;
		}
	}
}
