// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; a shown ad finishes at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

	public static class Advertisement
	{
		static bool _initialized;
		public static void Initialize(string gameId, bool testMode) { _initialized = true; }
		public static bool IsReady() { return _initialized; }
		// Finished once initialised, Failed before.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			showOptions?.resultCallback?.Invoke(_initialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
