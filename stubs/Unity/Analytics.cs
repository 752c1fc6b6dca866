// Stand-in for the Unity engine: UnityEngine.Analytics.Experimental.AnalyticsEvent. There is no
// analytics service here; events are only logged.
namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static void LevelStart(int levelIndex, string levelName)
        {
            Debug.Log("AnalyticsEvent.LevelStart " + levelIndex + " " + levelName);
        }

        public static void LevelFail(int levelIndex, string levelName)
        {
            Debug.Log("AnalyticsEvent.LevelFail " + levelIndex + " " + levelName);
        }

        public static void LevelComplete(int levelIndex, string levelName)
        {
            Debug.Log("AnalyticsEvent.LevelComplete " + levelIndex + " " + levelName);
        }
    }
}
