/*
 * Exercises the main menu and the screens it reaches: level loading, settings and sound toggles,
 * ad requests when play starts, achievements and leaderboard through a refused sign-in, sharing
 * and rating, and the replay thumbnail. OpenMenu loads MAIN past the launch levels and returns its
 * LoadOnClick. Tests then act on that or on other components and check ActiveScene, Game fields
 * and UnityHost.Log. Log lines record calls into platform services under fixed prefixes. Restart
 * checks which choices persist.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Expected log line for opening the store page; both the rate prompt and rateApp must produce
    /// it.
    /// </summary>
    const string StorePage = "Application.OpenURL https://play.google.com/store/apps/details?id=com.sybedor.SwayBods";

    /// <summary>MAIN with the launch levels done, so the menu comes up.</summary>
    static LoadOnClick OpenMenu()
    {
        // The preference is written before Load, so MAIN reads it while building.
        PlayerPrefs.SetInt("launch", 0);
        StartTests.RegisterMain();
        Load("MAIN");
        return Object.FindObjectOfType<LoadOnClick>();
    }

    /// <summary>SETTINGSSCENE: the settings panel with its record-replays toggle and the sound and music buttons.</summary>
    static void RegisterSettings()
    {
        UnityHost.RegisterScene("SETTINGSSCENE", () =>
        {
            GameObject panel = new GameObject("SettingsPanel", typeof(Canvas));
            SettingsManager settings = panel.AddComponent<SettingsManager>();
            settings.recordReplaysToggle = Add<Toggle>(panel, "RecordReplays");
            settings.recordReplaysToggle.onValueChanged.AddListener(settings.recordReplays);
            SoundHandler sound = panel.AddComponent<SoundHandler>();
            sound.soundButton = Add<Button>(panel, "Sound");
            Child(sound.soundButton.gameObject, "SoundDisableImage");
            sound.musicButton = Add<Button>(panel, "Music");
            Child(sound.musicButton.gameObject, "MusicDisableImage");
        });
    }

    /// <summary>
    /// Two frames run before the lookup, so the settings scene is present when FindObjectOfType
    /// searches for SoundHandler.
    /// </summary>
    static SoundHandler ShowSettings(LoadOnClick menu)
    {
        RegisterSettings();
        menu.showSettings();
        UnityHost.Frame();
        UnityHost.Frame();
        return Object.FindObjectOfType<SoundHandler>();
    }

    static bool MenuMusicPlays()
    {
        // Counts as playing when any AudioSource on Game's object is playing.
        return Game.GetComponents<AudioSource>().Any(a => a.isPlaying);
    }

    static string[] LinesOf(string prefix)
    {
        // Filters by prefix and keeps log order, so joined results can be compared as a sequence.
        return UnityHost.Log.Where(line => line.StartsWith(prefix)).ToArray();
    }

    // J3

    [Theory]
    [InlineData("playPressed", "LEVELSELECTSCENE")]
    [InlineData("loadLevelsPanel", "LEVELSELECTSCENE")]
    [InlineData("LoadScene", "PLAYSCENE")]
    public void MenuButtonsLoadTheLevelMapOrThePlayScene(string handler, string scene)
    {
        // Each handler loads its scene but keeps the selected level at 60.
        LoadOnClick menu = OpenMenu();
        Game.setLevel(60);
        menu.SendMessage(handler);
        UnityHost.Frame();
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(60, Game.selectedLevel);
    }

    [Theory]
    [InlineData(5, 6)]
    [InlineData(100, 100)]
    public void NextLevelSelectsTheFollowingLevelUpTo100(int level, int next)
    {
        // 100 is the cap: next from level 5 gives 6, but next from 100 stays at 100.
        LoadOnClick menu = OpenMenu();
        Game.setLevel(level);
        menu.LoadNextScene();
        UnityHost.Frame();
        Assert.Equal(next, Game.selectedLevel);
        Assert.Equal("PLAYSCENE", ActiveScene);
    }

    [Theory]
    [InlineData(5, true, 5, "MAIN")]
    [InlineData(4, false, 5, "PLAYSCENE")]
    public void SkipToALevelNotReachedOffersToBuyASkip(int selected, bool offered, int level, string scene)
    {
        // The purchase panel prefab is registered before MAIN loads. With max 4, selecting 5 shows
        // the panel and stays on MAIN, while selecting 4 plays level 5.
        GameObject panel = UnityHost.Prefab("PurchaseSkipLevelPanel1");
        panel.AddComponent<PurchasePanelManager>();
        UnityHost.RegisterResource("levels/PurchaseSkipLevelPanel1", panel);
        LoadOnClick menu = OpenMenu();
        Game.setMaxLevel(4);
        Game.setLevel(selected);

        menu.skipLevelPressed();
        // Checked before any frame runs: the panel is already under the menu right after the
        // press.
        Assert.Equal(offered, menu.GetComponentInChildren<PurchasePanelManager>() != null);
        UnityHost.Frame();
        Assert.Equal(level, Game.selectedLevel);
        Assert.Equal(scene, ActiveScene);
    }

    // J4

    [Fact]
    public void SettingsKeepTheReplayChoiceAndCloseOverTheMenu()
    {
        LoadOnClick menu = OpenMenu();
        ShowSettings(menu);
        Toggle record = Object.FindObjectOfType<SettingsManager>().recordReplaysToggle;
        Assert.True(SceneManager.GetSceneByName("SETTINGSSCENE").isLoaded);
        Assert.False(record.isOn);

        // Setting isOn fires the listener wired in RegisterSettings, which sets
        // Game.recordReplays.
        record.isOn = true;
        Assert.True(Game.recordReplays);

        Object.FindObjectOfType<SettingsManager>().hideSettings();
        // 0.3 s of frames lets hideSettings unload SETTINGSSCENE, and the menu object survives it.
        UnityHost.Run(0.3f);
        Assert.Null(Object.FindObjectOfType<SettingsManager>());
        Assert.False(SceneManager.GetSceneByName("SETTINGSSCENE").IsValid());
        Assert.True(menu != null);
        Assert.Equal("MAIN", ActiveScene);
    }

    [Fact]
    public void SoundAndMusicTogglesFlipTheirFlagsOverlaysAndTheMenuMusic()
    {
        LoadOnClick menu = OpenMenu();
        // Half a second of frames lets the menu music start before it is checked.
        UnityHost.Run(0.5f);
        SoundHandler sound = ShowSettings(menu);
        Assert.False(sound.soundDisableObj.activeSelf);
        Assert.False(sound.musicDisableObj.activeSelf);
        Assert.True(MenuMusicPlays());

        sound.toggleSound();
        Assert.False(Game.soundEnabled);
        Assert.True(sound.soundDisableObj.activeSelf);

        sound.toggleMusic();
        Assert.False(Game.musicEnabled);
        Assert.True(sound.musicDisableObj.activeSelf);
        Assert.False(MenuMusicPlays());

        // After Restart both flags stay off: the menu is silent and both overlays show.
        Restart();
        menu = OpenMenu();
        UnityHost.Run(0.5f);
        Assert.False(MenuMusicPlays());
        sound = ShowSettings(menu);
        Assert.True(sound.soundDisableObj.activeSelf);
        Assert.True(sound.musicDisableObj.activeSelf);
    }

    [Fact]
    public void WithSoundAndMusicOffTheMenuIsSilentUntilTheyAreTurnedOn()
    {
        LoadOnClick menu = OpenMenu();
        Game.soundEnabled = false;
        Game.musicEnabled = false;
        UnityHost.Run(0.5f);
        Assert.False(MenuMusicPlays());

        SoundHandler sound = ShowSettings(menu);
        Assert.True(sound.soundDisableObj.activeSelf);
        Assert.True(sound.musicDisableObj.activeSelf);

        // Each toggle flips its flag back on, hides its overlay, and the music starts again.
        sound.toggleSound();
        sound.toggleMusic();
        Assert.True(Game.soundEnabled);
        Assert.False(sound.soundDisableObj.activeSelf);
        Assert.False(sound.musicDisableObj.activeSelf);
        Assert.True(MenuMusicPlays());
    }

    // J20

    [Theory]
    [InlineData(8, false, false, "")]
    [InlineData(9, false, false, "Chartboost.cacheInterstitial Home Screen")]
    [InlineData(10, false, false, "Chartboost.hasInterstitial Home Screen: none|Chartboost.cacheInterstitial Home Screen")]
    [InlineData(9, true, false, "")]
    [InlineData(9, false, true, "")]
    public void FromTheNinthStartAnAdIsAskedForUnlessAdsAreRemoved(int attempts, bool noAds, bool launch, string asked)
    {
        // From 9 attempts an ad is cached, and at 10 one is first checked and then cached. With
        // no-ads owned or launch set, nothing is asked. In every case the counter keeps the value
        // set here.
        OpenMenu();
        if (noAds)
        {
            StoreInventory.GiveItem(OBVOVANAssets.NO_ADS.ItemId, 1);
        }
        Game.launch = launch;
        Game.attemptsBeforeAd = attempts;

        new Utility().loadPlayScene();
        UnityHost.Frame();
        Assert.Equal(asked, string.Join("|", LinesOf("Chartboost.")));
        Assert.Equal(attempts, Game.attemptsBeforeAd);
        Assert.Equal("PLAYSCENE", ActiveScene);
    }

    // J21

    [Fact]
    public void AchievementsAndLeaderboardAskPlayGamesWhichRefusesSignIn()
    {
        LoadOnClick menu = OpenMenu();
        // The first press activates the platform and tries to sign in, which the host refuses; 1.1
        // s lets the attempt finish.
        menu.achievementsPressed();
        UnityHost.Run(1.1f);
        Assert.Contains("PlayGamesPlatform.Activate", UnityHost.Log);
        Assert.Contains("Social: sign-in refused", UnityHost.Log);
        Assert.Contains("Failed to authenticate", UnityHost.Log);
        Assert.False(Social.localUser.authenticated);

        // A second press logs the achievements UI call even though the user is not authenticated.
        menu.achievementsPressed();
        Assert.Contains("PlayGamesPlatform.ShowAchievementsUI", UnityHost.Log);
        // The leaderboard button is on the level map; its grid is not started here.
        new GameObject("LevelMap").AddComponent<LevelSelectionGrid>().leaderboardPressed();
        Assert.Contains("PlayGamesPlatform.ShowLeaderboardUI", UnityHost.Log);
    }

    /// <summary>Two wins of a level whose magic monster is tapped last, past 10 happy monsters: sign-in is refused, so
    /// each win reports both achievements again and the save keeps them unconfirmed; each name is queued once.</summary>
    [Fact]
    public void LevelWinsReportReachedAchievementsUntilConfirmedAndQueueThemOnce()
    {
        GameObject layout = PlayScene.Layout(2);
        layout.transform.GetChild(1).name = "red_pend_cool";
        PlayScene.Register(layout);
        // Starting at 9, each win adds the level's two happy monsters, giving 11 after the first
        // win and 13 after the second, which Restart reads back.
        Game.happyBubbleMonstersCountAch = 9;
        PlayScene.Win(PlayScene.Play(10));
        PlayScene.Win(PlayScene.Play(10));
        Assert.Equal(new[] { "10 happy bubble monsters!", "Happy magic monster!" }, Game.achievementsUnlockedDisplay);
        string[] reports = UnityHost.Log.Where(line => line.Contains(".ReportProgress ")).ToArray();
        // Two reports per win, each ending in not signed in because sign-in was refused.
        Assert.Equal(4, reports.Length);
        Assert.Equal(2, reports.Count(line => line.EndsWith(".ReportProgress YOUR_ACHIEVEMENT_ID_HAPPY_BUBBLE_MONSTERS_1 100: not signed in")));
        Assert.Equal(2, reports.Count(line => line.EndsWith(".ReportProgress YOUR_ACHIEVEMENT_ID_HAPPY_MAGIC_MONSTERS 100: not signed in")));

        Restart();
        Assert.Equal(13, Game.happyBubbleMonstersCountAch);
        // The verify counters stay at 0 because no report was confirmed.
        Assert.Equal(0, Game.happyBubbleMonstersCountAchVerify[0]);
        Assert.Equal(0, Game.happyMagicMonstersCountAchVerify[0]);
    }

    [Theory]
    [InlineData(50, 0, 0, false, false, "World 1 complete!|World 2 complete!")]
    [InlineData(24, 23, 0, false, false, "All stars of world 1!")]
    [InlineData(24, 22, 0, false, false, "")]
    [InlineData(24, 0, 50, false, false, "10 happy bubble monsters!|50 happy bubble monsters!")]
    [InlineData(24, 0, 0, true, false, "Spiky beaten!")]
    [InlineData(24, 0, 0, false, true, "Happy magic monster!")]
    public void AchievementsAreReachedByWorldsStarsMonstersAndSpiky(int maxLevel, int threeStarLevels, int happyMonsters,
        bool timed, bool magic, string reached)
    {
        // Scoring starts at level 3, so 23 rows cover levels 3 to 25.
        for (int level = 3; level < 3 + threeStarLevels; level++)
        {
            Game.setLevel(level);
            Game.updateScore(60, 3);
        }
        Game.happyBubbleMonstersCountAch = happyMonsters;
        Game.timerEnabled = timed;
        Game.lHappyMagicMonsterCount = magic ? 1 : 0;
        // Every input is set before setMaxLevel; a frame then runs before the queued names are
        // read.
        Game.isSuccess = true;

        Game.setMaxLevel(maxLevel);
        UnityHost.Frame();
        Assert.Equal(reached, string.Join("|", Game.achievementsUnlockedDisplay));
    }

    // J22

    [Fact]
    public void ShareSendsTheMaxLevelInAnAndroidIntentAndRateOpensTheStorePage()
    {
        // Max level 12 must appear in the shared text sent through the intent.
        Game.setMaxLevel(12);
        SocialShare share = new GameObject("Share").AddComponent<SocialShare>();
        share.shareMsg();
        Assert.Contains(UnityHost.Log, line => line.StartsWith("AndroidJavaObject android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, ")
            && line.EndsWith("I just completed level 12. Can you beat that?)"));
        Assert.Contains("AndroidJavaObject com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", UnityHost.Log);

        share.rateOBVOVANPrompt();
        share.rateApp();
        Assert.Equal(new[] { StorePage, StorePage }, LinesOf("Application.OpenURL"));
    }

    // J26

    [Fact]
    public void ReplayThumbnailTextureGoesToEveryplayAndNoRecordingEventComes()
    {
        // After 2 s of frames, exactly one replay-service call sets a 128x228 target texture, and
        // the sprite stays null because no recording event arrives.
        GameObject thumbnail = new GameObject("Thumbnail", typeof(SpriteRenderer));
        thumbnail.AddComponent<LastThumbnailSprite>();
        UnityHost.Run(2f);
        Assert.Equal(new[] { "Everyplay.SetThumbnailTargetTexture 128x228" }, LinesOf("Everyplay."));
        Assert.Null(thumbnail.GetComponent<SpriteRenderer>().sprite);
    }
}
