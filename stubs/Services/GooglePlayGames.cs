// Stand-in for the Google Play Games plugin (namespace GooglePlayGames): there is no Play Games
// service here, so sign-in is refused and every report answers false.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Social.Active = platform;
            Debug.Log("PlayGamesPlatform.Activate");
            return platform;
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform.SignOut");
        }
    }
}
