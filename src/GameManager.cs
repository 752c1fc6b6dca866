using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using _Enums;

/// <summary>
/// Progress, settings and per-level state shared by every scene, the level panel kept across
/// scene loads, the music, achievements and the save.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    // Progress
    public int selectedLevel = 1;
    public int maxLevelAchieved = 0;
    public int lastSelectedLevel;
    public int skipLevel;
    public int[] gScores = new int[100];
    public int[] gStars = new int[100];
    public int[] worldStars = new int[4];
    public bool[] smallStarsOpened = { true, false, false, false };
    public bool[] largeStarsOpened = { true, false, false, false };
    public int[] smallLevelUnlockStarsRequired = { 0, 30, 90, 150 };
    public int[] largeLevelUnlockStarsRequired = { 0, 50, 110, 170 };

    // Result of the last play
    public int timeTakenForLevel;
    public int oldLevelScore;
    public int oldStars;
    public int newLevelScore;

    // Per-level state
    public bool isPlaying;
    public bool hasGameStarted;
    public bool oneBallClicked;
    public bool collisionOccurred;
    public bool isSuccess;
    public bool timerEnabled;
    public int maxTime;
    public bool snailEnabled;
    public bool selectShield;
    public bool shieldMarked;
    public bool skipDone;
    public int levelStarts;
    public int newLevelSuccesses;
    public int attemptsBeforeAd;
    public int lHappyMagicMonsterCount;
    public int happyBubbleMonstersCountAch;
    public bool ballClickSoundInitialized;
    public Sprite videoThumbnail;

    // Store and shop
    public bool storeInitialized;
    public bool restoreInitiated;
    public ShopCategorySelected categorySelected = ShopCategorySelected.SHOPOVERALL;
    public bool showAllShoppingItems;
    public string purchaseItemType;
    public int purchaseItemValue;

    // Settings
    public bool soundEnabled = true;
    public bool musicEnabled = true;
    public bool recordReplays;
    public bool facebookLoggedIn;

    // True until the launch levels (1 to 3) are done.
    public bool launch = true;
    public bool monsterLoaderPlayed;

    // Level data
    public List<int> levelsWithHelpScreen = new List<int> { 1, 2, 3 };
    public List<int> snailRewardLevels = new List<int> { 4 };
    public List<int> shieldRewardLevels = new List<int> { 5 };
    public List<int> skipRewardLevels = new List<int> { 6 };
    public List<int> coolList = new List<int>();
    public List<int> speedDiffList = new List<int>();

    // Achievements: a verify flag is 1 once the service has confirmed its achievement.
    public int[] happyBubbleMonstersCountAchVerify = new int[5];
    public int[] worldCompleteAchVerify = new int[4];
    public int[] stars75ListAchVerify = new int[4];
    public int[] spikyBeatenCountAchVerify = new int[1];
    public int[] happyMagicMonstersCountAchVerify = new int[1];
    public List<string> achievementsUnlockedDisplay = new List<string>();
    private readonly HashSet<string> achievementsQueued = new HashSet<string>();

    private readonly int[] happyBubbleMonstersCounts = { 10, 50, 100, 250, 500 };

    private const string storePageUrl = "https://play.google.com/store/apps/details?id=com.sybedor.SwayBods";

    private GameObject levelPanel;
    private AudioSource backMusic;
    private AudioSource menuBackMusic;

    protected GameManager() {}

    void Awake()
    {
        backMusic = gameObject.AddComponent<AudioSource>();
        backMusic.clip = Resources.Load<AudioClip>("levels/backMusic");
        backMusic.loop = true;
        menuBackMusic = gameObject.AddComponent<AudioSource>();
        menuBackMusic.clip = Resources.Load<AudioClip>("levels/menuBackMusic");
        menuBackMusic.loop = true;
        load();
    }

    static string savePath()
    {
        return Path.Combine(Application.persistentDataPath, "OscilloData.json");
    }

    void load()
    {
        if (File.Exists(savePath()))
        {
            OscilloData data = JsonUtility.FromJson<OscilloData>(File.ReadAllText(savePath()));
            selectedLevel = data.currLevel;
            maxLevelAchieved = data.maxLevelAchieved;
            soundEnabled = data.soundEnabled;
            musicEnabled = data.musicEnabled;
            gScores = data.scores;
            gStars = data.stars;
            smallStarsOpened = data.smallStarsOpened;
            largeStarsOpened = data.largeStarsOpened;
            happyBubbleMonstersCountAch = data.happyBubbleMonstersCountAch;
            happyBubbleMonstersCountAchVerify = data.happyBubbleMonstersCountAchVerify;
            worldCompleteAchVerify = data.worldCompleteAchVerify;
            stars75ListAchVerify = data.stars75ListAchVerify;
            spikyBeatenCountAchVerify = data.spikyBeatenCountAchVerify;
            happyMagicMonstersCountAchVerify = data.happyMagicMonstersCountAchVerify;
            updateWorldStars();
        }
        if (PlayerPrefs.HasKey("launch"))
        {
            launch = PlayerPrefs.GetInt("launch") == 1;
        }
    }

    // A phone game is told this when the player leaves the app.
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Save();
        }
    }

    public static void Save()
    {
        GameManager gm = Instance;
        OscilloData data = new OscilloData();
        data.currLevel = gm.selectedLevel;
        data.maxLevelAchieved = gm.maxLevelAchieved;
        data.soundEnabled = gm.soundEnabled;
        data.musicEnabled = gm.musicEnabled;
        data.scores = gm.gScores;
        data.stars = gm.gStars;
        data.smallStarsOpened = gm.smallStarsOpened;
        data.largeStarsOpened = gm.largeStarsOpened;
        data.happyBubbleMonstersCountAch = gm.happyBubbleMonstersCountAch;
        data.happyBubbleMonstersCountAchVerify = gm.happyBubbleMonstersCountAchVerify;
        data.worldCompleteAchVerify = gm.worldCompleteAchVerify;
        data.stars75ListAchVerify = gm.stars75ListAchVerify;
        data.spikyBeatenCountAchVerify = gm.spikyBeatenCountAchVerify;
        data.happyMagicMonstersCountAchVerify = gm.happyMagicMonstersCountAchVerify;
        File.WriteAllText(savePath(), JsonUtility.ToJson(data));
        PlayerPrefs.SetInt("launch", gm.launch ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void setLevel(int level)
    {
        selectedLevel = Mathf.Clamp(level, 1, 100);
    }

    public void setMaxLevel(int level)
    {
        if (level > maxLevelAchieved)
        {
            maxLevelAchieved = level;
        }
        // Next frame: a magic monster tapped last is counted after the level is won.
        Invoke("checkAchievements", 0);
        Save();
    }

    /// <summary>
    /// Scores the play of the selected level: 2000 less the seconds taken (not below 0) plus 1000
    /// a star. The level keeps its best score and stars.
    /// </summary>
    public void updateScore(int timeTaken, int stars)
    {
        int index = selectedLevel - 1;
        timeTakenForLevel = timeTaken;
        oldLevelScore = gScores[index];
        oldStars = gStars[index];
        newLevelScore = Mathf.Max(0, 2000 - timeTaken) + 1000 * stars;
        if (newLevelScore > gScores[index])
        {
            gScores[index] = newLevelScore;
        }
        if (stars > gStars[index])
        {
            gStars[index] = stars;
        }
        updateWorldStars();
    }

    void updateWorldStars()
    {
        for (int w = 0; w < 4; w++)
        {
            worldStars[w] = 0;
            for (int i = 0; i < 25; i++)
            {
                worldStars[w] += gStars[w * 25 + i];
            }
        }
    }

    public int getTotalScore()
    {
        int total = 0;
        for (int i = 0; i < gScores.Length; i++)
        {
            total += gScores[i];
        }
        return total;
    }

    /// <summary>
    /// Made once and kept under this object, so it outlives scene loads; LevelManager attaches it
    /// to the level's canvas.
    /// </summary>
    public GameObject getLevelPanel()
    {
        // Also true when the panel went down with a scene it was not detached from.
        if (levelPanel == null)
        {
            levelPanel = (GameObject)Instantiate(Resources.Load("levels/LevelPanel", typeof(GameObject)));
            levelPanel.transform.SetParent(transform, false);
        }
        return levelPanel;
    }

    /// <summary>
    /// Called right after a scene load is asked for: the load takes effect later, so the panel is
    /// back under this object before the old scene goes.
    /// </summary>
    public void detachLevelPanel()
    {
        if (levelPanel != null)
        {
            levelPanel.SetActive(false);
            levelPanel.transform.SetParent(transform, false);
            levelPanel.GetComponent<PlayPanelManager>().removeBallsAndFish();
        }
    }

    public void LoadScene()
    {
        SceneManager.LoadScene("PLAYSCENE", LoadSceneMode.Single);
        detachLevelPanel();
    }

    public void playButtonClick()
    {
        MonoSoundPlayer soundPlayer = FindObjectOfType<MonoSoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.playLevelSelectSound();
        }
    }

    public void playTimerUpSound()
    {
        MonoSoundPlayer soundPlayer = FindObjectOfType<MonoSoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.playTimerUpSound();
        }
    }

    public void stopTimerUpSound()
    {
        MonoSoundPlayer soundPlayer = FindObjectOfType<MonoSoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.pauseTimerUpSound();
        }
    }

    public void resumeBackMusic()
    {
        // A pause still waiting from an earlier scene must not stop the music just resumed.
        CancelInvoke("pauseBackMusicInvoked");
        if (musicEnabled && !backMusic.isPlaying)
        {
            backMusic.Play();
        }
    }

    public void pauseBackMusic(float t)
    {
        Invoke("pauseBackMusicInvoked", t);
    }

    public void pauseBackMusicNow(float t)
    {
        Invoke("pauseBackMusicInvoked", t);
    }

    void pauseBackMusicInvoked()
    {
        backMusic.Pause();
    }

    public void resumeMenuBackMusic()
    {
        backMusic.Pause();
        if (musicEnabled && !menuBackMusic.isPlaying)
        {
            menuBackMusic.Play();
        }
    }

    public void pauseMenuBackMusic()
    {
        menuBackMusic.Pause();
    }

    public string getBallClickSound()
    {
        return "levels/ballClickSound";
    }

    public void loadErrorPanel(string msg)
    {
        GameObject errorPanel = (GameObject)Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject)));
        errorPanel.SendMessage("TheStart", msg);
        Canvas canvas = FindObjectOfType<Canvas>();
        if (canvas != null)
        {
            errorPanel.transform.SetParent(canvas.transform, false);
        }
    }

    public void rateOBVOVANPrompt()
    {
        Application.OpenURL(storePageUrl);
    }

    public void didSignificantEventForRate()
    {
        Application.OpenURL(storePageUrl);
    }

    /// <summary>
    /// Reports each achievement whose condition holds and that the service has not confirmed yet
    /// (the report's own call sets the verify flag once it is confirmed), and queues its name for
    /// the level map.
    /// </summary>
    void checkAchievements()
    {
        AndroidLeaderboardManager leaderboard = Singleton<AndroidLeaderboardManager>.Instance;
        for (int i = 0; i < 5; i++)
        {
            if (happyBubbleMonstersCountAch >= happyBubbleMonstersCounts[i] && happyBubbleMonstersCountAchVerify[i] == 0)
            {
                leaderboard.reportAchievementProgressHappyMonsters("YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_" + (i + 1), 100.0, i);
                queueAchievement(happyBubbleMonstersCounts[i] + " happy bubble monsters!");
            }
        }
        for (int w = 0; w < 4; w++)
        {
            if (maxLevelAchieved >= 25 * (w + 1) && worldCompleteAchVerify[w] == 0)
            {
                leaderboard.reportAchievementProgressWorldComplete("YOUR_ACHIEVEMENT_ID_WORLD_" + (w + 1) + "_COMPLETE", 100.0, w);
                queueAchievement("World " + (w + 1) + " complete!");
            }
            // Levels 1 and 2 have no stars, so world 1 holds 69.
            int allStars = (w == 0) ? 69 : 75;
            if (worldStars[w] >= allStars && stars75ListAchVerify[w] == 0)
            {
                leaderboard.reportAchievementProgressWorldAbsolute("YOUR_ACHIEVEMENT_ID_WORLD_" + (w + 1) + "_STARS", 100.0, w);
                queueAchievement("All stars of world " + (w + 1) + "!");
            }
        }
        if (timerEnabled && isSuccess && spikyBeatenCountAchVerify[0] == 0)
        {
            leaderboard.reportAchievementProgressSpiky("YOUR_ACHIEVEMENT_ID_SPIKY_BEATEN", 100.0, 0);
            queueAchievement("Spiky beaten!");
        }
        if (lHappyMagicMonsterCount > 0 && isSuccess && happyMagicMonstersCountAchVerify[0] == 0)
        {
            leaderboard.reportAchievementProgressMagic("YOUR_ACHIEVEMENT_ID_HAPPY_MAGIC_MONSTERS", 100.0, 0);
            queueAchievement("Happy magic monster!");
        }
    }

    // A refused report is sent again on a later win; its name is shown once.
    void queueAchievement(string name)
    {
        if (achievementsQueued.Add(name))
        {
            achievementsUnlockedDisplay.Add(name);
        }
    }
}
