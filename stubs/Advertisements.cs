// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): once initialized a video is ready, and showing it
// prints a line and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool initialized;
		public static void Initialize(string gameId, bool testMode) { initialized = true; }
		public static bool IsReady() { return initialized; }
		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("video ad shown");
			options.resultCallback(ShowResult.Finished);
		}
	}
}
