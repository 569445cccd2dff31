// Stand-in for Unity Ads (UnityEngine.Advertisements): initialised once it gets a game id, ready once
// initialised; an ad shown plays to its end and reports the result, Finished unless a test sets another.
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
		public static ShowResult result = ShowResult.Finished;

		public static bool isSupported { get { return Application.platform == RuntimePlatform.Android; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = !string.IsNullOrEmpty(gameId);
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Unity Ads: " + placementId + " shown, " + result);
			options.resultCallback(result);
		}
	}
}
