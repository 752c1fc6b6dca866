/*
 * xUnit tests that build scenes in code through UnityHost.RegisterScene, load them, and advance
 * time with UnityHost.Frame and UnityHost.Run before asserting on Game state, store balances and
 * the active scene. Restart is called in the middle of several tests to check which values survive
 * a new start. MAIN is registered again after each Restart before it is loaded.
 */
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>MAIN as the menu scene holds it: the store object, the sound player and the menu canvas.</summary>
    internal static void RegisterMain()
    {
        // The lambda creates the store, the sound player and the menu canvas, and wires the menu
        // fields to the canvas's child objects.
        UnityHost.RegisterScene("MAIN", () =>
        {
            GameObject store = new GameObject("Store");
            store.AddComponent<EconomyModel>();
            store.AddComponent<IAPHandler>();
            new GameObject("SoundPlayer").AddComponent<MonoSoundPlayer>();
            GameObject canvas = new GameObject("Canvas", typeof(Canvas));
            LoadOnClick menu = canvas.AddComponent<LoadOnClick>();
            menu.fLogin = Child(canvas, "fLogin");
            menu.dillyDallyTitle = Child(canvas, "title");
            menu.pupilOne = Child(canvas, "pupilOne");
            menu.pupilTwo = Child(canvas, "pupilTwo");
            menu.playTriangle = Child(canvas, "playTriangle");
        });
    }

    /// <summary>
    /// The second load after Restart must still show 80, so the first-start coin grant is not given
    /// twice.
    /// </summary>
    [Fact]
    public void FirstStartGivesCoinsOnceAndRunsTheLaunchFlow()
    {
        RegisterMain();
        Load("MAIN");
        Assert.Equal(80, StoreInventory.GetItemBalance(OBVOVANAssets.JHULO_CURRENCY_ITEM_ID));
        Assert.True(Game.storeInitialized);
        Assert.Equal("MONSTERLOADERSCENE", ActiveScene);

        Restart();
        RegisterMain();
        Load("MAIN");
        Assert.Equal(80, StoreInventory.GetItemBalance(OBVOVANAssets.JHULO_CURRENCY_ITEM_ID));
    }

    [Fact]
    public void WithTheLaunchLevelsDoneTheMenuComesUpWithMusic()
    {
        // With the stored launch value at 0, MAIN stays active after one second and some
        // AudioSource on Game is playing.
        PlayerPrefs.SetInt("launch", 0);
        RegisterMain();
        Load("MAIN");
        UnityHost.Run(1f);
        Assert.Equal("MAIN", ActiveScene);
        Assert.False(Game.launch);
        Assert.Contains(Game.GetComponents<AudioSource>(), a => a.isPlaying);
    }

    /// <summary>
    /// The expected one-shot count follows the sound setting: 1 when sound is enabled, 0 when it is
    /// not.
    /// </summary>
    [Theory]
    [InlineData(true, 1)]
    [InlineData(false, 0)]
    public void MonsterLoaderPlaysTheLoadingSoundThenThePlayScene(bool soundEnabled, int sounds)
    {
        // Assigned inside the scene builder so the test can read its audio once the scene is
        // loaded.
        MonoSoundPlayer player = null;
        UnityHost.RegisterScene("MONSTERLOADERSCENE", () =>
        {
            new GameObject("Loader").AddComponent<MonsterLoader>();
            player = new GameObject("SoundPlayer").AddComponent<MonoSoundPlayer>();
            player.monsterLoading = new AudioClip();
        });
        Game.setLevel(4);
        Game.soundEnabled = soundEnabled;
        Load("MONSTERLOADERSCENE");
        UnityHost.Frame();
        Assert.Equal(sounds, player.audio.oneShots);

        // Still in the loader after 2.5 seconds but in PLAYSCENE after 3.1, so the scene switch
        // happens between those times and keeps level 4 as the selected level.
        UnityHost.Run(2.5f);
        Assert.Equal("MONSTERLOADERSCENE", ActiveScene);
        UnityHost.Run(0.6f);
        Assert.Equal("PLAYSCENE", ActiveScene);
        Assert.Equal(4, Game.selectedLevel);
    }

    [Fact]
    public void ProgressAndSettingsAreKeptAfterARestart()
    {
        // Level 7's score and stars are checked at index 6 of gScores and gStars. Index 0 of both
        // star arrays is expected to be true without being set here.
        Game.setLevel(7);
        Game.updateScore(100, 3);
        Game.setMaxLevel(7);
        // Changed after the last save: kept by the save made when the player leaves the app.
        Game.smallStarsOpened[1] = true;
        Game.largeStarsOpened[2] = true;
        Game.soundEnabled = false;
        Game.musicEnabled = false;
        Game.launch = false;

        Restart();
        Assert.Equal(7, Game.selectedLevel);
        Assert.Equal(7, Game.maxLevelAchieved);
        Assert.Equal(4900, Game.gScores[6]);
        Assert.Equal(3, Game.gStars[6]);
        Assert.Equal(3, Game.worldStars[0]);
        Assert.Equal(new[] { true, true, false, false }, Game.smallStarsOpened);
        Assert.Equal(new[] { true, false, true, false }, Game.largeStarsOpened);
        Assert.False(Game.soundEnabled);
        Assert.False(Game.musicEnabled);
        Assert.False(Game.launch);
    }

    /// <summary>A social service that confirms every report.</summary>
    class ConfirmingPlatform : Local, ISocialPlatform
    {
        /// <summary>
        /// The new method hides the one on Local, but because the class lists ISocialPlatform
        /// again, calls through that interface reach this version.
        /// </summary>
        public new void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("ReportProgress " + achievementID + ": confirmed");
            callback(true);
        }
    }

    [Fact]
    public void AnAchievementConfirmedBeforeARestartIsNotReportedAgain()
    {
        // After the restart, reaching level 26 unlocks nothing and sends no report, so the
        // confirmation from before the restart is kept.
        Social.Active = new ConfirmingPlatform();
        Game.setMaxLevel(25);
        UnityHost.Frame();
        Assert.Equal(new[] { "World 1 complete!" }, Game.achievementsUnlockedDisplay);
        Assert.Contains("ReportProgress YOUR_ACHIEVEMENT_ID_WORLD_1_COMPLETE: confirmed", UnityHost.Log);

        Restart();
        Game.setMaxLevel(26);
        UnityHost.Frame();
        Assert.Empty(Game.achievementsUnlockedDisplay);
        Assert.DoesNotContain(UnityHost.Log, line => line.Contains("WORLD_1_COMPLETE"));
    }

    [Fact]
    public void FinishingTheLastLaunchLevelBringsTheMenuOnTheNextStart()
    {
        LevelManager level = PlayScene.Start(3);
        // Set after Start and before Win. Win on level 3 clears it, and the cleared value survives
        // the restart, so MAIN stays the active scene.
        Game.launch = true;
        PlayScene.Win(level);
        Assert.False(Game.launch);

        Restart();
        RegisterMain();
        Load("MAIN");
        Assert.Equal("MAIN", ActiveScene);
        Assert.False(Game.launch);
    }
}
