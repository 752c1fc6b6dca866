/*
 * Runs the in-level overlay panel of a Unity game: for each level, initiateStart resets the panel,
 * loads the chapter's background, wave and particle system, sets up the booster buttons and the
 * star row, and on timer levels spawns an animated timer monster. Tween callbacks on the wave
 * (displayMonsters, invokeDisplayArcs, displayArcs) then reveal the level's ball objects and arcs.
 * Update polls GameManager.Instance flags every frame to refresh StoreInventory counts, dim the
 * snail button, run shield selection with its help screen, count the timer down and react to
 * skips. At the end, showGameOverEffects reparents level objects under this panel and opens the
 * game over panel, and showGameOverPanel and activateSuccessFailPanel animate stars, score, time
 * and rewards on a chain of Invoke delays. Shared state lives in the GameManager singleton and in
 * the LevelManager on this object's grandparent, so the panel must sit two levels under that
 * object.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine.SceneManagement;

/// <summary>
/// Access goes through the Singleton base, and the protected constructor below keeps other code
/// from creating one with new. The public fields are serialized by Unity and can be set in the
/// inspector.
/// </summary>
public class PlayPanelManager : Singleton<PlayPanelManager>
{

    public static PlayPanelManager instance;

    /// <summary>
    /// Whole seconds left on the countdown, recomputed in Update as the ceiling of maxTime minus
    /// activeTime. resetObjects puts it back to 100, so the &lt;= 3 sound check and the &lt;= 0
    /// drop check in Update stay false until the first countdown step writes a real value.
    /// </summary>
    public int remainingTime = 100;

    public Animator outOfLivesPanelAnim;

    public Animator gameOverPanelAnim;

    public GameObject backgroundPanel;

    public Sprite[] backImages;

    public GameObject gameOverPanel;

    public GameObject subGameOverPanel;

    public GameObject snail;

    public GameObject shield;

    public GameObject skip;

    public GameObject levelMap;

    public GameObject backButton;

    public Text snailsAvailable;

    public Text skipsAvailable;

    public Text coinsAvailable;

    public Text shieldsAvailable;

    public Text currentLevel;

    private GameObject confetti;

    public Sprite fullStar;

    public Sprite emptyStar;

    /// <summary>
    /// Latches shield-selection mode. Update sets it when it first enters the mode, so the button
    /// swap and ball dimming run once; resetLevelPanel and resetObjects clear it.
    /// </summary>
    private bool shieldSelectInProgress = false;

    public LevelManager levelManager;

    private GameObject gObjectChild;

    public Text timeText;

    public Text scoreText;

    private int currDisplayedTime;

    private int currDisplayedScore;

    private int scoreUpdateBy;

    public GameObject blockClickPanelObj;

    public GameObject levelMapButton;

    int rewardRandom;

    public Sprite snailImg;

    public Sprite shieldImg;

    public Sprite coinImg;

    /// <summary>
    /// Set by showGameOverPanel. While it is true, homePressed and mapPressed leave at once instead
    /// of opening the abort AlertPanel.
    /// </summary>
    bool gameOverPanelDisplayed = false;

    // Timer objects

    public GameObject timerPanel;

    public Image timerImage;

    /// <summary>
    /// Seconds of countdown used so far. Update adds Time.deltaTime only while the timer runs, no
    /// collision has occurred and some ball is still unclicked. In every other case it stands
    /// still, including while Time.timeScale is 0.
    /// </summary>
    public float activeTime;

    public Text timerText;

    /// <summary>
    /// Countdown switch: displayArcs, setHelpScreenClosed and enableTimer set it. Update counts
    /// down only while both it and GameManager.Instance.timerEnabled are true.
    /// </summary>
    public bool timerStart = false;

    /// <summary>
    /// Per-level instance of the Spiky prefab, created by initiateStart on timer levels.
    /// spikyShakeObj, spikyPupil, spikyMouth1, spikyMouth2 and spikyShineObj below are children of
    /// it, found by name.
    /// </summary>
    public GameObject spikyObj;

    /// <summary>
    /// Latch so the running-out sequence in Update starts only once per level, when remainingTime
    /// first reaches zero.
    /// </summary>
    public bool spikyMoved = false;

    public GameObject spikyPupil;

    public GameObject spikyMouth1;

    public GameObject spikyMouth2;

    public GameObject spikyShineObj;

    /// <summary>
    /// Toggled by spikyShine each time its looping tween completes, switching the shine overlay on
    /// and off in turn.
    /// </summary>
    bool spikyShining = false;


    /// <summary>
    /// True while spikyMouth1 is the visible mouth; changeSpikyMouth flips it each time it swaps
    /// the two.
    /// </summary>
    bool spikyMouth1Set = true;

    public GameObject spikyShakeObj;

    /// <summary>
    /// The wave image tweened up from below at level start. Its anchored y decides which ball
    /// objects displayMonsters reveals.
    /// </summary>
    public GameObject waveObj;

    public GameObject waveBubbles;

    /// <summary>
    /// Per-call limit in displayMonsters. Once one red_pend object's balls are revealed, the rest
    /// of that pass is skipped; the flag is cleared at the end so the next callback can reveal
    /// another.
    /// </summary>
    bool monsterActivated = false;


    /// <summary>
    /// Three star holders in the top panel, filled by assignStars. The first child of each holder
    /// is the filled-star image that markStar and unmarkStar switch.
    /// </summary>
    public GameObject[] stars;

    public GameObject tube1;

    public GameObject tube2;

    public GameObject shine1;

    public GameObject shine2;

    public GameObject bubblesLeft;

    public GameObject bubblesRight;

    public GameObject timePanel;

    public GameObject scorePanel;

    public GameObject imagePanel;

    public GameObject bottomTextPanel;

    public GameObject bottomImagePanel;

    public GameObject videoPanelShareObj;

    /// <summary>
    /// Decided in activateBottomPanel: true when this run earned more stars than the stored best.
    /// rewardType and coinsToBeRewarded then pick what is shown and credited.
    /// </summary>
    public bool rewardAvailable = false;

    public GameObject topCrown;

    public GameObject rewardsPanel;

    public _Enums.RewardCategory rewardType;

    public int coinsToBeRewarded = 0;

    public GameObject rightCrownObj;


    public GameObject skipObject;

    /// <summary>
    /// Set by setHelpScreenClosed. On help-screen levels, displayArcs starts the countdown at once
    /// only if this is already true; otherwise setHelpScreenClosed starts it later.
    /// </summary>
    public bool helpScreenClosed = false;

    // Game over panel

    public GameObject gameOverPanelBack;

    public GameObject successShineImage;

    public GameObject successGameOverPanel;

    public GameObject failGameOverPanel;

    // Shield help screen and blocking panel
    public GameObject shieldHelpScreen;

    public GameObject panel;

    /// <summary>
    /// Update runs the shield help screen in two steps. shieldHelpScreenDisplayed stops it being
    /// spawned again while open, and shieldHelpScreenClosed, set by panelTouched, lets the
    /// selection mode begin. resetLevelPanel clears both, so the next shield request shows the help
    /// again.
    /// </summary>
    bool shieldHelpScreenClosed = false;

    bool shieldHelpScreenDisplayed = false;

    /// <summary>
    /// Final values copied in at game over: score and oldScore by showGameOverEffects, timeTaken by
    /// enableScoreText. updateScoreDisplay counts displayedScore and displayedTime up to them.
    /// </summary>
    public int timeTaken = 0;

    public int score = 0;

    public int oldScore = 0;

    private int displayedScore = 0;

    private int displayedTime = 0;

    /// <summary>
    /// Length in seconds of the score and time count-up in updateScoreDisplay.
    /// </summary>
    float duration = 1.5f;

    /// <summary>
    /// Makes the low-time warning sound start only once per level.
    /// </summary>
    bool timerSoundStarted = false;

    public GameObject snailImage;

    public GameObject swirl;

    /// <summary>
    /// Set at the end of initiateStart. Together with levelManager it gates all of Update, so
    /// nothing is polled while the level is being reset and built.
    /// </summary>
    public bool objAttached = false;

    public Sprite[] waveImages;

    public GameObject optionsObj;

    public GameObject optionsLaunchObj;

    public GameObject textPanelObj;

    public GameObject textPanelLaunchObj;

    public GameObject topPanel;

    public GameObject bottomPanel;

    protected PlayPanelManager()
    {
    }

    public GameObject rewardParticles;

    public GameObject sparkle;

    public GameObject sparkle2;

    /// <summary>
    /// Y target of the timer monster's repeated dip in moveSpikyPupil; Start sets it to 30.
    /// </summary>
    public float spikyDownDistance;

    // particles
    public ParticleSystem[] particlesSystems;
    /// <summary>
    /// The chapter particle system currently shown, picked from particlesSystems by chapter index 0
    /// to 3. It is paused for help screens, resumed by setHelpScreenClosed and stopped at game
    /// over.
    /// </summary>
    public ParticleSystem activeParticleSystem;
    /// <summary>
    /// Indexed 0, 1 and 2 for the stars named star1, star2 and star3; scaleFirst plays the matching
    /// one.
    /// </summary>
    public ParticleSystem[] starParticlesSystems;
    public ParticleSystem rewardParticleSystem;
    /// <summary>
    /// Latch so Update dims the snail button only once after the first ball click; resetObjects
    /// clears it.
    /// </summary>
    bool snailColorChanged = false;

    /// <summary>
    /// Last balance written to each inventory label. Starting at -1 makes the first poll with an
    /// initialized store write the label for any balance of zero or more. After that, a label is
    /// rewritten only when its balance changes.
    /// </summary>
    private int prevSnailAvailCount = -1;

    private int prevShieldAvailCount = -1;

    private int prevSkipAvailCount = -1;

    private static object _lock1 = new object();

    /// <summary>
    /// Home button. Once the game over panel is showing, it loads the main menu directly. During
    /// play it opens an ABORT_GAME_FOR_HOME AlertPanel under this panel's parent and sets
    /// Time.timeScale to 0, which freezes the countdown because Time.deltaTime is then zero.
    /// </summary>
    public void homePressed()
    {
        GameManager.Instance.playButtonClick();
        if (gameOverPanelDisplayed)
        {
            Utility utility = new Utility();
            utility.loadMainMenu();
        }
        else
        {
            GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
            if (alertPanelPrefab != null)
            {
                // The alert type reaches the prefab's TheStart through SendMessage before
                // reparenting. SetParent with worldPositionStays false keeps the prefab's own
                // local layout under the new parent.
                alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.ABORT_GAME_FOR_HOME);
                alertPanelPrefab.transform.SetParent(transform.parent, false);
                Time.timeScale = 0;
            }
        }
    }
    /// <summary>
    /// Called when a level's help screen closes. On help-screen levels it moves
    /// levelManager.startTime to now and, on timer levels, starts the countdown. It then shows the
    /// bottom buttons and, when one exists, plays the particle system that initiateStart paused.
    /// </summary>
    public void setHelpScreenClosed(){
        helpScreenClosed = true;
        if(GameManager.Instance.levelsWithHelpScreen.Contains(GameManager.Instance.selectedLevel) && levelManager != null){
            levelManager.startTime = Time.time;
            if(GameManager.Instance.timerEnabled){
                timerStart = true;
            }
        }
        showBottomPanel();
        if(activeParticleSystem != null){
            activeParticleSystem.Play();
        }
    }

    /// <summary>
    /// Map button, same flow as homePressed. After game over it loads the level map directly;
    /// otherwise it opens an ABORT_GAME_FOR_MAP alert and pauses time.
    /// </summary>
    public void mapPressed()
    {
        GameManager.Instance.playButtonClick();
        if (gameOverPanelDisplayed)
        {
            Utility utility = new Utility();
            utility.loadLevelMap();
        }
        else
        {
            GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
            if (alertPanelPrefab != null)
            {
                alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.ABORT_GAME_FOR_MAP);
                alertPanelPrefab.transform.SetParent(transform.parent, false);
                Time.timeScale = 0;
            }
        }
    }

    /// <summary>
    /// Hides this whole panel; the obsolete active setter has the same effect as SetActive(false).
    /// </summary>
    public void backPressed()
    {
        GameManager.Instance.playButtonClick();
        gameObject.active = false;
    }

    /// <summary>
    /// Finds the three star holders. Each direct child whose name contains TopPanel is searched for
    /// a child whose name contains Stars, and that object's first three children are taken. With
    /// several matches the last one wins; with none, the entries stay null and markStar and
    /// unmarkStar throw.
    /// </summary>
    void assignStars()
    {
        stars = new GameObject[3];
        foreach (Transform child in transform)
        {
            if (child.gameObject.name.Contains("TopPanel"))
            {
                foreach (Transform grandChild in child)
                {
                    if (grandChild.gameObject.name.Contains("Stars"))
                    {
                        stars[0] = grandChild.GetChild(0).gameObject;
                        stars[1] = grandChild.GetChild(1).gameObject;
                        stars[2] = grandChild.GetChild(2).gameObject;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the filled image of star i (0 to 2) and pops it in from 1.3 times its size over 0.5 s.
    /// </summary>
    public void markStar(int i)
    {
        GameObject star = stars[i].transform.GetChild(0).gameObject;
        star.SetActive(true);
        iTween.ScaleFrom(star, iTween.Hash("y", 1.3f, "x", 1.3f, "time", 0.5f));
    }

    /// <summary>
    /// Resets the scale before hiding, so a pop cut short cannot leave the star enlarged when it is
    /// next shown.
    /// </summary>
    public void unmarkStar(int i)
    {
        GameObject star = stars[i].transform.GetChild(0).gameObject;
        star.transform.localScale = new Vector3(1, 1, 1);
        star.SetActive(false);
    }

    /// <summary>
    /// Hides the three booster buttons and the level map button; showBottomPanel brings them back.
    /// </summary>
    public void hideBottomPanel()
    {
        snail.SetActive(false);
        shield.SetActive(false);
        skip.SetActive(false);
        levelMap.SetActive(false);
    }

    /// <summary>
    /// Uses the same rule as initiateStart: boosters only from level 4 up, and the level map button
    /// always.
    /// </summary>
    public void showBottomPanel()
    {
        // Display bottom panel
        if (GameManager.Instance.selectedLevel > 3)
        {
            snail.SetActive(true);
            shield.SetActive(true);
            skip.SetActive(true);
        }
        levelMap.SetActive(true);
    }

    // Destroy all prefabs in play panel

    public void removeBallsAndFish()
    {
        // Matches direct children by the same four name fragments that setGameOverAsLastSibling
        // uses, so after game over it removes the level objects moved under this panel. Destroy
        // takes effect at the end of the frame, so removing objects inside this foreach does not
        // disturb the enumeration.
        foreach (Transform child in transform)
        {
            if (child.gameObject.name.Contains("red_pend") || child.gameObject.name.Contains("StarPoints_Panel") || child.gameObject.name.Contains("fish") || child.gameObject.name.Contains("Spiky"))
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns every panel element and flag to its pre-level state; initiateStart calls it first.
    /// Clearing levelManager also halts Update until initiateStart assigns it again.
    /// </summary>
    void resetObjects()
    {
        successShineImage.SetActive(false);

        // During the first-launch sequence the launch text is emptied, so the previous level's
        // message is not shown again.
        if (GameManager.Instance.launch)
        {
            GameObject textChildGameObj = textPanelLaunchObj.transform.GetChild(0).gameObject;
            Text textChild = textChildGameObj.GetComponent<Text>();
            textChild.text = string.Empty;
        }

        bottomImagePanel.SetActive(false);
        bottomTextPanel.SetActive(false);
        rewardsPanel.SetActive(false);
        topCrown.SetActive(false);
        bottomPanel.SetActive(true);

        // Undoes the dimming Update applies to the snail button after the first ball click,
        // restoring full alpha and re-enabling the Button.
        snailColorChanged = false;
        if (snail.activeSelf)
        {
            snail.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            snail.GetComponent<Button>().enabled = true;
            foreach (Transform child in snail.transform)
            {
                if (child.gameObject.name == "snail_image")
                {
                    child.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
            }
        }

        GameManager.Instance.selectShield = false;

        // The obsolete active setter used here and below hides or shows the object just like
        // SetActive.
        snailImage.active = false;

        timerPanel.active = false;

        levelManager = null;

        gameOverPanel.SetActive(false);
        waveObj.SetActive(true);

        // Chapter is a zero-based block of 25 levels: levels 1 to 25 give 0, 26 to 50 give 1, and
        // so on. For example, level 26 gives (26 - 1) / 25 = 1.
        int chapter = (GameManager.Instance.selectedLevel - 1) / 25;

        RectTransform t = waveObj.transform.GetComponent<RectTransform>();

        // Sets the wave's resting height: anchored y 380 in chapter 0 and 400 in later chapters.
        // initiateStart then tweens it in from y -600 to this height.
        if (chapter == 0)
        {
            t.anchoredPosition = new Vector2(t.anchoredPosition.x, 380);
        }
        else
        {
            t.anchoredPosition = new Vector2(t.anchoredPosition.x, 400);
        }

        shieldSelectInProgress = false;

        gameOverPanelDisplayed = false;

        activeTime = 0;	// To keep a track of remaining time

        remainingTime = 100;

        timerStart = false;

        spikyMoved = false;

        spikyMouth1Set = true;

        spikyShining = false;

        monsterActivated = false;

        rewardAvailable = false;

        coinsToBeRewarded = 0;

        helpScreenClosed = false;

        shieldHelpScreenClosed = false;

        shieldHelpScreenDisplayed = false;

        timeTaken = 0;

        score = 0;

        oldScore = 0;

        displayedScore = 0;

        displayedTime = 0;

        duration = 1.5f;

        timerSoundStarted = false;

        successGameOverPanel.SetActive(false);

        failGameOverPanel.SetActive(false);

    }


    // Use this for initialization

    void Start()
    {
        // Sets the monster dip height to 30, overriding any value set in the inspector.
        spikyDownDistance = 30f;
    }


    /// <summary>
    /// Builds the level on the panel. It must run after the level's objects sit under this panel's
    /// parent and a LevelManager sits on the grandparent, because it reads both and the wave
    /// callbacks it schedules go on to use them.
    /// </summary>
    public void initiateStart()
    {
        // Deactive particles for level selection screen
        if(GameManager.Instance.levelsWithHelpScreen.Contains(GameManager.Instance.selectedLevel) && activeParticleSystem != null){
            // Paused rather than stopped, so the Play in setHelpScreenClosed continues it.
            activeParticleSystem.Pause();
        }
        // Reset objects
        resetObjects();

        int chapter = (GameManager.Instance.selectedLevel - 1) / 25;

        // Chapter of the previously played level, compared below to decide whether the particle
        // system must be switched.
        int lastPlayedChapter = (GameManager.Instance.lastSelectedLevel - 1) / 25;

        bool fromChapterStart = false;

        // Levels 1, 26, 51 and 76 are the first level of each 25-level chapter. Coming from one of
        // them forces the particle system to be chosen again, even within the same chapter.
        if (GameManager.Instance.lastSelectedLevel == 1 || GameManager.Instance.lastSelectedLevel == 26 || GameManager.Instance.lastSelectedLevel == 51 || GameManager.Instance.lastSelectedLevel == 76)
        {
            fromChapterStart = true;
        }

        // Resources path by chapter number; for example, chapter 2 loads levels/BackgroundImage3.
        // The prefab is instantiated only to borrow its Image sprite and is destroyed right after.
        string backgroundPrefabLocation = "levels/BackgroundImage" + (chapter + 1);

        GameObject backPrefab = Instantiate(Resources.Load(backgroundPrefabLocation, typeof(GameObject))) as GameObject;
        backgroundPanel.transform.GetComponent<Image>().sprite = backPrefab.GetComponent<Image>().sprite;
        Destroy(backPrefab);
        // The swirl decoration appears only in chapter 0.
        if (chapter == 0)
        {
            swirl.SetActive(true);
        }
        else
        {
            swirl.SetActive(false);
        }

        // Same borrow-and-destroy step for the chapter's wave sprite, for example
        // levels/WaveImage1 in chapter 0.
        string wavePrefabLocation = "levels/WaveImage" + (chapter + 1);

        GameObject wavePrefab = Instantiate(Resources.Load(wavePrefabLocation, typeof(GameObject))) as GameObject;
        waveObj.GetComponent<Image>().sprite = wavePrefab.GetComponent<Image>().sprite;
        Destroy(wavePrefab);

        // The chapter particle system is switched only when the chapter changed, none is active
        // yet, or the last level opened a chapter; otherwise the running system keeps playing
        // across levels. The loop turns off the first four entries, so the array needs at least
        // four, one per chapter. On help-screen levels the new system is left unplayed until the
        // help screen closes.
        if (chapter != lastPlayedChapter || activeParticleSystem == null || fromChapterStart)
        {
            for (int i = 0; i < 4; i++)
            {
                particlesSystems[i].gameObject.SetActive(false);
            }

            particlesSystems[chapter].gameObject.SetActive(true);
            activeParticleSystem = particlesSystems[chapter];
            if(!GameManager.Instance.levelsWithHelpScreen.Contains(GameManager.Instance.selectedLevel))
            {
                activeParticleSystem.Play();
            }

        }


        // Levels 1 to 3 hide the three boosters, and level 4 and up show them.
        if (GameManager.Instance.selectedLevel <= 3)
        {
            // Turn off snail, shield and skip
            snail.SetActive(false);
            shield.SetActive(false);
            skip.SetActive(false);
        }
        else
        {
            // Display bottom panel
            snail.SetActive(true);
            shield.SetActive(true);
            skip.SetActive(true);
        }

        // Once maxLevelAchieved is 100, the skip button is drawn at alpha 150 and its Button
        // component is disabled; resetLevelPanel repeats the same step.
        if (GameManager.Instance.maxLevelAchieved == 100)
        {
            if (skip.activeSelf)
            {
                skip.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                skip.GetComponent<Button>().enabled = false;
                foreach (Transform child in skip.transform)
                {
                    if (child.gameObject.name == "skip_image")
                    {
                        child.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                    }
                }
            }

        }

        currentLevel.text = GameManager.Instance.selectedLevel.ToString();

        assignStars();
        // The star row is hidden on levels 1 and 2 only. From level 3 on, each star is cleared
        // with unmarkStar and shown, so level 3 shows stars while still hiding the boosters.
        if (GameManager.Instance.selectedLevel < 3)
        {
            for (int i = 0; i < 3; i++)
            {
                stars[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                unmarkStar(i);
                stars[i].SetActive(true);
            }
        }

        // Timer levels get a fresh Spiky instance. Its child whose name contains body becomes the
        // shake target, and that body's children are picked by name fragment for the pupil, both
        // mouths and the shine.
        if (GameManager.Instance.timerEnabled)
        {
            spikyObj = Instantiate(Resources.Load("levels/Spiky", typeof(GameObject))) as GameObject;
            foreach (Transform child in spikyObj.transform)
            {
                if (child.gameObject.name.Contains("body"))
                {
                    spikyShakeObj = child.gameObject;
                    foreach (Transform grandChild in child)
                    {
                        if (grandChild.gameObject.name.Contains("pupil"))
                        {
                            spikyPupil = grandChild.gameObject;
                        }
                        // "mouth_1" also contains "mouth", so plain "mouth" matches only the
                        // other child, whatever the child order.
                        if (grandChild.gameObject.name.Contains("mouth") && !grandChild.gameObject.name.Contains("mouth_1"))
                        {
                            spikyMouth1 = grandChild.gameObject;
                        }
                        if (grandChild.gameObject.name.Contains("mouth_1"))
                        {
                            spikyMouth2 = grandChild.gameObject;
                        }
                        if (grandChild.gameObject.name.Contains("shine"))
                        {
                            spikyShineObj = grandChild.gameObject;
                        }
                    }
                }
            }

            timerPanel.active = true;

            // Lerp(0, 1, 1) is 1, so the timer ring starts full, and the label starts at
            // GameManager.Instance.maxTime.
            timerImage.fillAmount = Mathf.Lerp(0f, 1f, 1f);
            timerText.text = GameManager.Instance.maxTime.ToString();

            // worldPositionStays false keeps the prefab's local layout. As the last sibling, the
            // monster is drawn after the other children of that parent.
            spikyObj.transform.SetParent(transform.parent, false);
            spikyObj.transform.SetAsLastSibling(); // To bring it down
            spikyObj.SetActive(true);

            // Besides scaling x toward 1, these looping tweens act as repeating timers: iTween
            // calls oncomplete at the end of each loop, so moveSpikyPupil repeats on the long
            // cycle and spikyShine toggles on the short one. Update ends both with iTween.Stop
            // when time runs out.
            iTween.ScaleTo(spikyObj, iTween.Hash("x", 1f, "time", 4.5f, "delay", 1.5f, "oncomplete", "moveSpikyPupil", "oncompletetarget", this.gameObject, "looptype", "loop"));
            iTween.ScaleTo(spikyObj, iTween.Hash("x", 1f, "time", 0.2f, "delay", 0.5f, "oncomplete", "spikyShine", "oncompletetarget", this.gameObject, "looptype", "loop"));

        }

        // Starts a coroutine that yields frame by frame until a parent and a grandparent exist.
        StartCoroutine(waitForParentInit());

        // The LevelManager must be on the grandparent; Update, displayArcs, the booster buttons
        // and the reward code all read it.
        levelManager = transform.parent.parent.GetComponent<LevelManager>();

        // Levels in coolList borrow the two disappearing-monster sprites from the
        // DisappearingMonster prefab and hand them to the LevelManager, matching children by exact
        // name.
        if (GameManager.Instance.coolList.Contains(GameManager.Instance.selectedLevel))
        {
            string disappearImageLocation = "levels/DisappearingMonster";
            GameObject disappearingMonsterPrefab = Instantiate(Resources.Load(disappearImageLocation, typeof(GameObject))) as GameObject;
            foreach (Transform child in disappearingMonsterPrefab.transform)
            {
                if (child.gameObject.name == "disappearImage1")
                {
                    levelManager.cloudMonsterDisappear1 = child.GetComponent<Image>().sprite;
                }
                if (child.gameObject.name == "disappearImage2")
                {
                    levelManager.cloudMonsterDisappear2 = child.GetComponent<Image>().sprite;
                }
            }
        }

        if (GameManager.Instance.speedDiffList.Contains(GameManager.Instance.selectedLevel))
        {
        }

        // The wave moves in from y -600 over 0.8 s. When it arrives, invokeDisplayArcs schedules
        // displayArcs 0.2 s later.
        iTween.MoveFrom(waveObj, iTween.Hash("y", -600f, "time", 0.8f, "easetype", "linear", "oncomplete", "invokeDisplayArcs", "oncompletetarget", this.gameObject));
        // This looping 0.1 s tween calls displayMonsters after each loop while the wave rises,
        // revealing balls as the wave passes them. displayArcs ends it with iTween.Stop on the
        // wave.
        iTween.ScaleTo(waveObj, iTween.Hash("x", 1f, "time", 0.1f, "looptype", "loop", "oncomplete", "displayMonsters", "oncompletetarget", this.gameObject));

        // From here on, Update starts polling for this level.
        objAttached = true;

    }

    /// <summary>
    /// Yields once per frame until this object has both a parent and a grandparent, then ends.
    /// </summary>
    IEnumerator waitForParentInit()
    {
        while (transform.parent == null || transform.parent.parent == null)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Runs displayMonsters after 0.1 s.
    /// </summary>
    void invokeDisplayMonsters()
    {
        Invoke("displayMonsters", 0.1f);
    }

    /// <summary>
    /// Reveals the hidden BallObject children of at most one red_pend object per call, choosing one
    /// the wave has already passed.
    /// </summary>
    void displayMonsters()
    {
        GameObject obj = transform.parent.gameObject;

        foreach (Transform child in obj.transform)
        {
            if (child.gameObject.name.Contains("red_pend") && !monsterActivated)
            {                
                // A red_pend object qualifies once the wave's anchored y is more than 50 above its
                // own. With the wave at 300 and the object at 240, 300 > 290 passes; an object at
                // 260 needs the wave above 310.
                if (waveObj.GetComponent<RectTransform>().anchoredPosition.y > child.GetComponent<RectTransform>().anchoredPosition.y + 50)
                {
               
                    foreach (Transform grandChild in child)
                    {
                        if (grandChild.gameObject.name.Contains("BallObject") && !grandChild.gameObject.activeSelf)
                        {
                            grandChild.gameObject.SetActive(true);
                            monsterActivated = true;
                        }
                    }
                }
            }
        }

        monsterActivated = false;

    }

    void invokeDisplayArcs()
    {
        Invoke("displayArcs", 0.2f);

    }

    /// <summary>
    /// Runs 0.2 s after the wave lands. It stops every tween on the wave, ending the
    /// displayMonsters loop, keeps the wave visible only in chapter 0, activates every child of
    /// each red_pend object and each StarPoints object, and records the level start time.
    /// </summary>
    void displayArcs()
    {
        iTween.Stop(waveObj);
        int chapter = (GameManager.Instance.selectedLevel - 1) / 25;

        if (chapter == 0)
        {
            waveObj.SetActive(true);
        }
        else
        {
            waveObj.SetActive(false);
        }

        GameObject obj = transform.parent.gameObject;
        foreach (Transform child in obj.transform)
        {
            if (child.gameObject.name.Contains("red_pend"))
            {
                foreach (Transform grandChild in child)
                {
                    grandChild.gameObject.SetActive(true);
                }
            }
            if (child.gameObject.name.Contains("StarPoints"))
            {
                child.gameObject.SetActive(true);
            }
        }
        levelManager.startTime = Time.time;

        // Levels without a help screen start the countdown here. Help-screen levels start it here
        // only if the help screen was already closed; otherwise setHelpScreenClosed does it.
        if (!GameManager.Instance.levelsWithHelpScreen.Contains(GameManager.Instance.selectedLevel) || helpScreenClosed)
        {
            if (GameManager.Instance.timerEnabled)
            {
                timerStart = true;
            }
            levelManager.startTime = Time.time;
        }
    }

    /// <summary>
    /// Hides what displayArcs shows, using the same name matches.
    /// </summary>
    void hideMonstersAndArcs()
    {
        GameObject obj = transform.parent.gameObject;

        foreach (Transform child in obj.transform)
        {
            if (child.gameObject.name.Contains("red_pend"))
            {
                foreach (Transform grandChild in child)
                {
                    grandChild.gameObject.SetActive(false);
                }
            }
            if (child.gameObject.name.Contains("StarPoints"))
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by the short looping tween set up in initiateStart; alternates the shine overlay.
    /// </summary>
    void spikyShine()
    {
        if (spikyShining)
        {
            spikyShineObj.SetActive(false);
            spikyShining = false;
        }
        else
        {
            spikyShineObj.SetActive(true);
            spikyShining = true;
        }
    }

    /// <summary>
    /// Drops the pupil to y -25 over 1 s when time runs out.
    /// </summary>
    void moveSpikyPupilDown()
    {
        if (spikyPupil)
        {
            iTween.MoveTo(spikyPupil, iTween.Hash("y", -25, "time", 1f));
        }
    }

    /// <summary>
    /// One look-around cycle per loop of the long tween. The monster dips to spikyDownDistance, the
    /// pupil moves to x 12 after 1 s and back to -4 after 2 s, and the monster rises to y 150 after
    /// 3 s. The eight mouth swaps, 0.25 s apart over the first 2 s, are an even count, so the same
    /// mouth is visible afterwards as before.
    /// </summary>
    void moveSpikyPupil()
    {

        if (spikyObj && spikyPupil)
        {
            iTween.MoveTo(spikyObj, iTween.Hash("y", spikyDownDistance, "time", 1f, "easetype", "easeOutExpo"));
            iTween.MoveTo(spikyPupil, iTween.Hash("x", 12, "time", 1f, "delay", 1f));
            iTween.MoveTo(spikyPupil, iTween.Hash("x", -4, "time", 1f, "delay", 2f));
            iTween.MoveTo(spikyObj, iTween.Hash("y", 150, "time", 1f, "delay", 3f, "easetype", "easeOutExpo"));
            Invoke("changeSpikyMouth", 0.25f);
            Invoke("changeSpikyMouth", 0.5f);
            Invoke("changeSpikyMouth", 0.75f);
            Invoke("changeSpikyMouth", 1f);
            Invoke("changeSpikyMouth", 1.25f);
            Invoke("changeSpikyMouth", 1.5f);
            Invoke("changeSpikyMouth", 1.75f);
            Invoke("changeSpikyMouth", 2f);
        }
    }

    /// <summary>
    /// Swaps which mouth is visible and flips spikyMouth1Set. It does nothing when either mouth is
    /// unset or destroyed, since such a Unity object compares false.
    /// </summary>
    void changeSpikyMouth()
    {
        if (spikyMouth1Set && spikyMouth2 && spikyMouth1)
        {
            spikyMouth2.SetActive(true);
            spikyMouth1.SetActive(false);
            spikyMouth1Set = false;
        }
        else if (spikyMouth2 && spikyMouth1)
        {   
            spikyMouth2.SetActive(false);
            spikyMouth1.SetActive(true);
            spikyMouth1Set = true;
        }
    }

    /// <summary>
    /// Entry point at the end of a level. Both branches move level objects under this panel and
    /// open gameOverPanel with a scale-in from 0.2. Success hides the backdrop and waits 0.7 s
    /// before showGameOverPanel; failure only darkens the backdrop and waits 0.2 s.
    /// </summary>
    public void showGameOverEffects()
    {
        bool success = GameManager.Instance.isSuccess;

        if(activeParticleSystem != null){
            activeParticleSystem.Stop();
        }

        if (success)
        {
            // A local LevelManager read fresh from the grandparent, separate from the field of the
            // same name.
            LevelManager levelManager = transform.parent.parent.GetComponent<LevelManager>();

            levelManager.soundPlayer.playSuccessSound();

            // newLevelScore and oldLevelScore feed the count-up and the new-record choice in
            // activateBottomPanel.
            score = GameManager.Instance.newLevelScore;

            oldScore = GameManager.Instance.oldLevelScore;

            gameOverPanelBack.SetActive(false);
            gameOverPanelBack.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            setGameOverAsLastSibling();
            gameOverPanel.SetActive(true);
            iTween.ScaleFrom(successGameOverPanel, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.6f, "easetype", "linear"));
            Invoke("showGameOverPanel", 0.7f);

        }
        else
        {
            // The failure backdrop is dark grey at alpha 100 out of 255, so the level stays
            // visible behind it.
            gameOverPanelBack.GetComponent<Image>().color = new Color32(22, 22, 22, 100);
            setGameOverAsLastSibling();
            gameOverPanel.SetActive(true);
            iTween.ScaleFrom(failGameOverPanel, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.4f, "easetype", "linear"));
            Invoke("showGameOverPanel", 0.2f);
        }
    }

    /// <summary>
    /// Removes the legacy EllipsoidParticleEmitter from each child of confetti, which must be
    /// assigned before this runs.
    /// </summary>
    void destroyConfetti()
    {
        foreach (Transform child in confetti.transform)
        {
            EllipsoidParticleEmitter particleEmitter = child.GetComponent<EllipsoidParticleEmitter>();
            Destroy(particleEmitter);
        }
    }

    /// <summary>
    /// Moves every level object whose name matches the four fragments under this panel, then puts
    /// gameOverPanel last so it draws over them. They are collected first because reparenting
    /// inside the loop would change the parent's child list while it is being enumerated. SetParent
    /// without a second argument keeps their world positions.
    /// </summary>
    public void setGameOverAsLastSibling()
    {
        List<Transform> objectsToMove = new List<Transform>();
        GameObject obj = transform.parent.gameObject;
        foreach (Transform child in obj.transform)
        {
            if (child.gameObject.name.Contains("red_pend") || child.gameObject.name.Contains("StarPoints_Panel") || child.gameObject.name.Contains("fish") || child.gameObject.name.Contains("Spiky"))
            {
                objectsToMove.Add(child);
            }
        }
        foreach (Transform child in objectsToMove)
        {
            child.SetParent(transform);
        }
        gameOverPanel.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Runs after the scale-in. It marks the game over panel as shown for homePressed and
    /// mapPressed, schedules the tube and bubble effects 0.7 s later on success, and fills the
    /// success or failure sub-panel. It then shows the backdrop, shows the shine only on success,
    /// and hides the bottom buttons.
    /// </summary>
    public void showGameOverPanel()
    {
        gameOverPanelDisplayed = true;
        bool success = GameManager.Instance.isSuccess;

        if (success)
        {
            base.Invoke("gameOverEffects", 0.7f);
        }
        
        activateSuccessFailPanel(success, false);

        gameOverPanelBack.SetActive(true);
        if (success)
        {
            successShineImage.SetActive(true);
        }
        else
        {
            successShineImage.SetActive(false);
        }

        bottomPanel.SetActive(false);
    }




    /// <summary>
    /// Saves a screenshot under the fixed name GameOverScreenshot.png.
    /// </summary>
    void captureScreen()
    {
        Application.CaptureScreenshot("GameOverScreenshot.png");
    }


    /// <summary>
    /// Shows an ErrorPanel prefab with the given message under this panel's parent. Unlike the
    /// alert panels, it leaves Time.timeScale alone.
    /// </summary>
    void loadErrorPanel(string msg)
    {
        GameObject errorPanelPrefab = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        if (errorPanelPrefab == null)
        {
            Debug.Log("errorPanel NOT created");
        }
        else
        {
            errorPanelPrefab.SendMessage("TheStart", msg);
            errorPanelPrefab.transform.SetParent(transform.parent, false);
        }
    }

    /// <summary>
    /// Snail booster button. Before any ball is clicked, it refuses with an error when any ball is
    /// already at speed 0.5 or lower. Otherwise it opens the SNAIL alert if the player owns snails,
    /// or the snail shop if not. After a click it shows the SNAIL_DISABLED alert instead.
    /// </summary>
    public void snailPressed()
    {
        GameManager.Instance.playButtonClick();
        if (!GameManager.Instance.oneBallClicked)
        {
            foreach (GameObject ballObj in levelManager.balls)
            {
                BallController ballController = ballObj.GetComponent<BallController>();

                // Checked per ball with a return on the first hit, so one slow ball blocks the
                // snail for all; a speed of exactly 0.5 already counts.
                if (ballController.speed <= 0.5f)
                {
                    string message = "A snail cannot be applied since the bubble monsters have reached their minimum speed.";
                    loadErrorPanel(message);
                    return;
                }

            }

            // snails is the StoreInventory item id, also used by the Update label and the snail
            // reward.
            int snailCount = StoreInventory.GetItemBalance("snails");
            if (snailCount > 0)
            {
                GameManager.Instance.playButtonClick();

                GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
                if (alertPanelPrefab != null)
                {
                    alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.SNAIL);
                    alertPanelPrefab.transform.SetParent(transform.parent, false);
                    Time.timeScale = 0;
                }
            }
            else
            {
                Utility utility = new Utility();
                utility.showShoppingPanel(_Enums.ShopCategorySelected.SNAILS);
            }


        }
        else
        {
            GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
            if (alertPanelPrefab != null)
            {
                alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.SNAIL_DISABLED);
                alertPanelPrefab.transform.SetParent(transform.parent, false);
                Time.timeScale = 0;
            }
        }
    }



    /// <summary>
    /// Shield booster button. It acts only while at least one ball is unclicked, opening the
    /// SHIELD_ENABLED alert when the boosters balance is above zero and the shield shop otherwise.
    /// With every ball clicked, it only plays the click.
    /// </summary>
    public void shieldPressed()
    {
        GameManager.Instance.playButtonClick();
        bool ballsAvailable = false;

        LevelManager levManager = transform.parent.parent.GetComponent<LevelManager>();

        foreach (GameObject ballObj in levManager.balls)
        {
            BallController ballController = ballObj.GetComponent<BallController>();
            if (!ballController.ballClicked)
            {
                ballsAvailable = true;
            }
        }

        if (ballsAvailable)
        {
            // The shield item id is boosters, also used for the shield label and the shield
            // reward.
            int shieldCount = StoreInventory.GetItemBalance("boosters");
            if (shieldCount > 0)
            {
                GameManager.Instance.playButtonClick();

                GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
                if (alertPanelPrefab != null)
                {
                    alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.SHIELD_ENABLED);
                    alertPanelPrefab.transform.SetParent(transform.parent, false);
                    Time.timeScale = 0;
                }
            }
            else
            {
                Utility utility = new Utility();
                utility.showShoppingPanel(_Enums.ShopCategorySelected.SHIELDS);
            }

        }
    }

    /// <summary>
    /// Sets isHidden on the game over animator and deactivates every child of the GameOverNewPanel
    /// child. Without that child, subPanel stays null and the second loop throws.
    /// </summary>
    public void hideGameOverPanel()
    {
        Transform subPanel = null;
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "GameOverNewPanel")
            {
                subPanel = child;
            }
        }
        gameOverPanelAnim.SetBool("isHidden", true);

        foreach (Transform child in subPanel)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The four shine helpers below only switch shine1 or shine2 on or off.
    /// </summary>
    void enableShine1()
    {
        shine1.SetActive(true);
    }

    void disableShine1()
    {
        shine1.SetActive(false);
    }

    void enableShine2()
    {
        shine2.SetActive(true);
    }

    void disableShine2()
    {
        shine2.SetActive(false);
    }

    /// <summary>
    /// Celebration played 0.7 s after the success panel. Each tube pulses three times: 0.2 s moving
    /// out and stretching to 1.15 by 1.2, then 0.2 s back. tube1 is mirrored through its negative x
    /// scale. Both bubble columns rise to y 300 in 1 s, fade out, jump back to y 0, and repeat
    /// once.
    /// </summary>
    void gameOverEffects()
    {
        tube1.SetActive(true);
        tube2.SetActive(true);
        iTween.MoveTo(tube1, iTween.Hash("x", -133, "y", 300, "time", 0.2f));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1.15f, "y", 1.2f, "time", 0.2f));
        iTween.MoveTo(tube1, iTween.Hash("x", -125, "y", 295, "time", 0.2f, "delay", 0.2, "islocal", true));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1f, "y", 1f, "time", 0.2f, "delay", 0.2));

        iTween.MoveTo(tube1, iTween.Hash("x", -133, "y", 300, "time", 0.2f, "delay", 0.4f, "islocal", true));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1.15f, "y", 1.2f, "time", 0.2f, "delay", 0.4));
        iTween.MoveTo(tube1, iTween.Hash("x", -125, "y", 295, "time", 0.2f, "delay", 0.6, "islocal", true));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1f, "y", 1f, "time", 0.2f, "delay", 0.6));

        iTween.MoveTo(tube1, iTween.Hash("x", -133, "y", 300, "time", 0.2f, "delay", 0.8f, "islocal", true));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1.15f, "y", 1.2f, "time", 0.2f, "delay", 0.8));
        iTween.MoveTo(tube1, iTween.Hash("x", -125, "y", 295, "time", 0.2f, "delay", 1f, "islocal", true));
        iTween.ScaleTo(tube1, iTween.Hash("x", -1f, "y", 1f, "time", 0.2f, "delay", 1));



        iTween.MoveTo(tube2, iTween.Hash("x", 133, "y", 297, "time", 0.2f));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1.15f, "y", 1.2f, "time", 0.2f));
        iTween.MoveTo(tube2, iTween.Hash("x", 128, "y", 292, "time", 0.2f, "delay", 0.2, "islocal", true));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "delay", 0.2));

        iTween.MoveTo(tube2, iTween.Hash("x", 133, "y", 297, "time", 0.2f, "delay", 0.4f, "islocal", true));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1.15f, "y", 1.2f, "time", 0.2f, "delay", 0.4));
        iTween.MoveTo(tube2, iTween.Hash("x", 128, "y", 292, "time", 0.2f, "delay", 0.6, "islocal", true));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "delay", 0.6));

        iTween.MoveTo(tube2, iTween.Hash("x", 133, "y", 297, "time", 0.2f, "delay", 0.8f, "islocal", true));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1.15f, "y", 1.2f, "time", 0.2f, "delay", 0.8));
        iTween.MoveTo(tube2, iTween.Hash("x", 128, "y", 292, "time", 0.2f, "delay", 1f, "islocal", true));
        iTween.ScaleTo(tube2, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "delay", 1));

        bubblesLeft.SetActive(true);
        bubblesRight.SetActive(true);

        iTween.MoveTo(bubblesLeft, iTween.Hash("y", 300f, "time", 1f, "easetype", "linear"));
        iTween.ColorTo(bubblesLeft, iTween.Hash("a", 0, "time", 0.1f, "delay", 1f));
        iTween.MoveTo(bubblesLeft, iTween.Hash("y", 0f, "time", 0.1f, "delay", 1.1f, "easetype", "linear"));
        iTween.ColorTo(bubblesLeft, iTween.Hash("a", 255, "time", 0.1f, "delay", 1.2f));
        iTween.MoveTo(bubblesLeft, iTween.Hash("y", 300f, "time", 1f, "delay", 1.3f, "easetype", "linear"));
        iTween.ColorTo(bubblesLeft, iTween.Hash("a", 0, "time", 0.1f, "delay", 2.3f));
        iTween.MoveTo(bubblesLeft, iTween.Hash("y", 0f, "time", 0.1f, "delay", 2.4f, "easetype", "linear"));

        iTween.MoveTo(bubblesRight, iTween.Hash("y", 300f, "time", 1f, "easetype", "linear"));
        iTween.ColorTo(bubblesRight, iTween.Hash("a", 0, "time", 0.1f, "delay", 1f));
        iTween.MoveTo(bubblesRight, iTween.Hash("y", 0f, "time", 0.1f, "delay", 1.1f, "easetype", "linear"));
        iTween.ColorTo(bubblesRight, iTween.Hash("a", 255, "time", 0.1f, "delay", 1.2f));
        iTween.MoveTo(bubblesRight, iTween.Hash("y", 300f, "time", 1f, "delay", 1.3f, "easetype", "linear"));
        iTween.ColorTo(bubblesRight, iTween.Hash("a", 0, "time", 0.1f, "delay", 2.3f));
        iTween.MoveTo(bubblesRight, iTween.Hash("y", 0f, "time", 0.1f, "delay", 2.4f, "easetype", "linear"));
    }

    /// <summary>
    /// Counts the score and time labels up from the values already displayed to score and timeTaken
    /// over duration seconds, then writes the exact final values. It does nothing unless both Text
    /// fields are set. Because it advances by Time.deltaTime, it stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator updateScoreDisplay()
    {

        if (scoreText && timeText)
        {
            int start = displayedScore;
            int startTime = displayedTime;

            for (float timer = 0; timer < duration; timer += Time.deltaTime)
            {
                float progress = timer / duration;

                // Tween value
                displayedScore = (int)Mathf.Lerp(start, score, progress);
                displayedTime = (int)Mathf.Lerp(startTime, timeTaken, progress);
                scoreText.text = string.Empty + displayedScore;
                // Times are written without zero padding: 65 s shows as 1:5, and 3725 s as 1:2:5,
                // because the hour field appears only from one hour up.
                TimeSpan fromSeconds = TimeSpan.FromSeconds(displayedTime);
                string timeStr;
                if (fromSeconds.Hours > 0)
                {
                    timeStr = fromSeconds.Hours + ":" + fromSeconds.Minutes + ":" + fromSeconds.Seconds;
                }
                else
                {
                    timeStr = "" + fromSeconds.Minutes + ":" + fromSeconds.Seconds;
                }

                timeText.text = timeStr;

                yield return null;
            }

            // Snaps to the exact values, since the truncating cast in the loop can stop short of
            // them.
            displayedScore = score;
            scoreText.text = string.Empty + score;
            TimeSpan fromSecond = TimeSpan.FromSeconds(timeTaken);
            string timeStr2;
            if (fromSecond.Hours > 0)
            {
                timeStr2 = fromSecond.Hours + ":" + fromSecond.Minutes + ":" + fromSecond.Seconds;
            }
            else
            {
                timeStr2 = "" + fromSecond.Minutes + ":" + fromSecond.Seconds;
            }

            timeText.text = timeStr2;
        }
    }

    /// <summary>
    /// Shows the video share panel's parent only when GameManager holds a thumbnail.
    /// </summary>
    void activateVideoPanel()
    {
        bool videoAvailable = false;
        if (GameManager.Instance.videoThumbnail != null)
        {
            videoAvailable = true;
        }


        if (!videoAvailable)
        {
            videoPanelShareObj.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            videoPanelShareObj.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the time panel, takes its first Text as timeText, and starts the count-up 0.1 s later
    /// through enableScoreText.
    /// </summary>
    void activateTimePanel()
    {
        timePanel.SetActive(true);
        timeText = timePanel.GetComponentInChildren<Text>();

        Invoke("enableScoreText", 0.1f);

    }

    /// <summary>
    /// Shows the score panel and takes its first Text as scoreText, which updateScoreDisplay needs.
    /// </summary>
    void activateScorePanel()
    {
        scorePanel.SetActive(true);
        scoreText = scorePanel.GetComponentInChildren<Text>();

    }

    /// <summary>
    /// Runs 0.8 s after the success panel fills. It decides the reward, picks the record message or
    /// the launch message, then shows either the bouncing crown or the rewards panel and credits
    /// the reward through StoreInventory. Items are credited each time this runs.
    /// </summary>
    void activateBottomPanel()
    {
        {
            // A reward exists only when this run earned more stars than the stored best; equal or
            // fewer means none.
            if (levelManager.starsTaken <= GameManager.Instance.oldStars)
            {
                rewardAvailable = false;
            }
            else
            {
                rewardAvailable = true;

                rewardType = _Enums.RewardCategory.COINS;

                // Coin amounts: improving on an earlier star count gives 10, while a first star
                // result gives 40 for three stars, 20 for two and 10 for one. For example,
                // oldStars 1 with starsTaken 3 gives 10, and oldStars 0 with starsTaken 2 gives
                // 20.
                if (GameManager.Instance.oldStars > 0)
                {
                    if (levelManager.starsTaken > 2)
                    {
                        coinsToBeRewarded = 10;
                    }
                    else
                    {
                        coinsToBeRewarded = 10;
                    }
                }
                else
                {
                    if (levelManager.starsTaken > 2)
                    {
                        coinsToBeRewarded = 40;
                    }
                    else if (levelManager.starsTaken > 1)
                    {
                        coinsToBeRewarded = 20;
                    }
                    else
                    {
                        coinsToBeRewarded = 10;
                    }
                }
                // With no earlier score, levels in the snail, shield or skip reward lists swap the
                // coins for that item. The checks run in that order and the last match wins, so
                // skip beats shield, which beats snail.
                if (oldScore <= 0)
                {
                    if (GameManager.Instance.snailRewardLevels.Contains(GameManager.Instance.selectedLevel))
                    {
                        rewardAvailable = true;
                        rewardType = _Enums.RewardCategory.SNAIL;
                    }
                    if (GameManager.Instance.shieldRewardLevels.Contains(GameManager.Instance.selectedLevel))
                    {
                        rewardAvailable = true;
                        rewardType = _Enums.RewardCategory.SHIELD;
                    }
                    if (GameManager.Instance.skipRewardLevels.Contains(GameManager.Instance.selectedLevel))
                    {
                        rewardAvailable = true;
                        rewardType = _Enums.RewardCategory.SKIP;
                    }
                }

            }


            // Outside the launch sequence, a score above oldScore shows the new-record image;
            // anything else shows the text panel with oldScore in its RecordValue child.
            if (!GameManager.Instance.launch)
            {
                if (score > oldScore)
                {
                    bottomImagePanel.SetActive(true);
                    bottomTextPanel.SetActive(false);
                }
                else
                {
                    foreach (Transform child in bottomTextPanel.transform)
                    {
                        if (child.gameObject.name.Contains("RecordValue"))
                        {
                            Text text = child.GetComponent<Text>();
                            text.text = oldScore.ToString();
                        }
                    }
                    bottomTextPanel.SetActive(true);
                    bottomImagePanel.SetActive(false);
                }
            }
            else
            {
                // During the launch sequence, levels 1, 2 and 3 each get their own message; other
                // levels keep the empty text set by resetObjects.
                textPanelLaunchObj.SetActive(true);
                GameObject textChildGameObj = textPanelLaunchObj.transform.GetChild(0).gameObject;
                Text textChild = textChildGameObj.GetComponent<Text>();
                if (GameManager.Instance.selectedLevel == 1)
                {
                    textChild.text = "Well Done!";
                }
                else if (GameManager.Instance.selectedLevel == 2)
                {
                    textChild.text = "Superb!";
                }
                else if (GameManager.Instance.selectedLevel == 3)
                {
                    textChild.text = "Congratulations!\nYou are all set!";
                    // The launch sequence ends after level 3; saved, so the next start shows the menu.
                    GameManager.Instance.launch = false;
                    GameManager.Save();
                }

            }
        }
        // With no reward, the top crown bobs. With a reward, every rewards-panel child is hidden,
        // then the background, the right crown and the one child matching rewardType are shown.
        // The panel itself appears 0.6 s later through moveRightCrown and setRewardsPanelActive.
        if (!rewardAvailable)
        {
            rewardsPanel.SetActive(false);
            topCrown.SetActive(true);
            moveTopCrown();
        }
        else
        {
            topCrown.SetActive(false);
            foreach (Transform child in rewardsPanel.transform)
            {
                child.gameObject.SetActive(false);
                if (child.gameObject.name.Contains("BackgroundImage"))
                {
                    child.gameObject.SetActive(true);
                }
                if (child.gameObject.name.Contains("crown_right"))
                {
                    child.gameObject.SetActive(true);
                    rightCrownObj = child.gameObject;
                    Invoke("moveRightCrown", 0.5f);
                }

                if (child.gameObject.name.Contains("reward_coins"))
                {
                    if (rewardType == _Enums.RewardCategory.COINS)
                    {
                        Text text = child.GetComponentInChildren<Text>();
                        text.text = "+" + coinsToBeRewarded.ToString();
                        // The amount is shown either way, but coins are credited only while the
                        // store is initialized; the item rewards below follow the same rule.
                        if (GameManager.Instance.storeInitialized)
                        {
                            // Set reward for max stars achieved
                            StoreInventory.GiveItem("jhulo_coins", coinsToBeRewarded);
                        }
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                if (child.gameObject.name.Contains("reward_snail"))
                {
                    if (rewardType == _Enums.RewardCategory.SNAIL)
                    {
                        child.gameObject.SetActive(true);
                        if (GameManager.Instance.storeInitialized)
                        {
                            // Set reward for max stars achieved
                            StoreInventory.GiveItem("snails", 1);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                if (child.gameObject.name.Contains("reward_shield"))
                {
                    if (rewardType == _Enums.RewardCategory.SHIELD)
                    {
                        child.gameObject.SetActive(true);
                        if (GameManager.Instance.storeInitialized)
                        {
                            StoreInventory.GiveItem("boosters", 1);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }


                if (child.gameObject.name.Contains("reward_skip"))
                {
                    if (rewardType == _Enums.RewardCategory.SKIP)
                    {
                        child.gameObject.SetActive(true);
                        if (GameManager.Instance.storeInitialized)
                        {
                            StoreInventory.GiveItem("skips", 1);
                        }
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Bobs the crown between y 105 and 97 twice within 0.8 s.
    /// </summary>
    void moveTopCrown()
    {
        iTween.MoveTo(topCrown, iTween.Hash("y", 105f, "time", 0.2f));
        iTween.MoveTo(topCrown, iTween.Hash("y", 97f, "time", 0.2f, "delay", 0.2));
        iTween.MoveTo(topCrown, iTween.Hash("y", 105f, "time", 0.2f, "delay", 0.4));
        iTween.MoveTo(topCrown, iTween.Hash("y", 97f, "time", 0.2f, "delay", 0.6));


    }

    /// <summary>
    /// Delays the rewards panel by a further 0.1 s.
    /// </summary>
    void moveRightCrown()
    {
        Invoke("setRewardsPanelActive", 0.1f);
    }

    /// <summary>
    /// Shows the rewards panel, then rocks the right crown between -33 and -17 degrees every 0.2 s
    /// from 0.6 s on, settling at -25 at 2 s.
    /// </summary>
    void setRewardsPanelActive()
    {
        rewardsPanel.SetActive(true);
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -33, "time", 0.2f, "delay", 0.6));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -17, "time", 0.2f, "delay", 0.8f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -33, "time", 0.2f, "delay", 1f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -17, "time", 0.2f, "delay", 1.2f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -33, "time", 0.2f, "delay", 1.4f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -17, "time", 0.2f, "delay", 1.6f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -33, "time", 0.2f, "delay", 1.8f));
        iTween.RotateTo(rightCrownObj, iTween.Hash("z", -25, "time", 0.2f, "delay", 2f));
    }

    /// <summary>
    /// Plays the particle system on the first child of the given transform, which must have one.
    /// </summary>
    void createStarEffect(Transform objChild)
    {
        GameObject particleChild = objChild.GetChild(0).gameObject;

        ParticleSystem ps = particleChild.GetComponent<ParticleSystem>();


        ps.Play();
    }

    /// <summary>
    /// Fills the GameOverNewPanel child. On success, SuccessPanelWithRecord is shown and its
    /// GameOverManager's Start1 is called; on failure, FailurePanel is shown. On success the stars
    /// then animate in, the time and score panels open, and activateBottomPanel follows 0.8 s
    /// later.
    /// </summary>
    void activateSuccessFailPanel(bool success, bool videoAvailable)
    {
        Transform subPanel = null;
        GameOverManager gameOverManager = null;
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "GameOverNewPanel")
            {
                subPanel = child;
                gameOverManager = subPanel.GetComponent<GameOverManager>();
            }
        }
        if (subPanel)
        {
            foreach (Transform child in subPanel)
            {
                if (child.gameObject.name == "SuccessPanelWithRecord")
                {
                    if (success)
                    {
                        child.gameObject.SetActive(true);
                        gameOverManager.Start1();
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }


                    // Launch mode shows the launch text and options and hides the normal ones.
                    // Otherwise the launch objects are hidden and the normal options shown, with
                    // textPanelObj left as it was.
                    if (GameManager.Instance.launch)
                    {
                        textPanelLaunchObj.SetActive(true);
                        optionsLaunchObj.SetActive(true);

                        textPanelObj.SetActive(false);
                        optionsObj.SetActive(false);
                    }
                    else
                    {
                        textPanelLaunchObj.SetActive(false);
                        optionsLaunchObj.SetActive(false);

                        optionsObj.SetActive(true);
                    }

                    if (success && child.gameObject.active)
                    {
                        foreach (Transform grandChild in child)
                        {
                            if (grandChild.gameObject.name == "Stars" && grandChild.gameObject.activeSelf)
                            {
                                foreach (Transform greatGrandChild in grandChild)
                                {
                                    if (greatGrandChild.gameObject.name == "Score")
                                    {
                                        Text levelMessage = greatGrandChild.gameObject.GetComponent<Text>();
                                        levelMessage.text = "Level " + GameManager.Instance.selectedLevel
                                        + " complete!";

                                    }
                                    if (greatGrandChild.name == "star1")
                                    {

                                        // The 0.1 s ScaleTo to 1 is a lead-in whose oncomplete
                                        // calls scaleFirst with the star itself as parameter.
                                        // star1 always fills, star2 follows 0.3 s later if
                                        // starsTaken > 1, and star3 follows 0.6 s later if
                                        // starsTaken > 2; stars not earned get emptyStar instead.
                                        iTween.ScaleTo(greatGrandChild.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f, "oncomplete", "scaleFirst", "oncompletetarget", this.gameObject, "oncompleteparams", greatGrandChild.gameObject, "easetype", "easeOutExpo"));
                                    }

                                    if (greatGrandChild.name == "star2")
                                    {
                                        if (levelManager.starsTaken > 1)
                                        {
                                            iTween.ScaleTo(greatGrandChild.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f, "delay", 0.3f, "oncomplete", "scaleFirst", "oncompletetarget", this.gameObject, "oncompleteparams", greatGrandChild.gameObject, "easetype", "easeOutExpo"));
                                        }
                                        else
                                        {
                                            greatGrandChild.gameObject.GetComponent<Image>().sprite = emptyStar;
                                        }
                                    }
                                    if (greatGrandChild.name == "star3")
                                    {
                                        if (levelManager.starsTaken > 2)
                                        {
                                            iTween.ScaleTo(greatGrandChild.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f, "delay", 0.6f, "oncomplete", "scaleFirst", "oncompletetarget", this.gameObject, "oncompleteparams", greatGrandChild.gameObject, "easetype", "easeOutExpo"));
                                        }
                                        else
                                        {
                                            greatGrandChild.gameObject.GetComponent<Image>().sprite = emptyStar;
                                        }
                                    }
                                }
                            }
                        }

                        // The time panel opens first and schedules the count-up; the score panel
                        // must have set scoreText within that 0.1 s for the count-up to run.
                        activateTimePanel();
                        activateScorePanel();
                        Invoke("activateBottomPanel", 0.8f);
                    }
                }

                if (child.gameObject.name == "FailurePanel")
                {
                    if (!success)
                    {
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Reads the level time and computes scoreUpdateBy as whole score per second (500 over 40 s
    /// gives 12). It skips that step when the time is zero, which avoids dividing by zero, then
    /// starts the count-up.
    /// </summary>
    public void enableScoreText()
    {
        timeTaken = GameManager.Instance.timeTakenForLevel;
        if (timeTaken > 0)
        {
            scoreUpdateBy = score / timeTaken;
        }
        StartCoroutine(updateScoreDisplay());
    }

    /// <summary>
    /// Called by each star's lead-in tween. It sets the full star sprite, pops the star in from
    /// twice its size with easeOutBack, and plays the star particle system whose index matches the
    /// star's name.
    /// </summary>
    void scaleFirst(GameObject go)
    {
        go.GetComponent<Image>().sprite = fullStar;
        iTween.ScaleFrom(go, iTween.Hash("x", 2f, "y", 2f, "time", 0.3f, "easetype", "easeOutBack"));
        if (go.name == "star1")
        {
            starParticlesSystems[0].Play();
        }
        if (go.name == "star2")
        {
            starParticlesSystems[1].Play();
        }
        if (go.name == "star3")
        {
            starParticlesSystems[2].Play();
        }
    }

    /// <summary>
    /// Loads PLAYSCENE with LoadSceneMode.Single, which replaces every loaded scene.
    /// </summary>
    public void LoadScene()
    {
        GameManager.Instance.playButtonClick();
        int level = GameManager.Instance.selectedLevel;
        if (level > 50)
        {
            int availableLevels = 1;
            if (availableLevels <= 0)
            {
                GameObject loadLevelItemStore = Instantiate(Resources.Load("levels/PurchaseLevelsPanel", typeof(GameObject))) as GameObject;
                loadLevelItemStore.transform.SetParent(transform, false);
            }
            else
            {
                SceneManager.LoadScene("PLAYSCENE", LoadSceneMode.Single);
            }
        }
        else
        {
            SceneManager.LoadScene("PLAYSCENE", LoadSceneMode.Single);
        }
    }

    /// <summary>
    /// Closes the shield help screen. It slides the screen to x -600, hides the blocking panel and
    /// returns it under this panel, and marks the help as closed so the next Update enters shield
    /// selection.
    /// </summary>
    public void panelTouched()
    {
        iTween.MoveTo(shieldHelpScreen, iTween.Hash("x", -600, "time", 0.5f, "easetype", "spring"));
        blockClickPanelObj.SetActive(false);
        blockClickPanelObj.transform.SetParent(transform, false);
        shieldHelpScreenClosed = true;
        shieldHelpScreenDisplayed = false;
    }



    // Update is called once per frame

    void Update()
    {
        // Nothing runs until initiateStart has set levelManager and objAttached. resetObjects
        // clears levelManager, so polling stops during a reset.
        if (levelManager != null && objAttached)
        {
            // Each inventory label is rewritten only when its balance changes; a balance of zero
            // or less shows + instead of a number.
            if (GameManager.Instance.storeInitialized)
            {
                int snailCount = StoreInventory.GetItemBalance("snails");
                if (prevSnailAvailCount != snailCount)
                {
                    if (snailCount > 0)
                    {
                        snailsAvailable.text = snailCount.ToString();
                    }
                    else
                    {
                        snailsAvailable.text = "+";
                    }
                    prevSnailAvailCount = snailCount;
                }

                int shieldCount = StoreInventory.GetItemBalance("boosters");
                if (prevShieldAvailCount != shieldCount)
                {
                    if (shieldCount > 0)
                    {
                        shieldsAvailable.text = shieldCount.ToString();
                    }
                    else
                    {
                        shieldsAvailable.text = "+";
                    }
                    prevShieldAvailCount = shieldCount;
                }

                int skipCount = StoreInventory.GetItemBalance("skips");
                if (prevSkipAvailCount != skipCount)
                {
                    if (skipCount > 0)
                    {
                        skipsAvailable.text = skipCount.ToString();
                    }
                    else
                    {
                        skipsAvailable.text = "+";
                    }
                    prevSkipAvailCount = skipCount;
                }
            }
            // After the first ball click, the snail button is dimmed to alpha 150 once, and
            // snailPressed then shows the disabled alert. snailColorChanged keeps the dimming from
            // repeating.
            if (GameManager.Instance.oneBallClicked && snail.activeSelf && !snailColorChanged)
            {
                snail.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                foreach (Transform child in snail.transform)
                {
                    if (child.gameObject.name == "snail_image")
                    {
                        child.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                    }
                }
                snailColorChanged = true;
            }

            // First frame of a shield request: spawns the help screen, slides it in from x -600,
            // and lifts it and the blocking panel to this panel's parent. The blocking panel is
            // made last sibling first and the help screen after it, so the help screen is on top
            // with the blocking panel just beneath it.
            if (GameManager.Instance.selectShield && !shieldSelectInProgress && !shieldHelpScreenClosed && !shieldHelpScreenDisplayed)
            {
                // instantiating the help screen
                shieldHelpScreen = Instantiate(Resources.Load("levels/HelpScreenPrefab", typeof(GameObject))) as GameObject;
                shieldHelpScreen.transform.SetParent(transform, false);
                iTween.MoveFrom(shieldHelpScreen, iTween.Hash("x", -600, "time", 0.7f, "easetype", "spring"));
                shieldHelpScreen.SetActive(true);

                // activating the blocking panel
                blockClickPanelObj.transform.parent = transform.parent;
                shieldHelpScreen.transform.parent = transform.parent;
                blockClickPanelObj.transform.SetAsLastSibling();
                blockClickPanelObj.SetActive(true);
                shieldHelpScreen.transform.SetAsLastSibling();

                shieldHelpScreenDisplayed = true;

            }

            // After the help is closed, shield selection starts once. The map button becomes a
            // back button and the boosters hide. Every clicked ball without a shield has its image
            // and path dimmed to alpha 100, while the other balls stay at full colour.
            if (GameManager.Instance.selectShield && !shieldSelectInProgress && shieldHelpScreenClosed)
            {
                shieldSelectInProgress = true;
                levelMapButton.active = false;
                backButton.active = true;
                snail.active = false;
                shield.active = false;
                skip.active = false;
                foreach (Transform child in transform.parent)
                {
                    if (child.gameObject.name.Contains("red_pend"))
                    {
                        foreach (Transform grandChild in child)
                        {
                            if (grandChild.gameObject.name == "BallObject")
                            {
                                BallController ballController = grandChild.GetComponent<BallController>();
                                if (ballController.ballClicked && !ballController.shieldMarked)
                                {
                                    foreach (Transform greatGrandChild in grandChild)
                                    {
                                        if (greatGrandChild.gameObject.name == "ballImg")
                                        {
                                            greatGrandChild.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                                        }
                                    }
                                    foreach (Transform greatGrandChild in child)
                                    {
                                        if (greatGrandChild.gameObject.name == "BallPath")
                                        {
                                            greatGrandChild.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Each of these flags ends shield selection through backButtonPressed. resetLevelPanel
            // clears selectShield and shieldMarked, so the shieldMarked case runs once.
            // collisionOccurred and isSuccess are not cleared here, so they repeat it every frame
            // they stay true.
            if (GameManager.Instance.shieldMarked)
            {
                backButtonPressed();
            }

            if (GameManager.Instance.collisionOccurred)
            {
                backButtonPressed();
            }

            if (GameManager.Instance.isSuccess)
            {
                backButtonPressed();
            }

            if (GameManager.Instance.timerEnabled && timerStart)
            {
                // The countdown runs only while some ball is still unclicked and no collision has
                // occurred.
                bool ballsAvailable = false;
                foreach (GameObject ballObj in levelManager.balls)
                {
                    BallController ballController = ballObj.GetComponent<BallController>();
                    if (!ballController.ballClicked)
                    {
                        ballsAvailable = true;
                    }
                }
                if (!GameManager.Instance.collisionOccurred && ballsAvailable)
                {
                    if (remainingTime > 0)
                    {

                        activeTime += Time.deltaTime;

                        // Example: maxTime 30 and activeTime 12.4 give a fill of 1 - 12.4 / 30 ≈
                        // 0.59 and remainingTime ceil(17.6) = 18. Lerp clamps its third argument
                        // to 0..1, so the ring never goes below empty.
                        float fractionRemaining = 1 - activeTime / GameManager.Instance.maxTime;
                        timerImage.fillAmount = Mathf.Lerp(0f, 1f, fractionRemaining);
                        remainingTime = Mathf.CeilToInt(GameManager.Instance.maxTime - activeTime);
                        timerText.text = remainingTime.ToString();
                    }

                    // The warning sound starts once, at 3 s or less.
                    if (remainingTime <= 3 && !timerSoundStarted)
                    {
                        GameManager.Instance.playTimerUpSound();
                        timerSoundStarted = true;
                    }

                    // At zero, the monster's looping tweens stop, its body shakes repeatedly, it
                    // sinks toward y -520 over 30 s, and its pupil drops; spikyMoved limits this
                    // to once. Since remainingTime is no longer above zero, activeTime stops
                    // growing.
                    if (remainingTime <= 0 && !spikyMoved)
                    {
                        iTween.Stop(spikyObj);
                        iTween.PunchRotation(spikyShakeObj, iTween.Hash("z", 50f, "time", 0.8f, "looptype", "loop"));
                        iTween.MoveTo(spikyObj, iTween.Hash("y", -520, "time", 30, "looptype", "linear"));
                        moveSpikyPupilDown();
                        spikyMoved = true;
                    }
                }
                else
                {
                    // When the countdown halts because of a collision or because every ball was
                    // clicked, a warning sound that already started is stopped if time still
                    // remained.
                    if (remainingTime > 0 && timerSoundStarted)
                    {
                        GameManager.Instance.stopTimerUpSound();
                    }
                }

            }

            // The skip flag is cleared before GameManager.LoadScene, so the skip is handled only
            // once.
            if (GameManager.Instance.skipDone)
            {
                GameManager.Instance.skipDone = false;
                GameManager.Instance.LoadScene();
            }
        }

    }

    /// <summary>
    /// One 1 s shake of the body by 50.2 degrees.
    /// </summary>
    void shakeSpiky()
    {
        iTween.PunchRotation(spikyShakeObj, iTween.Hash("z", 50.2f, "time", 1f));
    }

    /// <summary>
    /// Hides the blocking panel, resets the level start time and starts the countdown. Update still
    /// requires timerEnabled before it counts.
    /// </summary>
    public void enableTimer(GameObject helpPanel)
    {
        disableBlockClickPanel();
        levelManager.startTime = Time.time;
        timerStart = true;
    }

    /// <summary>
    /// Hidden and moved to first sibling, so it draws under the rest of its parent's children.
    /// </summary>
    public void disableBlockClickPanel()
    {
        blockClickPanelObj.active = false;
        blockClickPanelObj.transform.SetAsFirstSibling();
    }
    
    /// <summary>
    /// Leaves shield selection and restores the buttons with the same level rules as initiateStart:
    /// boosters from level 4, and skip dimmed once maxLevelAchieved is 100. The help screen
    /// instance is only hidden, not destroyed.
    /// </summary>
    public void resetLevelPanel()
    {
        GameManager.Instance.selectShield = false;
        shieldSelectInProgress = false;
        GameManager.Instance.shieldMarked = false;
        shieldHelpScreenClosed = false;
        shieldHelpScreenDisplayed = false;
        if (shieldHelpScreen != null)
        {
            shieldHelpScreen.SetActive(false);
        }
        if (backButton)
        {
            backButton.active = false;
        }
        levelMapButton.active = true;
        if (GameManager.Instance.selectedLevel > 3)
        {
            snail.active = true;
            shield.active = true;
            skip.active = true;
        }
        if (GameManager.Instance.maxLevelAchieved == 100)
        {
            if (skip.activeSelf)
            {
                skip.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                skip.GetComponent<Button>().enabled = false;
                foreach (Transform child in skip.transform)
                {
                    if (child.gameObject.name == "skip_image")
                    {
                        child.GetComponent<Image>().color = new Color32(255, 255, 255, 150);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends shield selection and restores full alpha on every red_pend object's BallPath and
    /// ballImg, undoing the dimming applied by Update.
    /// </summary>
    public void backButtonPressed()
    {
        resetLevelPanel();
        foreach (Transform child in transform.parent)
        {
            if (child.gameObject.name.Contains("red_pend"))
            {
                foreach (Transform grandChild in child)
                {
                    if (grandChild.gameObject.name == "BallPath")
                    {
                        grandChild.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    if (grandChild.gameObject.name == "BallObject")
                    {
                        foreach (Transform greatGrandChild in grandChild)
                        {
                            if (greatGrandChild.gameObject.name == "ballImg")
                            {
                                greatGrandChild.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                        }
                    }


                }
            }
        }

    }



    /// <summary>
    /// On success, walks GameOverNewPanel, SuccessPanelWithRecord, TopPanel, VideoPanel and
    /// Thumbnail, and puts GameManager's thumbnail into the first Image of each Thumbnail child. On
    /// failure or a missing TopPanel it returns without changes.
    /// </summary>
    public void updateVideoImage(bool success)
    {
        Transform passedPanel = null;
        Transform subPanel = null;
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "GameOverNewPanel")
            {
                subPanel = child;
            }
        }
        if (subPanel)
        {
            if (success)
            {
                foreach (Transform child in subPanel)
                {
                    if (child.gameObject.name == "SuccessPanelWithRecord")
                    {
                        foreach (Transform grandChild in child)
                        {
                            if (grandChild.gameObject.name == "TopPanel")
                            {
                                passedPanel = grandChild;
                            }
                        }
                    }
                }
            }

            if (passedPanel == null)
            {
                return;
            }

            foreach (Transform child in passedPanel)
            {
                if (child.gameObject.name == "VideoPanel")
                {
                    foreach (Transform grandChild in child)
                    {
                        if (grandChild.gameObject.name == "Thumbnail")
                        {
                            if (GameManager.Instance.videoThumbnail != null)
                            {
                                foreach (Transform videoImageTransform in grandChild)
                                {
                                    if (videoImageTransform != null)
                                    {
                                        videoImageTransform.gameObject.GetComponentInChildren<Image>().sprite = GameManager.Instance.videoThumbnail;
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Skip button: plays the click and opens the skip alert through buySkipLevel.
    /// </summary>
    public void skipLevel()
    {
        GameManager.Instance.playButtonClick();

        buySkipLevel();


    }

    /// <summary>
    /// True when level is at most maxLevelAchieved; with 12 reached, 12 gives true and 13 gives
    /// false.
    /// </summary>
    public bool levelAvailable(int level)
    {
        if (level <= GameManager.Instance.maxLevelAchieved)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Opens the SKIP alert under this panel's parent and pauses time. A UnityException during this
    /// is caught and ignored, so the press does nothing beyond the steps that ran before it.
    /// </summary>
    public void buySkipLevel()
    {
        try
        {
            GameObject alertPanelPrefab = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;

            if (alertPanelPrefab != null)
            {
                alertPanelPrefab.SendMessage("TheStart", _Enums.AlertType.SKIP);

                alertPanelPrefab.transform.SetParent(transform.parent, false);
                Time.timeScale = 0;
            }

        }
        catch (UnityException)
        {

        }
    }

}
