// Stand-in for the Google Play Games plugin (namespace GooglePlayGames): there is no Play Games
// service here, so sign-in is refused and every report answers false.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private ILocalUser user = new LocalUser();

        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Social.Active = platform;
            Debug.Log("PlayGamesPlatform.Activate");
            return platform;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform.SignOut");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.ReportProgress " + achievementID + " " + progress + ": not signed in");
            callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("PlayGamesPlatform.ReportScore " + score + " " + board + ": not signed in");
            callback(false);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(new IAchievement[0]);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("PlayGamesPlatform.ShowAchievementsUI");
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGamesPlatform.ShowLeaderboardUI");
        }
    }
}
