// Stands in for UnityEngine.Handheld's full-screen movie playback: the played addresses are kept for the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path)
		{
			Engine.PlayedMovies.Add(path);
		}
	}

	public static partial class Engine
	{
		public static List<string> PlayedMovies { get; } = new List<string>();
	}
}
