/*
 * Drives the snail, shield and skip boosters on the play panel of a level started through
 * PlayScene. An accepted press raises an AlertManager prompt that pauses time. A refused one shows
 * an error, opens the shop on the booster's category, shows a disabled alert or does nothing,
 * depending on the case. Stock is given through StoreInventory and read back, to check that only
 * an accepted booster is spent. A last theory sends TheStart to the alert prefab for each
 * AlertType, checking which child panels it shows and that a collision closes all but the skip
 * prompt.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using _Enums;

/// <summary>The snail, shield and skip boosters of the play panel and the alerts they raise.</summary>
public class BoosterTests : GameTest
{
    /// <summary>
    /// Null once no AlertManager is left in the scene, which is how the tests check that an alert
    /// has closed.
    /// </summary>
    static AlertManager Alert() { return Object.FindObjectOfType<AlertManager>(); }

    static BallController Ball(LevelManager level, int i) { return level.balls[i].GetComponent<BallController>(); }

    /// <summary>
    /// Both conditions must hold: the shop scene loaded and the game's selected category set to the
    /// refused booster.
    /// </summary>
    static bool ShopOpenOn(ShopCategorySelected category)
    {
        return SceneManager.GetSceneByName("SHOPPINGSCENE").isLoaded && Game.categorySelected == category;
    }

    [Fact]
    public void ASnailHalvesTheBallSpeedsAndTakesOneSnail()
    {
        LevelManager level = PlayScene.Start(10);
        StoreInventory.GiveItem("snails", 2);
        level.ppmScript.snailPressed();
        UnityHost.Frame();
        Assert.True(Alert().snailPanel.activeSelf);
        // The snail prompt holds the game at a time scale of 0 until it is answered.
        Assert.Equal(0f, Time.timeScale);

        Alert().onYes();
        UnityHost.Frame();
        Assert.Null(Alert());
        Assert.Equal(1f, Time.timeScale);
        // Accepting sets every ball's speed to 3, spends one of the two snails and shows the snail
        // image on the panel.
        Assert.All(level.balls, b => Assert.Equal(3f, b.GetComponent<BallController>().speed));
        Assert.Equal(1, StoreInventory.GetItemBalance("snails"));
        Assert.True(level.ppmScript.snailImage.activeSelf);
    }

    /// <summary>A snail is refused once a ball swings (the disabled alert), when a ball is at 0.5 or slower (here
    /// after one snail on a ball of speed 1) and, with none left, the shop opens on snails.</summary>
    [Theory]
    [InlineData("clicked", 2, "alert")]
    [InlineData("slow", 2, "A snail cannot be applied since the bubble monsters have reached their minimum speed.")]
    [InlineData("none", 0, "shop")]
    public void ASnailIsRefusedAfterAClickAtMinimumSpeedOrWithNoneLeft(string state, int snails, string outcome)
    {
        // Registered so that the minimum-speed refusal can load an error panel, whose text
        // ErrorMessage then reads.
        RegisterErrorPanel();
        LevelManager level = PlayScene.Start(10);
        StoreInventory.GiveItem("snails", snails);
        if (state == "clicked")
        {
            Ball(level, 0).onMouseUp();
        }
        if (state == "slow")
        {
            // Ball 1 at speed 1 drops to 0.5 with this first snail. That snail is spent, so the
            // expected balance falls by one before the second press.
            Ball(level, 1).speed = 1f;
            level.ppmScript.snailPressed();
            UnityHost.Frame();
            Alert().onYes();
            UnityHost.Frame();
            snails--;
        }
        level.ppmScript.snailPressed();
        UnityHost.Frame();

        AlertManager alert = Alert();
        // Only the clicked case leaves an alert open; the other refusals show an error or the shop
        // instead.
        Assert.Equal(state == "clicked", alert != null);
        // The outcome is the first that applies: an error panel's text, then "shop" when the shop
        // is open on snails, then "alert" when the message and OK panels are shown without the
        // snail panel.
        Assert.Equal(outcome, ErrorMessage() ?? (ShopOpenOn(ShopCategorySelected.SNAILS) ? "shop" : null)
            ?? (alert.msgPanel.activeSelf && alert.okPanel.activeSelf && !alert.snailPanel.activeSelf ? "alert" : null));
        if (alert != null)
        {
            alert.onOk();
            UnityHost.Frame();
            Assert.Null(Alert());
        }
        // Whatever the refusal, the snail is not enabled and the stock given is untouched, apart
        // from the snail spent in the slow case.
        Assert.False(Game.snailEnabled);
        Assert.Equal(snails, StoreInventory.GetItemBalance("snails"));
    }

    [Fact]
    public void AShieldGuardsTheTappedBallFromCollisions()
    {
        LevelManager level = PlayScene.Start(10);
        PlayPanelManager hud = level.ppmScript;
        StoreInventory.GiveItem("boosters", 2);
        hud.shieldPressed();
        UnityHost.Frame();
        Assert.True(Alert().shieldPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Alert().onShieldPanelOk();
        UnityHost.Frame();
        // Confirming the shield prompt shows a help screen and a panel that blocks clicks.
        // Touching it clears the blocker and leaves only the back button among the panel's
        // controls.
        Assert.True(hud.shieldHelpScreen.activeSelf);
        Assert.True(hud.blockClickPanelObj.activeSelf);

        hud.panelTouched();
        UnityHost.Frame();
        Assert.False(hud.blockClickPanelObj.activeSelf);
        Assert.True(hud.backButton.activeSelf);
        Assert.False(hud.shield.activeSelf || hud.snail.activeSelf || hud.skip.activeSelf || hud.levelMapButton.activeSelf);

        BallController shielded = Ball(level, 0);
        // While a shield is being placed, a tap marks the ball instead of swinging it. It hangs a
        // ShieldImage copy as the ball's first child and spends one of the two boosters. The next
        // frame brings back the shield and map buttons.
        shielded.onMouseUp();
        Assert.True(shielded.shieldMarked);
        Assert.False(shielded.ballClicked);
        Assert.Equal("ShieldImage(Clone)", shielded.transform.GetChild(0).name);
        Assert.Equal(1, StoreInventory.GetItemBalance("boosters"));
        UnityHost.Frame();
        Assert.True(hud.shield.activeSelf && hud.levelMapButton.activeSelf);
        Assert.False(hud.backButton.activeSelf);

        // Both balls now swing and touch each other both ways, yet no collision is recorded and
        // play goes on.
        shielded.onMouseUp();
        Ball(level, 1).onMouseUp();
        PlayScene.Touch(level.balls[0], level.balls[1]);
        PlayScene.Touch(level.balls[1], level.balls[0]);
        UnityHost.Frame();
        Assert.False(Game.collisionOccurred);
        Assert.True(Game.isPlaying);
    }

    /// <summary>With no shields left the shop opens on shields; with every ball swinging the press does nothing.</summary>
    [Theory]
    [InlineData(0, false, "shop")]
    [InlineData(1, true, "nothing")]
    public void AShieldIsRefusedWithNoneLeftOrNoBallToGuard(int shields, bool allClicked, string outcome)
    {
        LevelManager level = PlayScene.Start(10);
        StoreInventory.GiveItem("boosters", shields);
        if (allClicked)
        {
            // With both balls already swinging, no ball is left to guard.
            Ball(level, 0).onMouseUp();
            Ball(level, 1).onMouseUp();
        }
        level.ppmScript.shieldPressed();
        UnityHost.Frame();
        // A refused press raises no alert, leaves time running and never enters shield selection;
        // only the case with no shields opens the shop.
        Assert.Null(Alert());
        Assert.Equal(outcome, ShopOpenOn(ShopCategorySelected.SHIELDS) ? "shop" : "nothing");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Game.selectShield);
    }

    [Fact]
    public void SkipOnThePlayPanelTakesASkipAndLoadsTheLevelAfter()
    {
        // Level 25 is one past the highest beaten, so skipping it raises the highest to 25.
        Game.maxLevelAchieved = 24;
        LevelManager level = PlayScene.Start(25);
        StoreInventory.GiveItem("skips", 1);
        level.ppmScript.skipLevel();
        UnityHost.Frame();
        Assert.EndsWith("Would you like to skip level 25?", Alert().skipText.text);
        Assert.Equal(0f, Time.timeScale);

        Alert().onSkipYes();
        UnityHost.Run(1.3f);
        // After 1.3 s the skip must be spent, world 1's small stars opened, level 26 selected and
        // shown, and the old LevelManager destroyed, which Unity's bool conversion reports as
        // false.
        Assert.Equal(0, StoreInventory.GetItemBalance("skips"));
        Assert.Equal(25, Game.maxLevelAchieved);
        Assert.True(Game.smallStarsOpened[1]);
        Assert.Equal(26, Game.selectedLevel);
        Assert.False(level);
        LevelManager next = Object.FindObjectOfType<LevelManager>();
        Assert.Equal("26", next.ppmScript.currentLevel.text);
        Assert.True(Game.timerEnabled);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>Each alert the play panel raises shows only its own panels; a collision closes every alert but the
    /// skip prompt, which stays until answered.</summary>
    [Theory]
    [InlineData(AlertType.ABORT_GAME_FOR_HOME, "main2 abort abortOk")]
    [InlineData(AlertType.ABORT_GAME_FOR_MAP, "main2 abort abortOk")]
    [InlineData(AlertType.SNAIL, "main1 yes snail")]
    [InlineData(AlertType.SNAIL_DISABLED, "main1 msg ok")]
    [InlineData(AlertType.SHIELD_ENABLED, "main1 shield shieldOk")]
    [InlineData(AlertType.SKIP, "main1 skip skipOk")]
    public void EachAlertShowsItsPanelsAndACollisionClosesAllButTheSkip(AlertType type, string panels)
    {
        PlayScene.Register(PlayScene.Layout(1));
        // The alert prefab is instantiated directly and given its type through TheStart, with time
        // set to 0 before the first frame.
        GameObject alert = (GameObject)Object.Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject)));
        alert.SendMessage("TheStart", type);
        Time.timeScale = 0;
        UnityHost.Frame();
        // The expected string lists the active children in hierarchy order, such as "main1 yes
        // snail" for the snail prompt.
        Assert.Equal(panels, string.Join(" ", alert.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
            .Select(t => t.name)));

        Game.collisionOccurred = true;
        UnityHost.Frame();
        // Unity's bool conversion tells whether the alert object still exists; only the skip
        // prompt survives the collision.
        Assert.Equal(type == AlertType.SKIP, (bool)alert);
        if (alert)
        {
            // Cancelling the skip prompt closes it without skipping, so the highest level beaten
            // stays 0.
            alert.GetComponent<AlertManager>().onCancel();
            UnityHost.Frame();
            Assert.False(alert);
            Assert.Equal(0, Game.maxLevelAchieved);
        }
        // Every case ends with time running again.
        Assert.Equal(1f, Time.timeScale);
    }
}
