/*
 * Connects the game to Google Play Games through Unity's Social API: Start activates the platform,
 * Login starts authentication one second later, and a successful sign-in loads the achievement
 * list to reconcile the GameManager's verify arrays. Reconciling only writes 0s, for achievements
 * that are missing or not completed, while the tracking report methods write 1 into the matching
 * entry when the server accepts progress. revealAchievement, unlockAchievement and reportScore
 * send nothing unless the user is signed in; the reportAchievementProgress methods have no such
 * check.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Collections.Generic;

public class AndroidLeaderboardManager : Singleton<AndroidLeaderboardManager> {

	public static AndroidLeaderboardManager instance;
	public string leaderboard = "YOUR_LEADERBOARD_ID";

	private static Dictionary<string,int> scores;
	private static System.Action<bool> callback;
	private static System.Action<bool> callback2;
	private static System.Action<bool> callback3;
	private static System.Action<bool> callback4;

	/// <summary>
	/// The protected constructor stops code outside the class hierarchy from creating instances
	/// with new.
	/// </summary>
	protected AndroidLeaderboardManager() {}

	void Start() {
		// Makes Play Games the active Social platform, so every Social call below goes to it; the
		// cast in OnLogOut depends on this.
		PlayGamesPlatform.Activate();
	}

	public void Login () {
		// Invoke looks up authenticateUser by name after a one second delay, so renaming that
		// method breaks sign-in without a compile error.
		Invoke ("authenticateUser", 1);
	}

	void authenticateUser() {
		Social.localUser.Authenticate(ProcessAuthentication);
	} 

	public void ProcessAuthentication(bool success) {
		if (success) { 
			// Achievements load only after a successful sign-in; a failure leaves the verify
			// arrays as they were.
			Social.LoadAchievements (ProcessLoadedAchievements);
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}

	/// <summary>
	/// Works in two passes. The switch marks each known id it finds and zeros its verify entry if
	/// the achievement is not completed. The loops after it then zero every entry whose id was not
	/// found. A completed achievement keeps its existing value, which is never raised to 1 here.
	/// For example, a completed WORLD_2_STARS leaves stars75ListAchVerify[1] alone, and a missing
	/// one sets it to 0.
	/// </summary>
	public void ProcessLoadedAchievements(IAchievement[] achievements) {
		// Each flag marks an achievement found in the server list: the four world star ones, the four
		// world-complete ones and the five happy bubble monster tiers.
		bool[] worldStarsDone = new bool[4];
		bool[] worldCompleteDone = new bool[4];
		bool[] happyMonstersDone = new bool[5];
		bool spikyDone = false;
		bool magicDone = false;

		// An empty list skips the switch, so the passes below zero every tracked entry.
		if (achievements.Length > 0) {

			for (int i = 0; i < achievements.Length; i++) {
				IAchievement a = achievements [i];
				switch (a.id) {
				// Ids map to zero-based indices: WORLD_n goes to index n - 1 and
				// HAPPY_BUBBLE_MONSTERS_n to index n - 1.
				case "YOUR_ACHIEVEMENT_ID_WORLD_1_COMPLETE":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.worldCompleteAchVerify [0] = 0;
						}
						worldCompleteDone [0] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_5":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [4] = 0;
						}
						happyMonstersDone[4] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_4":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [3] = 0;
						}
						happyMonstersDone[3] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_3":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [2] = 0;
						}
						happyMonstersDone[2] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_4_STARS":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.stars75ListAchVerify [3] = 0;
						}
						worldStarsDone[3] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_3_STARS":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.stars75ListAchVerify [2] = 0;
						}
						worldStarsDone[2] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_2_STARS":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.stars75ListAchVerify [1] = 0;
						}
						worldStarsDone[1] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_1_STARS":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.stars75ListAchVerify [0] = 0;
						}
						worldStarsDone[0] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_4_COMPLETE":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.worldCompleteAchVerify [3] = 0;
						}
						worldCompleteDone[3] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_3_COMPLETE":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.worldCompleteAchVerify [2] = 0;
						}
						worldCompleteDone[2] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_WORLD_2_COMPLETE":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.worldCompleteAchVerify [1] = 0;
						}
						worldCompleteDone[1] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_2":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [1] = 0;
						}
						happyMonstersDone[1] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_1":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [0] = 0;
						}
						happyMonstersDone[0] = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_SPIKY_BEATEN":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.spikyBeatenCountAchVerify [0] = 0;
						}
						spikyDone = true;
						break;
						}
				case "YOUR_ACHIEVEMENT_ID_HAPPY_MAGIC_MONSTERS":
					{
						if(!a.completed) {
							Singleton<GameManager>.Instance.happyMagicMonstersCountAchVerify [0] = 0;
						}
						magicDone = true;
						break;
						}
				}
			}
		}
		// The four world-star and four world-complete entries share one index loop.
		for(int i1=0;i1<4;i1++) {
			if (!worldStarsDone [i1]) {
				Singleton<GameManager>.Instance.stars75ListAchVerify [i1] = 0;
			}
			if (!worldCompleteDone [i1]) {
				Singleton<GameManager>.Instance.worldCompleteAchVerify [i1] = 0;
			}
		}
		// Each value of i2 zeros the happy bubble monster entry with the same index.
		for(int i2=0;i2<5;i2++) {
			if (!happyMonstersDone [i2]) {
				if (i2 == 0) { 
					Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [0] = 0;
				}
				if (i2 == 1) {
					Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [1] = 0;
				}
				if (i2 == 2) {
					Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [2] = 0;
				}
				if (i2 == 3) {
					Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [3] = 0;
				}
				if (i2 == 4) {
					Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [4] = 0;
				}
			}
		}

		if (!spikyDone) {
			Singleton<GameManager>.Instance.spikyBeatenCountAchVerify [0] = 0;
		}
		if (!magicDone) {
			Singleton<GameManager>.Instance.happyMagicMonstersCountAchVerify [0] = 0;
		}

	}
	
	public void displayLeaderboard() {
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI (); // Show all leaderboard
		} else {
			// Login only schedules authentication and returns at once, so the UI call below is
			// made before that sign-in attempt has started.
			Login ();
			Social.ShowLeaderboardUI ();
		}

	} 

	public void displayAchievements () {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI ();
		} else {
			Login ();
			Social.ShowAchievementsUI ();
		}
	}

	public void revealAchievement(string achievementId) {
		if (Social.localUser.authenticated) {	
			// Progress 0 reveals a hidden achievement without unlocking it, and the result is
			// ignored.
			Social.ReportProgress (achievementId, 0.0f, (bool success) => { if(success) {} });
		}
	}

	public void unlockAchievement( string achievementId) {
		if (Social.localUser.authenticated) {	
			// Progress 100 unlocks the achievement.
			Social.ReportProgress (achievementId, 100.0f, (bool success) => { if(success) {} });
		}
	}

	public void reportScore(long score) {
		if (Social.localUser.authenticated) {	
			Social.ReportScore(score, leaderboard, (bool success) => {if(success){}});
		}
	}

	/// <summary>
	/// The cast throws if the active Social platform is not PlayGamesPlatform.
	/// </summary>
	public void OnLogOut() {
		((GooglePlayGames.PlayGamesPlatform) Social.Active).SignOut();
	}
		
	public void reportAchievementProgress(string id, double progress) {
		Social.ReportProgress (id, progress, (bool result) => { if(result) {} });
	}

	/// <summary>
	/// verifyIdToUpdate indexes happyBubbleMonstersCountAchVerify, and the entry becomes 1 only
	/// when the callback reports success; a failed report leaves it unchanged.
	/// </summary>
	public void reportAchievementProgressHappyMonsters(string id, double progress, int verifyIdToUpdate) {
		Social.ReportProgress (id, progress, (bool result) => { 
			if(result) {
				Singleton<GameManager>.Instance.happyBubbleMonstersCountAchVerify [verifyIdToUpdate] = 1;
			}

			} );
	}

	public void reportAchievementProgressSpiky(string id, double progress, int verifyIdToUpdate) {
		Social.ReportProgress (id, progress, (bool result) => { 
			if(result) {
				Singleton<GameManager>.Instance.spikyBeatenCountAchVerify [verifyIdToUpdate] = 1;
			}
		} );
	}

	public void reportAchievementProgressMagic(string id, double progress, int verifyIdToUpdate) {
		Social.ReportProgress (id, progress, (bool result) => { 
			if(result) {
				Singleton<GameManager>.Instance.happyMagicMonstersCountAchVerify [verifyIdToUpdate] = 1;
			}
		} );
	}

	/// <summary>
	/// worldNum is a zero-based world index, matching the index used for that world in
	/// ProcessLoadedAchievements.
	/// </summary>
	public void reportAchievementProgressWorldComplete(string id, double progress, int worldNum) {
		Social.ReportProgress (id, progress, (bool result) => { 
			if(result) {
				Singleton<GameManager>.Instance.worldCompleteAchVerify [worldNum] = 1;
			}
		} );
	}

	public void reportAchievementProgressWorldAbsolute(string id, double progress, int worldNum) {
		Social.ReportProgress (id, progress, (bool result) => { 
			if(result) {
				Singleton<GameManager>.Instance.stars75ListAchVerify[worldNum] = 1;
			}
		} );
	}
}
