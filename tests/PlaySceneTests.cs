/*
 * Drives play scenes frame by frame and checks how levels end: winning, ball collisions, star
 * pickups, timed levels, tutorial and help screens, layout choice, scoring and rewards. Each test
 * starts a level through PlayScene, simulates touches and mouse releases on balls, and advances
 * simulated time with UnityHost.Run or Frame. It then reads the HUD, the store inventory and the
 * static Game state. The helpers find a ball's controller, a star point under the level's
 * StarPoints panel, and whether a HUD star shows its mark. One test calls Restart before reading
 * Game, so its progress checks hold only if the progress survives the restart.
 */
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlaySceneTests : GameTest
{
    /// <summary>
    /// Index 0 is the first ball in the level's list.
    /// </summary>
    static BallController Ball(LevelManager level, int i)
    {
        return level.balls[i].GetComponent<BallController>();
    }

    static GameObject StarPoint(LevelManager level, int n)
    {
        // The path is relative to the instantiated level components; a missing star point makes
        // Find return null, so reading gameObject throws instead of returning null.
        return level.levelComponents.transform.Find("StarPoints_Panel/StarPoint" + n).gameObject;
    }

    static bool Marked(PlayPanelManager hud, int star)
    {
        // A HUD star counts as marked when its first child is active; star is zero-based, so the
        // first star is 0.
        return hud.stars[star].transform.GetChild(0).gameObject.activeSelf;
    }

    /// <summary>Runs frames until done, for 30 s at most.</summary>
    static void RunUntil(Func<bool> done)
    {
        // done is checked before each frame, so a condition that is already true runs no frame;
        // after 900 frames the loop stops without failing, and the caller's assertions report the
        // timeout.
        for (int i = 0; i < 900 && !done(); i++)
        {
            UnityHost.Frame();
        }
    }

    [Fact]
    public void WinningALevelShowsTheScoreGivesTheRewardAndSavesProgress()
    {
        LevelManager level = PlayScene.Start(4);
        PlayPanelManager hud = level.ppmScript;
        Assert.Equal("4", hud.currentLevel.text);
        Assert.True(hud.snail.activeSelf);
        // No snails are owned yet, and the HUD shows "+" instead of a count.
        Assert.Equal("+", hud.snailsAvailable.text);

        // Ball 0 takes the first star before any ball swings.
        PlayScene.Touch(StarPoint(level, 1), level.balls[0]);
        Ball(level, 0).onMouseUp();
        UnityHost.Run(3.5f);
        Ball(level, 1).onMouseUp();
        Assert.True(Ball(level, 0).moveSuccessful);
        // Ball 1 was released just after the 3.5 s pause; its move is not yet successful 1.9 s
        // later but is by 2.1 s.
        UnityHost.Run(1.9f);
        Assert.False(Ball(level, 1).moveSuccessful);
        UnityHost.Run(0.2f);
        Assert.True(Ball(level, 1).moveSuccessful);
        UnityHost.Run(3f);

        Text message = hud.transform.Find("GameOverNewPanel/SuccessPanelWithRecord/Stars/Score").GetComponent<Text>();
        Assert.Equal("Level 4 complete!", message.text);
        // The score expectations across these tests fit 2000 − seconds + 1000 per star; here 2000
        // − 3 + 1000 = 2997, matching the "0:3" time and the single star.
        Assert.Equal("2997", hud.scoreText.text);
        Assert.Equal("0:3", hud.timeText.text);
        Assert.Equal(1, StoreInventory.GetItemBalance("snails"));
        Assert.Contains("AnalyticsEvent.LevelComplete 4 Level Complete", UnityHost.Log);

        // Progress is read after the restart, so these values must have been kept across it; level
        // 4 sits at index 3 of the zero-based arrays.
        Restart();
        Assert.Equal(4, Game.maxLevelAchieved);
        Assert.Equal(2997, Game.gScores[3]);
        Assert.Equal(1, Game.gStars[3]);
    }

    [Fact]
    public void TwoBallsTouchingShowTheCollisionAndTheFailurePanel()
    {
        LevelManager level = PlayScene.Start(7);
        // Both balls swing before touching, so the contact counts as a collision and makes a loss.
        Ball(level, 0).onMouseUp();
        Ball(level, 1).onMouseUp();
        PlayScene.Touch(level.balls[0], level.balls[1]);
        Assert.False(level.balls[0].transform.Find("ballImg/eyes").gameObject.activeSelf);
        // The collision plays exactly one one-shot sound and closes the first ball's eyes at once.
        Assert.Equal(1, level.soundPlayer.audio.oneShots);

        UnityHost.Run(2f);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.True(level.ppmScript.failGameOverPanel.activeInHierarchy);
        Assert.False(level.ppmScript.successGameOverPanel.activeSelf);
        // A loss leaves maxLevelAchieved at its starting value of 0.
        Assert.Equal(0, Game.maxLevelAchieved);
    }

    [Fact]
    public void EffectsPlayedWithSoundOffAreHeardOnceSoundIsBackOn()
    {
        // The layout is registered once, and both rounds of Play reuse it.
        PlayScene.Register(PlayScene.Layout(2));
        // The same level is played muted and then with sound; each effect's mute flag must follow
        // soundEnabled as it was when that round started.
        foreach (bool sound in new[] { false, true })
        {
            Game.soundEnabled = sound;
            LevelManager level = PlayScene.Play(7);
            PlayScene.Touch(StarPoint(level, 1), level.balls[0]);
            Ball(level, 0).onMouseUp();
            Ball(level, 1).onMouseUp();
            PlayScene.Touch(level.balls[0], level.balls[1]);
            UnityHost.Run(2f);
            Assert.Equal(!sound, GameObject.Find("StarEffect(Clone)").GetComponent<AudioSource>().mute);
            Assert.Equal(!sound, GameObject.Find("Explosion(Clone)").GetComponent<AudioSource>().mute);
        }
    }

    [Fact]
    public void DuringTheLaunchFlowALossRestartsTheLevel()
    {
        LevelManager level = PlayScene.Start(2);
        // launch is set after the level starts, so the loss below follows the launch flow.
        Game.launch = true;
        PlayScene.Touch(level.balls[0], level.balls[1]);
        UnityHost.Run(1.5f);

        LevelManager again = UnityEngine.Object.FindObjectOfType<LevelManager>();
        // == null is used because a destroyed Unity object compares equal to null while the C#
        // reference stays set.
        Assert.True(level == null);
        Assert.NotNull(again);
        // 2 counts the first start plus the restart the loss caused; no fail panel is shown on the
        // reloaded level.
        Assert.Equal(2, Game.levelStarts);
        Assert.False(again.ppmScript.failGameOverPanel.activeInHierarchy);
    }

    [Fact]
    public void StarPickupsMarkTheHudShowTheNextStarAndCountInTheScore()
    {
        LevelManager level = PlayScene.Start(7);
        PlayPanelManager hud = level.ppmScript;
        Assert.False(Marked(hud, 0));
        // Star 2 stays hidden until star 1 is taken.
        Assert.False(StarPoint(level, 2).activeSelf);

        PlayScene.Touch(StarPoint(level, 1), level.balls[0]);
        Assert.True(Marked(hud, 0));
        Assert.True(StarPoint(level, 2).activeSelf);
        // The taken star point is still visible right after the touch and hidden by 0.7 s.
        UnityHost.Run(0.7f);
        Assert.False(StarPoint(level, 1).activeSelf);

        // The third star stays hidden once the ball it lies on is swinging.
        Ball(level, 0).onMouseUp();
        PlayScene.Touch(StarPoint(level, 2), level.balls[0]);
        Assert.True(Marked(hud, 1));
        Assert.False(StarPoint(level, 3).activeSelf);
        Assert.Equal(2, level.starsTaken);

        Ball(level, 1).onMouseUp();
        UnityHost.Run(2.1f);
        Assert.Equal(2000 - Game.timeTakenForLevel + 2000, Game.newLevelScore);
        // Two stars are stored at index 6, which is level 7.
        Assert.Equal(2, Game.gStars[6]);
    }

    [Fact]
    public void OnATimedLevelSpikyCountsDownWarnsAndMovesDown()
    {
        // Level 26 is one of the timed levels, with 20 s.
        LevelManager level = PlayScene.Start(26);
        PlayPanelManager hud = level.ppmScript;
        Assert.Equal("20", hud.timerText.text);

        // Spiky's mouth blinks between its two parts (issue 5: mouth comes before mouth_1 in the prefab).
        Transform body = hud.spikyObj.transform.Find("body");
        GameObject mouth = body.Find("mouth").gameObject;
        GameObject otherMouth = body.Find("mouth_1").gameObject;
        RunUntil(() => !mouth.activeSelf);
        Assert.True(otherMouth.activeSelf);
        Assert.False(mouth.activeSelf);

        // This baseline lets the check below require exactly one extra one-shot: the warning when
        // 3 s remain.
        int sounds = level.soundPlayer.audio.oneShots;
        RunUntil(() => hud.remainingTime <= 3);
        Assert.Equal("3", hud.timerText.text);
        Assert.Equal(sounds + 1, level.soundPlayer.audio.oneShots);

        // spikyMoved is set once the timer reaches 0; after that Spiky keeps moving down, as the 1
        // s run shows.
        RunUntil(() => hud.spikyMoved);
        Assert.Equal("0", hud.timerText.text);
        float y = hud.spikyObj.transform.position.y;
        UnityHost.Run(1f);
        Assert.True(hud.spikyObj.transform.position.y < y);
    }

    [Fact]
    public void TheTutorialFingerGuidesFromBallToBall()
    {
        // The tutorial's objects are built by hand into the layout: a blocker panel with a Top
        // canvas, a help screen, the finger, the tap image with three rings, and the three balls
        // found under red_pend_1 to red_pend_3.
        GameObject layout = PlayScene.Layout(3);
        PlayTutorial2 tutorial = layout.AddComponent<PlayTutorial2>();
        tutorial.panel = Child(layout, "Blocker", typeof(Image));
        Child(tutorial.panel, "Top", typeof(Canvas));
        tutorial.helpScreen = Child(layout, "HelpScreen");
        tutorial.finger_one = Child(layout, "Finger", typeof(Image));
        tutorial.tap = Child(layout, "Tap", typeof(Image));
        tutorial.tapRing1 = Child(layout, "Ring1", typeof(Image));
        tutorial.tapRing2 = Child(layout, "Ring2", typeof(Image));
        tutorial.tapRing3 = Child(layout, "Ring3", typeof(Image));
        tutorial.ballObject1 = layout.transform.Find("red_pend_1/BallObject").gameObject;
        tutorial.ballObject2 = layout.transform.Find("red_pend_2/BallObject").gameObject;
        tutorial.ballObject3 = layout.transform.Find("red_pend_3/BallObject").gameObject;
        PlayScene.Register(layout);
        LevelManager level = PlayScene.Play(1);
        // The finger is looked up in the instantiated components, not in the template layout.
        Transform finger = level.levelComponents.transform.Find("Finger");

        Ball(level, 0).onMouseUp();
        UnityHost.Run(4.5f);
        Assert.False(level.levelComponents.transform.Find("Ring1").gameObject.activeSelf);
        // 4.5 s after the first ball is released, the tap ring is hidden and the finger points at
        // (−79, −90), compared to two decimal places.
        Assert.Equal(-79f, finger.position.x, 2);
        Assert.Equal(-90f, finger.position.y, 2);

        Ball(level, 1).onMouseUp();
        UnityHost.Run(4.5f);
        // The second release moves the finger on to x = 86.
        Assert.Equal(86f, finger.position.x, 2);

        Ball(level, 2).onMouseUp();
        UnityHost.Frame();
        // Releasing the third ball hides the finger within one frame.
        Assert.False(finger.gameObject.activeSelf);
    }

    [Fact]
    public void ClosingTheHelpRestartsTheClockAndTheHelpTextSlidesAway()
    {
        GameObject layout = PlayScene.Layout(2);
        GameObject screen = Child(layout, "HelpScreen");
        HelpScreenManager help = screen.AddComponent<HelpScreenManager>();
        help.helpScreen = screen;
        help.panel = Child(layout, "Blocker");
        Child(help.panel, "Top", typeof(Canvas));
        PlayScene.Register(layout);
        LevelManager level = PlayScene.Play(3);
        // The level map stays hidden while the help screen is up.
        Assert.False(level.ppmScript.levelMap.activeSelf);

        UnityHost.Run(1f);
        level.levelComponents.transform.Find("HelpScreen").GetComponent<HelpScreenManager>().panelTouched();
        // Closing the help sets startTime to the current time, so the second already spent on the
        // help screen does not count toward the level.
        Assert.Equal(Time.time, level.startTime);
        Assert.True(level.ppmScript.levelMap.activeSelf);

        level.createHelpPanel("Tap a monster to swing it", level.levelComponents.GetComponent<Canvas>());
        HelpManager text = UnityEngine.Object.FindObjectOfType<HelpManager>();
        Assert.Equal("Tap a monster to swing it", text.msg.text);
        UnityHost.Run(0.5f);
        float x = text.transform.position.x;
        text.cleanup();
        UnityHost.Run(0.45f);
        // Once cleanup starts, the text slides 600 units left in 0.45 s and is destroyed within
        // another 0.1 s.
        Assert.Equal(x - 600f, text.transform.position.x, 2);
        UnityHost.Run(0.1f);
        Assert.True(text == null);
    }

    [Theory]
    [InlineData(5, "Canvas_Level_4")]
    [InlineData(28, "Canvas_Level_32")]
    [InlineData(33, "Canvas_Level_27")]
    [InlineData(40, "Canvas_Level_39")]
    [InlineData(43, "Canvas_Level_41_3")]
    [InlineData(51, "Canvas_Level_40")]
    [InlineData(91, "Canvas_Level_81")]
    public void EachLevelLoadsItsLayout(int levelNumber, string layout)
    {
        // A generic layout is registered alongside the named one under final_levels/; the clone's
        // name shows that the named one was picked. For example, level 43 must load
        // Canvas_Level_41_3.
        PlayScene.Register(PlayScene.Layout(1));
        GameObject own = PlayScene.Layout(1);
        own.name = layout;
        UnityHost.RegisterResource("final_levels/" + layout, own);
        Assert.Equal(layout + "(Clone)", PlayScene.Play(levelNumber).levelComponents.name);
    }

    [Theory]
    [InlineData(26, 20)]
    [InlineData(36, 20)]
    [InlineData(42, 20)]
    [InlineData(52, 15)]
    [InlineData(62, 10)]
    [InlineData(70, 10)]
    [InlineData(76, 10)]
    [InlineData(88, 10)]
    [InlineData(27, 0)]
    public void OnlyTheListedLevelsAreTimed(int levelNumber, int seconds)
    {
        // A bare LevelManager without a scene is enough for this check; timerEnabled is set true
        // first, so a level that is not listed must clear it. Level 27 therefore ends with the
        // timer off and maxTime 0.
        LevelManager level = new GameObject("Level").AddComponent<LevelManager>();
        Game.timerEnabled = true;
        Game.setLevel(levelNumber);
        level.InitiateTimersForLevels();
        Assert.Equal(seconds > 0, Game.timerEnabled);
        Assert.Equal(seconds, Game.maxTime);
    }

    [Theory]
    [InlineData(12, 1, 0, 0, 2988, 2988, 1)]
    [InlineData(2500, 0, 0, 0, 0, 0, 0)]
    [InlineData(100, 1, 5000, 3, 2900, 5000, 3)]
    public void UpdateScoreScoresThePlayAndKeepsTheBest(int seconds, int stars, int oldScore, int oldStars, int score,
        int keptScore, int keptStars)
    {
        // Level 30 uses index 29 and its stars count in world 1. Worked rows: 12 s with 1 star
        // gives 2988, which beats 0 and is kept. 2500 s gives 0. 100 s with 1 star gives 2900, but
        // the old 5000 and 3 stars are kept.
        Game.setLevel(30);
        Game.gScores[29] = oldScore;
        Game.gStars[29] = oldStars;
        Game.updateScore(seconds, stars);
        Assert.Equal(score, Game.newLevelScore);
        Assert.Equal(oldScore, Game.oldLevelScore);
        Assert.Equal(oldStars, Game.oldStars);
        Assert.Equal(keptScore, Game.gScores[29]);
        Assert.Equal(keptStars, Game.gStars[29]);
        Assert.Equal(keptStars, Game.worldStars[1]);
    }

    [Theory]
    [InlineData(7, 0, 1, "jhulo_coins", 10)]
    [InlineData(7, 0, 2, "jhulo_coins", 20)]
    [InlineData(7, 0, 3, "jhulo_coins", 40)]
    [InlineData(4, 1, 3, "jhulo_coins", 10)]
    [InlineData(5, 0, 1, "boosters", 1)]
    [InlineData(6, 0, 1, "skips", 1)]
    [InlineData(6, 0, 0, null, 0)]
    public void TheRewardFollowsTheStarsBeaten(int levelNumber, int oldStars, int stars, string item, int amount)
    {
        // The old stars are seeded with 5000 points each. Only stars beyond the old count earn a
        // reward: level 7 gives 10, 20 and 40 coins for 1, 2 and 3 new stars; level 4 with 1 old
        // star and 3 new gives 10. Level 5 gives a booster, level 6 a skip.
        Game.gStars[levelNumber - 1] = oldStars;
        Game.gScores[levelNumber - 1] = 5000 * oldStars;
        LevelManager level = PlayScene.Start(levelNumber);
        for (int n = 1; n <= stars; n++)
        {
            PlayScene.Touch(StarPoint(level, n), level.balls[0]);
        }
        PlayScene.Win(level);
        foreach (string id in new[] { "jhulo_coins", "snails", "boosters", "skips" })
        {
            Assert.Equal(id == item ? amount : 0, StoreInventory.GetItemBalance(id));
        }
        // The top crown shows only when nothing was earned, as with no stars at all.
        Assert.Equal(item == null, level.ppmScript.topCrown.activeSelf);
    }
}
