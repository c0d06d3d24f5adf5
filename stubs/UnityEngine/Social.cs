// Stand-in for Unity's social platform API (UnityEngine.Social): sign-in answers signed in, scores are printed.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("Social.ReportScore: " + score + " to " + board);
			callback(true);
		}

		public class LocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				Console.WriteLine("Social: signed in");
				callback(true);
			}
		}
	}
}
