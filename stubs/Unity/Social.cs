// Stand-in for the Unity engine: UnityEngine.Social and UnityEngine.SocialPlatforms. There is no
// social service here: sign-in answers false, reports answer false, the UIs are only logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static Social()
        {
            UnityHost.Resetting += () => Active = new Local();
        }

        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    /// <summary>
    /// The platform Social uses until another is made active.
    /// </summary>
    public class Local : ISocialPlatform
    {
        private ILocalUser user = new Impl.LocalUser();

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log(GetType().Name + ".ReportProgress " + achievementID + " " + progress + ": not signed in");
            callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log(GetType().Name + ".ReportScore " + score + " " + board + ": not signed in");
            callback(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log(GetType().Name + ".ShowAchievementsUI");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log(GetType().Name + ".ShowLeaderboardUI");
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Unity's own Local platform authenticates its local user and answers true. Here the
            // user is never signed in.
            Debug.Log("Social: sign-in refused");
            callback(false);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
            Debug.Log("GameCenterPlatform.ShowDefaultAchievementCompletionBanner " + value);
        }
    }
}
