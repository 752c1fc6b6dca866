/*
 * Wraps Unity's Social API for sign-in, achievements and the leaderboard. Login authenticates the
 * local user; on success it loads achievements and turns on Game Center's default completion
 * banner. Each progress method writes 1 into a GameManager verify array at the given index only
 * when the platform's later, asynchronous callback reports success, so a failed report leaves the
 * flag as it was.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardManager : Singleton<LeaderboardManager> {

	public static LeaderboardManager instance;
	
	private string leaderboardID1 = "SwayBods_Leaderboard_1";

	/// <summary>
	/// Because the constructor is protected, other classes cannot create instances with new.
	/// </summary>
	protected LeaderboardManager ()
	{
	}

	public void Login()
	{
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	public void ProcessAuthentication(bool success) {
		if (success) {
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else {
			Debug.Log ("Failed to authenticate");
		}
	}
	
	public void ProcessLoadedAchievements(IAchievement[] achievements) {
		// The loaded list is not read; this callback only turns on the banner.
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
	}

	public void reportAchievementProgress(string id, double progress)
	{
		// The result is ignored, so nothing is recorded either way.
		Social.ReportProgress (id, progress, (bool result) => {
		});
	}
	
	/// <summary>
	/// verifyIdToUpdate must fit happyBubbleMonstersCountAchVerify; the matching OscilloData array
	/// holds 5 entries, indices 0 to 4.
	/// </summary>
	public void reportAchievementProgressHappyMonsters(string id, double progress, int verifyIdToUpdate)
	{
		Social.ReportProgress (id, progress, (bool result) => {
			if (result) {
				Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [verifyIdToUpdate] = 1;
			}
		});
	}
	
	//Spiky Bubble Monsters Achievement
	public void reportAchievementProgressSpiky(string id, double progress, int verifyIdToUpdate)
	{
		// The matching OscilloData arrays for the spiky and magic achievements hold one entry
		// each, so only index 0 fits.
		Social.ReportProgress (id, progress, (bool result) => {
			if (result) {
				Singleton<GameManager>.Instance.spikyBeatenCountAchVerify[verifyIdToUpdate] = 1;
			}
		});
	}
	
	//Magic Hat Monsters Achievement
	public void reportAchievementProgressMagic(string id, double progress, int verifyIdToUpdate)
	{
		Social.ReportProgress (id, progress, (bool result) => {
			if (result) {
				Singleton<GameManager>.Instance.happyMagicMonstersCountAchVerify [verifyIdToUpdate] = 1;
			}
		});
	}
	
	//World Complete
	public void reportAchievementProgressWorldComplete(string id, double progress, int worldNum)
	{
		// worldNum indexes an array that OscilloData sizes at four entries, 0 to 3.
		Social.ReportProgress (id, progress, (bool result) => {
			if (result) {
				Singleton<GameManager>.Instance.worldCompleteAchVerify [worldNum] = 1;
			}
		});
	}

	//World Half-THrees
	public void reportAchievementProgressWorldAbsolute(string id, double progress, int worldNum)
	{
		Social.ReportProgress (id, progress, (bool result) => {
			if (result) {
				Singleton<GameManager>.Instance.stars75ListAchVerify [worldNum] = 1;
			}
		});
	}
	
	public void displayLeaderboard()
	{
		Social.ShowLeaderboardUI ();
	}
	
	public void displayAchievements()
	{
		Social.ShowAchievementsUI ();
	}
	
	public void reportScore(long score)
	{
		// Posts to the single ID in leaderboardID1, and the success value is ignored.
		Social.ReportScore (score, leaderboardID1, (bool success) => {
		});
	}

}
