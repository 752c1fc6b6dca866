using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>Leaving a level from the play panel, and the buttons of the game over panel.</summary>
public class LeaveLevelTests : GameTest
{
    static AlertManager Alert() { return Object.FindObjectOfType<AlertManager>(); }

    /// <summary>Two balls set off and touch: the level is lost and the failure panel comes up.</summary>
    static void Lose(LevelManager level)
    {
        level.balls[0].GetComponent<BallController>().onMouseUp();
        level.balls[1].GetComponent<BallController>().onMouseUp();
        PlayScene.Touch(level.balls[0], level.balls[1]);
        UnityHost.Run(1.5f);
    }

    /// <summary>While playing, home and map ask first with time paused; after game over they leave at once. Only
    /// the way to the map keeps the level panel for the next level. At home only the menu music plays.</summary>
    [Theory]
    [InlineData("homePressed", false, "MAIN")]
    [InlineData("mapPressed", false, "LEVELSELECTSCENE")]
    [InlineData("homePressed", true, "MAIN")]
    [InlineData("mapPressed", true, "LEVELSELECTSCENE")]
    public void LeavingALevelAsksFirstWhilePlaying(string button, bool gameOver, string scene)
    {
        LevelManager level = PlayScene.Start(10);
        StartTests.RegisterMain();
        PlayPanelManager hud = level.ppmScript;
        if (gameOver)
        {
            Lose(level);
        }
        hud.SendMessage(button);
        UnityHost.Frame();
        if (!gameOver)
        {
            Assert.Equal("PLAYSCENE", ActiveScene);
            Assert.True(Alert().abortGamePanel.activeSelf && Alert().abortOkPanel.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Alert().onAbortGameOk();
            UnityHost.Frame();
        }
        Assert.Null(Alert());
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(!gameOver && scene == "LEVELSELECTSCENE", (bool)hud);
        if (scene == "MAIN")
        {
            UnityHost.Run(0.6f);
            // The level music, then the menu music.
            Assert.Equal(new[] { false, true }, Game.GetComponents<AudioSource>().Select(music => music.isPlaying));
        }
    }

    /// <summary>After a win (or a loss) of level 10: retry replays it, map shows the map, next plays level 11. The
    /// level played next, or one picked on the map, counts only its own balls and can be won.</summary>
    [Theory]
    [InlineData(true, "retryPressed", "PLAYSCENE", 10)]
    [InlineData(false, "retryPressed", "PLAYSCENE", 10)]
    [InlineData(false, "mapPressed", "LEVELSELECTSCENE", 10)]
    [InlineData(true, "nextLevelPressed", "PLAYSCENE", 11)]
    public void TheGameOverPanelReplaysShowsTheMapOrPlaysTheNextLevel(bool won, string button, string scene, int selected)
    {
        LevelManager level = PlayScene.Start(10, 3);
        if (won)
        {
            PlayScene.Win(level);
        }
        else
        {
            Lose(level);
        }
        GameObject panel = level.ppmScript.gameOverPanel;
        Assert.True(panel.activeInHierarchy);

        panel.SendMessage(button);
        UnityHost.Run(1.3f);
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(selected, Game.selectedLevel);
        Assert.False(level);
        LevelManager next = scene == "PLAYSCENE" ? Object.FindObjectOfType<LevelManager>() : PlayScene.Play(12);
        Assert.Equal(Game.selectedLevel.ToString(), next.ppmScript.currentLevel.text);
        Assert.Equal(3, next.ballsLeftToBeClicked);
        PlayScene.Win(next);
        Assert.True(Game.isSuccess);
        Assert.Equal(0, next.ballsLeftToBeClicked);
    }

    [Fact]
    public void CloseHidesTheGameOverPanel()
    {
        LevelManager level = PlayScene.Start(10);
        Lose(level);
        PlayPanelManager hud = level.ppmScript;
        hud.gameOverPanel.GetComponent<GameOverManager>().closeButtonPressed();
        Assert.True(hud.gameOverPanelAnim.GetBool("isHidden"));
        Assert.DoesNotContain(hud.gameOverPanel.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Assert.Equal("PLAYSCENE", ActiveScene);
    }

    /// <summary>Next goes to the map when the level after is the first of a world's group not yet opened (26, 36,
    /// 51, 61, 76, 86) or past the last; a level not yet beaten is played again.</summary>
    [Theory]
    [InlineData(25, 25, false, "LEVELSELECTSCENE", 26)]
    [InlineData(25, 25, true, "PLAYSCENE", 26)]
    [InlineData(35, 35, false, "LEVELSELECTSCENE", 36)]
    [InlineData(50, 50, false, "LEVELSELECTSCENE", 51)]
    [InlineData(60, 60, false, "LEVELSELECTSCENE", 61)]
    [InlineData(75, 75, false, "LEVELSELECTSCENE", 76)]
    [InlineData(85, 85, false, "LEVELSELECTSCENE", 86)]
    [InlineData(30, 30, false, "PLAYSCENE", 31)]
    [InlineData(100, 100, true, "LEVELSELECTSCENE", 100)]
    [InlineData(10, 9, false, "PLAYSCENE", 10)]
    public void NextGoesToTheMapWhenTheNextGroupIsLocked(int level, int max, bool opened, string scene, int selected)
    {
        SoomlaStore.Initialize(new OBVOVANAssets());
        Game.launch = false;
        Game.selectedLevel = level;
        Game.maxLevelAchieved = max;
        for (int world = 1; world < 4; world++)
        {
            Game.smallStarsOpened[world] = Game.largeStarsOpened[world] = opened;
        }
        GameOverManager panel = Add<GameOverManager>(new GameObject("Canvas"), "GameOverNewPanel");
        UnityHost.Frame();

        panel.nextLevelPressed();
        UnityHost.Frame();
        Assert.Equal(scene, ActiveScene);
        Assert.Equal(selected, Game.selectedLevel);
    }
}
