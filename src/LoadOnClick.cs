/*
 * Drives the main menu. Start reads the saved launch flag and either runs the one-time loader
 * through Utility or plays the menu intro, with iTween motion on the title and eyes and a delayed
 * call to resume menu music. Button handlers play the click sound through the GameManager
 * singleton and then load the level map via Utility, settings or shopping as additive scenes,
 * PLAYSCENE for play, next and skip, or LEVELSELECTSCENE. The chosen level is shared state on
 * GameManager: it is set through setLevel and compared with maxLevelAchieved before skipping
 * ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadOnClick : MonoBehaviour {
	public GameObject loadingImage;
	public Text ResultLabel;
	public Text LevelLabel;
	/// <summary>
	/// This is the inspector default; Start overwrites it whenever the launch PlayerPrefs key
	/// exists.
	/// </summary>
	public bool launch = true;

	Utility util;
	GameObject chooseLevelPanel;

	public Button skipLevelButton;
	public Text SkipLevelText;
	public Button adsButton;

	public GameObject addPanel;
	public GameObject addPanel2;

	public bool iapCheckDone = false;

	public Animator settingsPanelAnim;
	public Animator shoppingPanelAnim;
	public Animator dailyGiftPanelAnim;

	public GameObject dailyGiftMainPanel;
	public GameObject dailyGiftPanel;
	public GameObject shoppingPanel;
	public GameObject settingsPanel;
	public GameObject rightLeaves;
	public GameObject leftLeaves;
	public GameObject pend;
	public GameObject star;
	public GameObject star2;
	public GameObject star3;
	public GameObject fbLoginObject;
	public GameObject fLogin;
	public GameObject dillyDallyTitle;
	public GameObject ZittyWithRope;
	public FrontPageBall fPageBallCtrl;

	public Sprite playButtonYellowSprite;
	public Sprite playButtonOrangeSprite;
	public GameObject playButtonImg;
	public GameObject pupilOne;
	public GameObject pupilTwo;

	public GameObject bubble1;
	public GameObject bubble2;
	public GameObject bubble3;
	public GameObject bubble4;
	public GameObject bubble5;
	public GameObject shineOnSettings;
	public GameObject shineOnAchievement;
	public GameObject shineOnShopping;
	public GameObject zitty;
	public GameObject playTriangle;
	public GameObject backgroundImage;
	public GameObject settingsSubPanel;
	public RectTransform safeAreaPanel;
	Rect lastSafeArea = new Rect(0f, 0f, 0f, 0f);

	void Start () {
		util = new Utility ();

		//only show menu when game not launched

		//check if launch from reading player prefs
		if (PlayerPrefs.HasKey ("launch")) {
			// A stored 1 means launch, and any other stored integer means show the menu; with no
			// key, the inspector value stands.
			if (PlayerPrefs.GetInt ("launch") == 1) {
				launch = true;
			} else {
				launch = false;
			}
		} 

		if (launch) {
			launchGame ();
		} else {
			//if user is logged in
			if (Singleton<GameManager>.Instance.facebookLoggedIn) {
				fbLoginObject.active = false;
			}

			Singleton<GameManager>.Instance.skipLevel = Singleton<GameManager>.Instance.selectedLevel;

			float targetZ = fLogin.transform.position.y - 1;
			iTween.MoveFrom(dillyDallyTitle, iTween.Hash("y",650f, "time" , 1.5f, "easetype", "easeOutBounce"));
			// This tween loops a 4-second scale on the first pupil and names playButtonAnimation,
			// on this object, as its completion callback, which drives the eye and play-triangle
			// motion.
			iTween.ScaleFrom(pupilOne, iTween.Hash("y",1f, "x" , 1f, "time" , 4f, "oncomplete", "playButtonAnimation", "oncompletetarget", gameObject, "looptype", "loop"));
			Invoke ("resumeMenuBackMusic", 0.5f);
		}
	}

	void resumeMenuBackMusic(){
		if (!launch) {
			Singleton<GameManager>.Instance.resumeMenuBackMusic ();
		}
	}

	void launchGame(){
		Utility utility = new Utility ();

		//only load the loader scene when first opened
		if (!Singleton<GameManager>.Instance.monsterLoaderPlayed) {
			utility.loadMonsterLoader ();		
			Singleton<GameManager>.Instance.monsterLoaderPlayed = true;
		}
	}

	void bubbleAnimation1(){
		iTween.ColorTo(bubble1, iTween.Hash("a", 225, "time", 0.1f));
		iTween.ColorTo(bubble2, iTween.Hash("a", 225, "time", 0.1f));
		iTween.ColorTo(bubble3, iTween.Hash("a", 225, "time", 0.1f));
		iTween.ColorTo(bubble4, iTween.Hash("a", 225, "time", 0.1f));
		iTween.ColorTo(bubble5, iTween.Hash("a", 225, "time", 0.1f));

		// MoveFrom starts each bubble at a y of -500 and moves it back to its placed position over
		// half a second.
		iTween.MoveFrom(bubble1, iTween.Hash("y", -500f, "time", 0.5f, "easetype", "linear"));
		iTween.MoveFrom(bubble2, iTween.Hash("y", -500f, "time", 0.5f, "easetype", "linear"));
		iTween.MoveFrom(bubble3, iTween.Hash("y", -500f, "time", 0.5f, "easetype", "linear"));
		iTween.MoveFrom(bubble4, iTween.Hash("y", -500f, "time", 0.5f, "easetype", "linear"));
		iTween.MoveFrom(bubble5, iTween.Hash("y", -500f, "time", 0.5f, "easetype", "linear"));
	}

	void bubbleAnimation(){
	}

	void playButtonAnimation(){
		// The pupils shift down by 1.4 and in opposite x directions after 0.9 s, then the moves at
		// 1.8 s undo them exactly, so each cycle ends where it began.
		iTween.MoveBy (pupilOne, iTween.Hash("y", -1.4f, "x", 0.8f, "delay", 0.9f, "time", 0.4f));
		iTween.MoveBy (pupilTwo, iTween.Hash("y", -1.4f, "x", -0.8f, "delay", 0.9f, "time", 0.4f));

		iTween.MoveBy (pupilOne, iTween.Hash("y", 1.4f, "x", -0.8f, "delay", 1.8f, "time", 0.5f));
		iTween.MoveBy (pupilTwo, iTween.Hash("y", 1.4f, "x", 0.8f, "delay", 1.8f, "time", 0.5f));

		// The play triangle grows to 1.2, rocks its z rotation through 8, -8, 8 and 0 in 0.2 s
		// steps starting at 0.2 s, and shrinks back to 1 at 1.0 s, finishing at 1.2 s.
		iTween.ScaleTo (playTriangle, iTween.Hash ("x", 1.2f, "y", 1.2f, "time", 0.2f));
		iTween.RotateTo (playTriangle, iTween.Hash ("z", 8f, "time", 0.2f, "delay", 0.2f));
		iTween.RotateTo (playTriangle, iTween.Hash ("z", -8f, "time", 0.2f, "delay", 0.4f));
		iTween.RotateTo (playTriangle, iTween.Hash ("z", 8f, "time", 0.2f, "delay", 0.6f));
		iTween.RotateTo (playTriangle, iTween.Hash ("z", 0f, "time", 0.2f, "delay", 0.8f));
		iTween.ScaleTo (playTriangle, iTween.Hash ("x", 1f, "y", 1f, "time", 0.2f, "delay", 1.0f));
	}

	void changePlayButtonSprite(Sprite spr){
		// The yellow sprite gets a 0.95 scale and any other sprite restores full size, before the
		// sprite is swapped on the Image.
		if (spr == playButtonYellowSprite) {
			//playButtonYellowSprite
			iTween.ScaleTo (playButtonImg, iTween.Hash ("y", 0.95f, "x", 0.95f, "time", 0.1f));
		} else {
			//playButtonOrangeSprite
			iTween.ScaleTo (playButtonImg, iTween.Hash ("y", 1f, "x", 1f, "time", 0.1f));
		}
		playButtonImg.GetComponent<Image> ().sprite = spr;
	}

	void moveFrontPageBall(){
		fPageBallCtrl.ballClicked = true;
	}

	void rotateLeaves (GameObject greenLeaves){
		// The two pairs of 1.5 s relative rotations each cancel out, so the leaves end at their
		// starting angle after 6 s. Meanwhile, zitty alternates between 1.03 and 0.97 scale every
		// half second for 2 s.
		iTween.RotateAdd (greenLeaves, iTween.Hash ("x", 10f, "y", 15f, "z", 5f, "time", 1.5f, "easetype", "linear"));
		iTween.RotateAdd (greenLeaves, iTween.Hash ("x", -10f, "y", -15f, "z", -5f, "time", 1.5f, "delay", 1.5f, "easetype", "linear"));
		iTween.RotateAdd (greenLeaves, iTween.Hash ("x", 15f, "y", 15f, "z", 5f, "time", 1.5f, "delay", 3f, "easetype", "linear"));
		iTween.RotateAdd (greenLeaves, iTween.Hash ("x", -15f, "y", -15f, "z", -5f, "time", 1.5f, "delay", 4.5f, "easetype", "linear"));
		iTween.ScaleTo (zitty, iTween.Hash ("x", 1.03f, "y", 1.03f, "time", 0.5f, "easetype", "linear"));
		iTween.ScaleTo (zitty, iTween.Hash ("x", 0.97f, "y", 0.97f, "time", 0.5f, "delay", 0.5f, "easetype", "linear"));
		iTween.ScaleTo (zitty, iTween.Hash ("x", 1.03f, "y", 1.03f, "time", 0.5f, "delay", 1f, "easetype", "linear"));
		iTween.ScaleTo (zitty, iTween.Hash ("x", 0.97f, "y", 0.97f, "time", 0.5f, "delay", 1.5f, "easetype", "linear"));
	}

	void showStar (GameObject tmpStar){
		// The star shrinks from four times its size over a second while being placed at a random
		// anchored spot.
		iTween.ScaleFrom (tmpStar, iTween.Hash ("y", 4f, "x", 4f, "time", 1.0f));
		// Float Random.Range includes both ends, so after flooring x lies in -250..250 and y in
		// 100..500; for example, -12.7 floors to -13.
		int randomX = Mathf.FloorToInt (Random.Range (-250f,250f));
		int randomY = Mathf.FloorToInt (Random.Range (100f, 500f));
		RectTransform rectTransform = tmpStar.GetComponent<RectTransform>();
		rectTransform.anchoredPosition = new Vector2(randomX, randomY);
	}

	public void playPressed(){
		Utility utility = new Utility ();
		Singleton<GameManager>.Instance.playButtonClick ();
		utility.loadLevelMap ();
	}

	public void showSettings(){
		Singleton<GameManager>.Instance.playButtonClick ();

		SceneManager.LoadScene ("SETTINGSSCENE", LoadSceneMode.Additive);
		Scene additiveScene = SceneManager.GetSceneByName ("SETTINGSSCENE");
		// SetActiveScene only runs when the scene reports itself valid and loaded, since
		// activating an unloaded scene fails.
		if (additiveScene.IsValid() && additiveScene.isLoaded) {
			SceneManager.SetActiveScene(additiveScene);
		}
	}

	public void showShoppingPanel(){
		Singleton<GameManager>.Instance.playButtonClick ();

		SceneManager.LoadScene ("SHOPPINGSCENE", LoadSceneMode.Additive);
		Scene additiveScene = SceneManager.GetSceneByName ("SHOPPINGSCENE");
		// The flag is set before the load check, so it holds whether or not the shopping scene
		// becomes active here.
		Singleton<GameManager>.Instance.showAllShoppingItems = true;
		if (additiveScene.IsValid() && additiveScene.isLoaded) {
			SceneManager.SetActiveScene(additiveScene);
			Singleton<GameManager>.Instance.showAllShoppingItems = true;
		}

	}

	/// <summary>
	/// Two quick pulses to 1.1 and back, 0.1 s each, last 0.4 s in all.
	/// </summary>
	void scaleFirst(GameObject go){
		iTween.ScaleTo (go, iTween.Hash("x",1.1f, "y", 1.1f, "time", 0.1f, "easetype", "easeOutBack"));
		iTween.ScaleTo (go, iTween.Hash("x",1.0f, "y", 1.0f, "time", 0.1f,  "delay", 0.1f, "easetype", "easeOutExpo"));
		iTween.ScaleTo (go, iTween.Hash("x",1.1f, "y", 1.1f, "time", 0.1f, "delay", 0.2f, "easetype", "easeOutBack"));
		iTween.ScaleTo (go, iTween.Hash("x",1.0f, "y", 1.0f, "time", 0.1f, "delay", 0.3f, "easetype", "easeOutExpo"));
	}

	void scaleSecond(GameObject go){
		// This waits 2 s, settles go to scale 1, then calls scaleFirst on this object with go as
		// its argument.
		iTween.ScaleTo (go, iTween.Hash("x",1.0f, "y", 1.0f, "time", 0.1f, "delay", 2f, "oncomplete", "scaleFirst", "oncompletetarget", gameObject, "oncompleteparams", go, "easetype", "easeOutExpo"));	
	}
	public void doNothing(){
	}
	
	void Update () {
		// The flag flips on the first frame; the field is public, so other code can read it.
		if (!iapCheckDone) {
			iapCheckDone = true;
		}
	}

	int getGiftCoinsForTheDay (int day){
		// Days 1, 2, 6 and 7 give 80 coins, days 3 and 4 give 120, day 5 gives 160, and any other
		// value, such as 0 or 8, gives 60.
		switch (day) {
		case 1:
			return 80;
		case 2:
			return 80;
		case 3:
			return 120;
		case 4:
			return 120;
		case 5:
			return 160;
		case 6:
			return 80;
		case 7:
			return 80;

		default:
			return 60;
		}

	}

	public void Awake(){

	}

	public void skipLevelPressed(){
		Singleton<GameManager>.Instance.playButtonClick ();
		// With selectedLevel 4 and maxLevelAchieved 6, the player skips to level 5; with
		// selectedLevel 7, the purchase-skip panel opens under this object instead.
		if (!levelAvailable ()) {
			GameObject purchaseSkipLevelPanel = (GameObject)Instantiate (Resources.Load ("levels/PurchaseSkipLevelPanel1", typeof(GameObject)));
			purchaseSkipLevelPanel.transform.SetParent (transform, false);		
		} else {
			int currLevel = Singleton<GameManager>.Instance.selectedLevel;currLevel++;
			Singleton<GameManager>.Instance.setLevel (currLevel);
			SceneManager.LoadScene ("PLAYSCENE");
		}
	}

	void loadErrorPanel(){
		GameObject errorPanel = (GameObject)Instantiate (Resources.Load ("levels/ErrorPanel", typeof(GameObject)));
		// Unity's bool conversion is false for a missing object, so this logs and returns before
		// SendMessage.
		if (!errorPanel) {
			Debug.Log ("errorPanel NOT created");
			return;
		}
		errorPanel.SendMessage ("TheStart", "Oops! Something went wrong with the purchase. Please try again");

		errorPanel.transform.SetParent (this.transform, false);
	}

	public bool levelAvailable(){
		if (Singleton<GameManager>.Instance.selectedLevel <= Singleton<GameManager>.Instance.maxLevelAchieved) {
			return true;
		}
		return false;
	}

	public void achievementsPressed(){
		Singleton<GameManager>.Instance.playButtonClick ();
		Singleton<AndroidLeaderboardManager>.Instance.displayAchievements ();
	}

	public void LoadScene(){
		Singleton<GameManager>.Instance.playButtonClick ();

		int currLevel = Singleton<GameManager>.Instance.selectedLevel;
		// Levels over 50 pass through the unlockedLevels test, which shows the purchase-levels
		// panel under this object only for a count of zero or less. Otherwise, and for all levels
		// up to 50, PLAYSCENE replaces the current scene.
		if (currLevel > 50) {
			int unlockedLevels = 1;
			if (unlockedLevels <= 0) {
				GameObject unlockLevelsPanel = (GameObject)Instantiate (Resources.Load ("levels/PurchaseLevelsPanel", typeof(GameObject)));
				unlockLevelsPanel.transform.SetParent (transform, false);		
			} else {
				UnityEngine.SceneManagement.SceneManager.LoadScene ("PLAYSCENE");
			}
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("PLAYSCENE");
		}
	}

	public void loadLevelsPanel(){
		Singleton<GameManager>.Instance.playButtonClick ();

		//close the choose levels panel
		if (chooseLevelPanel) {
			Destroy (chooseLevelPanel);
		}
		//close the unlock panel if loaded
		PurchasePanelManager purchaseManager = GetComponentInChildren<PurchasePanelManager> ();
		if (purchaseManager) {
			Destroy (purchaseManager.transform.gameObject);
		}

		SceneManager.LoadScene ("LEVELSELECTSCENE", LoadSceneMode.Single);
	}

	public void LoadNextScene(){
		int currLevel = Singleton<GameManager>.Instance.selectedLevel + 1;
		Singleton<GameManager>.Instance.setLevel (currLevel);
		// This rereads selectedLevel so the over-50 test uses whatever setLevel stored; unlike
		// LoadScene, the purchase panel here goes under the parent.
		currLevel = Singleton<GameManager>.Instance.selectedLevel;
		if (currLevel > 50) {
			int unlockedLevels = 1;
			if (unlockedLevels <= 0) {
				GameObject unlockLevelsPanel = (GameObject)Instantiate (Resources.Load ("levels/PurchaseLevelsPanel", typeof(GameObject)));
				unlockLevelsPanel.transform.SetParent (transform.parent, false);		
			} else {
				UnityEngine.SceneManagement.SceneManager.LoadScene ("PLAYSCENE");
			}
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("PLAYSCENE");
		}
	}
		
	public void onSkipLevelMouseEnter(){
	}

	public void onSkipLevelMouseExit(){
	}
}
