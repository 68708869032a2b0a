// Stands in for the Unity Ads service (UnityEngine.Advertisements): no ads exist here, so nothing is ever shown or granted.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// False as the service answers off a phone.
		public static bool isSupported { get { return false; } }

		public static void Initialize(string appId, bool testMode)
		{
		}

		// There is no ad to play, so every show fails.
		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}
}
