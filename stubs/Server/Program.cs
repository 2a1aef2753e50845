// Stand-in for the app's backend server: runs it on the port given as the first argument (0 = any free port) until killed.
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			BackendServer server = new BackendServer(args.Length > 0 ? int.Parse(args[0]) : 0);
			server.Start();
			Console.WriteLine(server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
