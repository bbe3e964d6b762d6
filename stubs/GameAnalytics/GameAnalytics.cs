// Stand-in for the GameAnalytics SDK (not rebuilt): the analytics server can't be had here, so
// each event is written to the log, one line naming the event type and its fields.
// (src/GameAnalyticsSDK/GAPlatform.cs keeps the SDK's platform enums in src.)
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType
		{
			GAResourceFlowTypeSource,
			GAResourceFlowTypeSink
		}
	}

	public static class GA_Progression
	{
		public enum GAProgressionStatus
		{
			GAProgressionStatusStart,
			GAProgressionStatusComplete,
			GAProgressionStatusFail
		}
	}

	public static class GameAnalytics
	{
		public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log(string.Format("GameAnalytics resource event: flowType={0} currency={1} amount={2} itemType={3} itemId={4}",
				flowType, currency, amount, itemType, itemId));
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Debug.Log(string.Format("GameAnalytics progression event: status={0} progression01={1} progression02={2}",
				progressionStatus, progression01, progression02));
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Debug.Log(string.Format("GameAnalytics progression event: status={0} progression01={1} progression02={2} score={3}",
				progressionStatus, progression01, progression02, score));
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Debug.Log(string.Format("GameAnalytics business event (Google Play): currency={0} amount={1} itemType={2} itemId={3} cartType={4} receipt={5} signature={6}",
				currency, amount, itemType, itemId, cartType, receipt, signature));
		}
	}
}
