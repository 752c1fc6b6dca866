/*
 * Builds and runs one play session of a ball-clicking level. Start maps the selected level number
 * to a level prefab under Resources, creates it, sets the shared GameManager flags and the
 * per-level timer, then reparents the shared level panel into the new canvas and counts the
 * objects tagged "Ball". Each clicked ball or collision reports through updateBallsClicked, which
 * settles the outcome once and schedules the game-over display. That display either shows the end
 * effects or reloads the play scene. Update applies the slow-down power-up whenever GameManager
 * raises its flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics.Experimental;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class LevelManager : MonoBehaviour
{
	public GameObject levelScene;
	public GameObject levelComponents;
	public GameObject levelPanel;
	public GameObject gameOverPanel;
	public GameObject[] balls;
	public GameObject helpPanel;
	/// <summary>
	/// Set from the number of "Ball" objects found once the level is built; ballsLeftToBeClicked
	/// starts equal to it and counts down to zero for success.
	/// </summary>
	public int totalBalls;
	public int ballsLeftToBeClicked;
	public Sprite cloudMonsterDisappear1;
	public Sprite cloudMonsterDisappear2;
	public Sprite cloudMonsterDisappear3;
	public MonoSoundPlayer soundPlayer;
	public PlayPanelManager ppmScript;
	/// <summary>
	/// Becomes true once a win or a loss has been decided, so later ball reports for the same level
	/// are ignored.
	/// </summary>
	public bool statusSet;
	/// <summary>
	/// Game times in seconds; endTime stays 0 until the last ball is clicked, and their difference
	/// is the time passed to the score.
	/// </summary>
	public float startTime, endTime;
	public int starsTaken;
	public int numBallsClicked;
	public int numCoolBallsClicked;

	/// <summary>
	/// Resources path of the level prefab chosen by initStart.
	/// </summary>
	private string resToLoad;
	/// <summary>
	/// Serialises updateBallsClicked so the countdown and the statusSet check happen together.
	/// </summary>
	private static readonly object ballsClickedLock = new object ();
	
	
	//Initialize the game with a new level
	void Start ()
	{
		initStart ();
	}

	private void initStart ()
	{
		Singleton<GameManager>.Instance.ballClickSoundInitialized = false;
		levelPanel = Singleton<GameManager>.Instance.getLevelPanel ();
		// The blocks below run in order and later ones overwrite earlier ones. Up to 40 the name
		// uses levelNum - 1 (level 5 loads Canvas_Level_4), except 28 loads 32 and 33 loads 27.
		// From 41 to 50 it is 41_ plus levelNum - 40 (45 gives 41_5). From 51 to 90 it is levelNum
		// - 11 (60 gives 49), and from 91 it is levelNum - 10 (95 gives 85).
		int levelNum = getSelectedLevel ();
		if (levelNum <= 39) {
			resToLoad = "final_levels/Canvas_Level_" + levelNum;
		}
		if (levelNum <= 40) {
			int levelIndex = levelNum - 1;
			if (levelNum == 28) {
				resToLoad = "final_levels/Canvas_Level_32";		
			} else if (levelNum == 33) {
				resToLoad = "final_levels/Canvas_Level_27";		
			} else {
				resToLoad = "final_levels/Canvas_Level_" + levelIndex;
			}
		}
		if (levelNum > 40 && levelNum <= 50) {
			int subLevelNum = levelNum - 40;
			resToLoad = "final_levels/Canvas_Level_41_" + subLevelNum;
		}
		if (levelNum > 50) {
			int levelIndex = levelNum - 10 - 1;
			resToLoad = "final_levels/Canvas_Level_" + levelIndex;
		}
		if (levelNum >= 91) {
			int levelIndex = levelNum - 10;
			resToLoad = "final_levels/Canvas_Level_" + levelIndex;
		}
		levelComponents = (GameObject)Instantiate (Resources.Load (resToLoad, typeof(GameObject)));

		Singleton<GameManager>.Instance.resumeBackMusic ();
		InitiateTimersForLevels ();

		Singleton<GameManager>.Instance.isPlaying = true;
		Singleton<GameManager>.Instance.oneBallClicked = false;
		Singleton<GameManager>.Instance.hasGameStarted = true;

		// Counts level starts toward the interstitial schedule in displayAd; saved right after
		// with the reset flags.
		Singleton<GameManager>.Instance.attemptsBeforeAd++;
		Singleton<GameManager>.Instance.collisionOccurred = false;
		Singleton<GameManager>.Instance.isSuccess = false;
		GameManager.Save ();
		Singleton<GameManager>.Instance.lHappyMagicMonsterCount = 0;
		Singleton<GameManager>.Instance.videoThumbnail = null;

		loadCanvas ();
		AnalyticsEvent.LevelStart (levelNum,"Level Start");		
	}

	private void loadCanvas ()
	{
		//NOTE: Canvas to be set only after its instantiation. Otherwise, Unity searches for non-existent event system and creates one.
		levelComponents.SetActive (false);
		Canvas canvas = levelComponents.GetComponent<Canvas> ();
		if (canvas != null) {
			canvas.worldCamera = Camera.main;
			ppmScript = levelPanel.GetComponent<PlayPanelManager> ();
			levelPanel.transform.SetParent (canvas.transform, false);
			levelPanel.SetActive (true);
			// Places the level panel third among the canvas children, which sets where it falls in
			// the UI draw order.
			levelPanel.transform.SetSiblingIndex(2);
		}
		levelComponents.SetActive (true);
		levelComponents.transform.SetParent (levelScene.transform);
		//NOTE: For the balls object to be found, it must be under active level.
		balls = GameObject.FindGameObjectsWithTag ("Ball");
		// The countdown is sized by the balls present when the level loads; balls added later are
		// not counted.
		totalBalls = balls.Length;
		ballsLeftToBeClicked = totalBalls;
		startTime = Time.time;
		Singleton<GameManager>.Instance.newLevelScore = 0;
		Singleton<GameManager>.Instance.levelStarts++;
		hideMonstersAndArcs (canvas);
		initiateLevelPanel ();

		// Stops after two matches in total, counting both panels and text children. A panel has
		// its image hidden and gets a copy of the play panel's background; a text child is hidden.
		// A name containing both "Panel" and "Text" counts twice.
		int count = 0;
		foreach (Transform child in canvas.transform) {
			if (child.gameObject.name.Contains ("Panel") && !(child.gameObject.name.Contains ("LevelPanel")) &&
			    !(child.gameObject.name.Contains ("Star"))) {
				child.GetComponent<Image> ().enabled = false;
				GameObject backgroundPanelInstance = Instantiate (ppmScript.backgroundPanel, ppmScript.backgroundPanel.transform.position, ppmScript.backgroundPanel.transform.rotation) as GameObject;
				backgroundPanelInstance.transform.SetParent (child, false);
				count++;
				if (count >= 2) {
					break;
				}
			}
			if (child.gameObject.name.Contains ("Text")) {
				child.gameObject.SetActive (false);
				count++;
				if (count >= 2) {
					break;
				}
			}
		}
		
	}

	private void initiateLevelPanel ()
	{
		ppmScript.initiateStart ();
	}

	/// <summary>
	/// Hides every child of objects whose name contains "red_pend", and hides "StarPoints" objects
	/// themselves.
	/// </summary>
	private void hideMonstersAndArcs (Canvas canvas)
	{
		foreach (Transform child in canvas.transform) {
			if (child.gameObject.name.Contains ("red_pend")) {
				foreach (Transform grandChild in child) {
					grandChild.gameObject.SetActive (false);
				}
			}
			if (child.gameObject.name.Contains ("StarPoints")) {
				child.gameObject.SetActive (false);
			}
		}
	}

	private void displayAd ()
	{
		// At the ninth attempt an interstitial is cached ahead of time. From the tenth, it is
		// shown if one is ready and the counter resets to 0; otherwise another cache is requested.
		int noads = 0;
		if (noads <= 0) {
			if (Singleton<GameManager>.Instance.attemptsBeforeAd == 9) {
				Chartboost.cacheInterstitial (CBLocation.HomeScreen);
			}
			if (Singleton<GameManager>.Instance.attemptsBeforeAd >= 10) {
				if (Chartboost.hasInterstitial (CBLocation.HomeScreen)) {
					Chartboost.showInterstitial (CBLocation.HomeScreen);
					Singleton<GameManager>.Instance.attemptsBeforeAd = 0;
				} else {
					Chartboost.cacheInterstitial (CBLocation.HomeScreen);
				}
			}
		}
	}

	private int getSelectedLevel ()
	{		
		return Singleton<GameManager>.Instance.selectedLevel;
	}

	public void InitiateTimersForLevels ()
	{
		int selectedLevel = getSelectedLevel ();
		// Resets first so levels without a case run untimed even if the previous level enabled the
		// timer.
		Singleton<GameManager>.Instance.timerEnabled = false;
		switch (selectedLevel) {
		case 26:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 20;
			break;
		case 36:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 20;
			break;
		case 42:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 20;
			break;
		case 52:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 15;
			break;
		case 62:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 10;
			break;
		case 70:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 10;
			break;
		case 76:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 10;
			break;
		case 88:
			Singleton<GameManager>.Instance.timerEnabled = true;
			Singleton<GameManager>.Instance.maxTime = 10;
			break;
		default:
			break;
		}
	}

	private void instantiateGameOverPanel ()
	{
		gameOverPanel = (GameObject)Instantiate (Resources.Load ("levels/GameOverPanel", typeof(GameObject)));
		gameOverPanel.transform.SetParent (levelComponents.transform, false);
	}

	void Update ()
	{
		// One-shot handler: it uses up one "snails" item and plays a ring effect that shrinks in
		// and fades over 0.6 s, destroyed at 0.8 s. It halves every ball's speed (8 becomes 4),
		// then clears the flag so it runs once per request.
		if (Singleton<GameManager>.Instance.snailEnabled) {
			Soomla.Store.StoreInventory.TakeItem ("snails", 1);
			GameObject snailShield = (GameObject)Instantiate (Resources.Load ("levels/snail_ring", typeof(GameObject)));
			snailShield.transform.SetParent (levelComponents.transform, false);
			snailShield.transform.SetAsLastSibling ();
			iTween.ScaleFrom (snailShield, iTween.Hash ("y", 0.2f, "x", 0.2f, "time", 0.6f));
			iTween.ColorTo (snailShield, iTween.Hash ("a", 0, "time", 0.6f));
			Destroy (snailShield, 0.8f);
			foreach (GameObject ball in balls) {
				BallController ballController = ball.GetComponent<BallController> ();
				ballController.speed = ballController.speed / 2;
			}
			soundPlayer.playSnailShieldUsedSound ();
			ppmScript = levelComponents.GetComponentInChildren<PlayPanelManager> ();
			ppmScript.snailImage.active = true;
			RectTransform rt = ppmScript.snailImage.GetComponent<RectTransform> ();
			// Moves the snail icon lower when the timer panel is visible so the two don't overlap.
			if (ppmScript.timerPanel.activeSelf) {
				//Precondition to this test is that there are no other child items placed in the panel
				rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, -50f);
			} else {
				rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, -10f);
			}
			Singleton<GameManager>.Instance.snailEnabled = false;
		}
	}

	public void updateBallsClicked (bool collisionOccurred)
	{
		lock (ballsClickedLock) {
			// A collision ends the level as a failure right away, showing the game-over panel
			// after 1 s. Otherwise each call counts one ball, and the call that reaches zero
			// records success.
			if (!statusSet) {
				if (collisionOccurred) {
					Singleton<GameManager>.Instance.isSuccess = false;
					Invoke ("displayGameOverPanel", 1f);
					int levelNum = Singleton<GameManager>.Instance.selectedLevel;
					AnalyticsEvent.LevelFail (levelNum,"Level Fail");
					statusSet = true;
					Singleton<GameManager>.Instance.lastSelectedLevel = Singleton<GameManager>.Instance.selectedLevel;
				} else {
					ballsLeftToBeClicked--;
					numBallsClicked++;
					if (ballsLeftToBeClicked == 0) {
						Singleton<GameManager>.Instance.isSuccess = true;
						// A stored score of 0 or less for this level means it was not cleared
						// before, so it counts as a new success.
						if (Singleton<GameManager>.Instance.gScores [Singleton<GameManager>.Instance.selectedLevel - 1] <= 0) {
							Singleton<GameManager>.Instance.newLevelSuccesses++;
						}
						if (endTime == 0) {
							endTime = Time.time;
						}
						// Cast truncates toward zero: start 3.2 and end 15.9 give 12 seconds.
						int timeTaken = (int)(endTime - startTime);
						Singleton<GameManager>.Instance.happyBubbleMonstersCountAch += numBallsClicked;
						Singleton<GameManager>.Instance.updateScore (timeTaken, starsTaken);
						Invoke ("displayGameOverPanel", 0.3f);
						Singleton<AndroidLeaderboardManager>.Instance.reportScore (Singleton<GameManager>.Instance.getTotalScore ());
						int levelNum = Singleton<GameManager>.Instance.selectedLevel;
						AnalyticsEvent.LevelComplete (levelNum, "Level Complete");
						Singleton<GameManager>.Instance.setMaxLevel (levelNum);
						Invoke ("levelComplete", 5f);
						statusSet = true;
						// Remembering the level lets createHelpPanel skip its help panel when the
						// same level is replayed.
						Singleton<GameManager>.Instance.lastSelectedLevel = Singleton<GameManager>.Instance.selectedLevel;
					}
				}
			}
		}
		
	}

	public void incrementStarsTaken ()
	{
		starsTaken++;
	}


	public void loadHome (int level)
	{
		// The level argument is not used; the main menu loads through Invoke with no delay.
		Invoke ("loadMainMenu", 0);
	}

	public void reloadLevel ()
	{
		// Scene loading completes in the next frame, so the call after it still runs while this
		// scene exists.
		SceneManager.LoadScene ("PLAYSCENE", LoadSceneMode.Single);
		Singleton<GameManager>.Instance.detachLevelPanel ();
	}

	/// <summary>
	/// Invoked 5 s after a win; its body is empty.
	/// </summary>
	public void levelComplete ()
	{
		
	}

	void OnDestroy ()
	{
		
	}
	private void cleanupAll ()
	{
		Destroy (levelComponents);
		Resources.UnloadUnusedAssets ();
	}

	public void createHelpPanel (String msg, Canvas canvas)
	{
		// Shown only when the level differs from the last one with a decided outcome. It is
		// created from Resources, sent its text through "TheStart", drawn on top of the canvas,
		// and slides in from 600 units left over 0.4 s.
		if (Singleton<GameManager>.Instance.selectedLevel != Singleton<GameManager>.Instance.lastSelectedLevel) {
			helpPanel = (GameObject)Instantiate (Resources.Load ("levels/HelpPanel_new", typeof(GameObject)));
			if (!helpPanel) {
				Debug.Log ("HelpPanel NOT created");
			} else {
				helpPanel.SendMessage ("TheStart", msg);
				helpPanel.transform.SetParent (canvas.transform, false);
				helpPanel.transform.SetAsLastSibling ();
			}
			float startX = helpPanel.transform.GetComponent<RectTransform> ().anchoredPosition.x;
			startX -= 600f;
			iTween.MoveFrom (helpPanel, iTween.Hash ("x", startX, "time", .4f));
		}
	}
	private void cleanup ()
	{
				
	}
	public void test ()
	{
		levelPanel.transform.parent = null;
		ppmScript.transform.parent = null;
		Singleton<GameManager>.Instance.detachLevelPanel ();
	}

	private void loadMainMenu ()
	{
		SceneManager.LoadScene ("MAIN", LoadSceneMode.Single);
	}

	private void displayGameOverPanel ()
	{
		// A win, or a GameManager launch flag that is off, shows the end effects. A loss with the
		// flag on restarts the level 0.1 s later instead.
		if (Singleton<GameManager>.Instance.isSuccess || !Singleton<GameManager>.Instance.launch) {
			ppmScript = levelComponents.GetComponentInChildren<PlayPanelManager> ();
			Singleton<GameManager>.Instance.pauseBackMusicNow (0.3f);
			ppmScript.showGameOverEffects ();
		} else {
			Singleton<GameManager>.Instance.pauseBackMusicNow (0.1f);
			Invoke ("replayLevel", 0.1f);
		}
			
	}

	public void replayLevel ()
	{
		// Loads the play scene through Utility, then detaches the shared level panel so it is not
		// part of the scene being replaced.
		Utility u = new Utility ();
		u.loadPlayScene ();
		Singleton<GameManager>.Instance.detachLevelPanel ();
	}

	void stopVideoRecording ()
	{
		
	}


}
