/*
 * Drives the level-selection map and the menu's levels panel through the scripted Unity host. Each
 * test first seeds progress through the shared Game state. It then registers a hand-built
 * LEVELSELECTSCENE, loads it and checks the grid's sprites, labels, locks and page indicators, or
 * the scene that a press leads to. RegisterMap must run before Load, because only the scene
 * factory assigns the grid field that every helper reads. Skip tests initialise the store with
 * OBVOVANAssets before touching the skips balance, and Restart shows which progress and opened
 * groups persist.
 */
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelMapTests : GameTest
{
    /// <summary>
    /// Each sprite has a distinct name and is handed to the grid, so assertions can tell by
    /// reference which image the grid put on a button, a star or a page indicator.
    /// </summary>
    readonly Sprite played = new Sprite { name = "played" }, unplayed = new Sprite { name = "unplayed" };
    readonly Sprite oneStar = new Sprite { name = "star" }, emptyStar = new Sprite { name = "empty" };
    readonly Sprite pageOn = new Sprite { name = "pageOn" }, pageOff = new Sprite { name = "pageOff" };
    readonly Sprite noStar = new Sprite { name = "noStar" };
    /// <summary>
    /// Assigned by the scene factory each time LEVELSELECTSCENE loads and null before that, so
    /// Button, Label and Star work only after Load.
    /// </summary>
    LevelSelectionGrid grid;

    /// <summary>LEVELSELECTSCENE as the scene holds it: the grid under a canvas, 25 level buttons (label, three
    /// stars, lock), the two group locks and the page controls; the alert and error prefabs it instantiates.</summary>
    void RegisterMap()
    {
        RegisterErrorPanel();
        PlayScene.RegisterAlertPanel();
        // The lambda runs at load, not at registration, so grid and its children are rebuilt fresh
        // on every Load, including after a Restart.
        UnityHost.RegisterScene("LEVELSELECTSCENE", () =>
        {
            GameObject canvas = new GameObject("Canvas", typeof(Canvas));
            Func<string, GameObject> o = name => Child(canvas, name);
            grid = Add<LevelSelectionGrid>(canvas, "Grid");
            grid.soundPlayer = Add<MonoSoundPlayer>(canvas, "SoundPlayer");
            grid.levelSelectPanel = o("LevelSelectPanel");
            // One page of 25 buttons; every button gets a Text label, star1 to star3 images and a
            // lock child, the names that Label and Star look up.
            grid.levelButtonsArr = new GameObject[25];
            for (int i = 0; i < 25; i++)
            {
                GameObject button = Child(grid.levelSelectPanel, "Level" + (i + 1), typeof(Image), typeof(Button));
                Child(button, "Text", typeof(Text));
                Child(button, "star1", typeof(Image));
                Child(button, "star2", typeof(Image));
                Child(button, "star3", typeof(Image));
                Child(button, "lock");
                grid.levelButtonsArr[i] = button;
            }
            grid.worldNames = new GameObject[4];
            grid.particlesSystems = new ParticleSystem[4];
            for (int i = 0; i < 4; i++)
            {
                grid.worldNames[i] = o("World" + (i + 1));
                grid.particlesSystems[i] = Add<ParticleSystem>(canvas, "Particles" + (i + 1));
            }
            // Five page indicators and backgrounds, matching the five pages the paging test walks
            // before levelPageNum stops at 5.
            grid.levelPageSprites = new GameObject[5];
            grid.backImages = new Sprite[5];
            for (int i = 0; i < 5; i++)
            {
                grid.levelPageSprites[i] = Child(canvas, "Page" + (i + 1), typeof(Image));
                grid.backImages[i] = new Sprite { name = "back" + (i + 1) };
            }
            grid.finger1 = o("finger1");
            grid.finger2 = o("finger2");
            grid.tap1 = o("tap1");
            grid.tap2 = o("tap2");
            grid.smallLockButton = o("smallLockButton");
            grid.largeLockButton = o("largeLockButton");
            grid.group1Levels = o("group1Levels");
            grid.group2Levels = o("group2Levels");
            grid.smallLevelLock = o("smallLevelLock");
            grid.largeLevelLock = o("largeLevelLock");
            grid.smallLevelLockStarValue = Add<Text>(canvas, "smallStars");
            grid.largeLevelLockStarValue = Add<Text>(canvas, "largeStars");
            grid.starsAchieved = o("starsAchieved");
            grid.moreLevelsText = o("moreLevels");
            grid.worldStars = Add<Text>(canvas, "worldStars");
            grid.prevPageInd = o("prev");
            grid.nextPageInd = o("next");
            grid.backgroundPanel = Child(canvas, "Background", typeof(Image));
            grid.swirl = o("swirl");
            grid.achievementPanel = o("AchievementPanel");
            grid.achievementText = Add<Text>(grid.achievementPanel, "Text");
            grid.playedLevelImg = played;
            grid.unplayedLevelImg = unplayed;
            grid.noStarLevelImage = noStar;
            grid.one_stars = oneStar;
            grid.empty_star = emptyStar;
            grid.pageSelectedIndicator = pageOn;
            grid.pageUnselectedIndicator = pageOff;
        });
    }

    /// <summary>Records a finished level the way a win does.</summary>
    static void Played(int level, int stars)
    {
        // Selecting the level first makes updateScore record the stars against it; 30 is the score
        // passed for every recorded win.
        Game.selectedLevel = level;
        Game.updateScore(30, stars);
    }

    /// <summary>
    /// Marks max as the furthest level reached and selects the one after, e.g. Progress(27) gives
    /// max 27 and selected 28.
    /// </summary>
    static void Progress(int max)
    {
        Game.maxLevelAchieved = max;
        Game.selectedLevel = max + 1;
    }

    /// <summary>
    /// slot is zero-based within the current page, so on page 2 slot 0 shows level 26.
    /// </summary>
    GameObject Button(int slot) { return grid.levelButtonsArr[slot]; }

    string Label(int slot) { return Button(slot).GetComponentInChildren<Text>().text; }

    /// <summary>
    /// n runs from 1 to 3, matching the star1 to star3 children built in RegisterMap.
    /// </summary>
    GameObject Star(int slot, int n) { return Button(slot).transform.Find("star" + n).gameObject; }

    /// <summary>
    /// Null when no AlertManager exists, which lets tests check that a press opened nothing.
    /// </summary>
    static AlertManager Alert() { return UnityEngine.Object.FindObjectOfType<AlertManager>(); }

    [Fact]
    public void LevelMapShowsThePageOfTheSelectedLevel()
    {
        // Records levels 5, 26 and 27 with 3, 2 and 3 stars; the selected level 28 falls on page 2
        // (levels 26 to 50), which the map must open on.
        Played(5, 3);
        Played(26, 2);
        Played(27, 3);
        Progress(27);
        // Group index 1 is marked opened beforehand, so group1Levels shows while the large lock
        // stays up.
        Game.smallStarsOpened[1] = true;
        Game.achievementsUnlockedDisplay.Add("World 1 complete!");
        Game.achievementsUnlockedDisplay.Add("Spiky beaten!");
        RegisterMap();
        Load("LEVELSELECTSCENE");

        Assert.Equal(pageOn, grid.levelPageSprites[1].GetComponent<Image>().sprite);
        Assert.Equal(pageOff, grid.levelPageSprites[0].GetComponent<Image>().sprite);
        // Labels run to two past the furthest level: with max 27 the last number is 29, and slot 4
        // (level 30) is blank.
        Assert.Equal(new[] { "26", "27", "28", "29", "" }, new[] { Label(0), Label(1), Label(2), Label(3), Label(4) });
        // Buttons up to the selected level 28 use the played sprite; level 29 after it uses
        // unplayed.
        Assert.Equal(new[] { played, played, played, unplayed },
            new[] { 0, 1, 2, 3 }.Select(i => Button(i).GetComponent<Image>().sprite));
        // Level 26 has 2 stars, so star1 and star2 are full and star3 is empty.
        Assert.Equal(new[] { oneStar, oneStar, emptyStar }, new[] { 1, 2, 3 }.Select(n => Star(0, n).GetComponent<Image>().sprite));
        Assert.Equal(oneStar, Star(1, 3).GetComponent<Image>().sprite);
        Assert.Equal(emptyStar, Star(2, 1).GetComponent<Image>().sprite);
        // Level 28 shows its empty stars, while level 29's stars are hidden.
        Assert.True(Star(2, 1).activeSelf);
        Assert.False(Star(3, 1).activeSelf);
        Assert.True(grid.group1Levels.activeSelf);
        Assert.False(grid.smallLevelLock.activeSelf);
        Assert.False(grid.group2Levels.activeSelf);
        Assert.True(grid.largeLevelLock.activeSelf);
        Assert.Equal("50", grid.largeLevelLockStarValue.text);
        // 8 = 3 + 2 + 3, the stars recorded by the three Played calls.
        Assert.Equal("8", grid.worldStars.text);
        Assert.True(grid.prevPageInd.activeSelf && grid.nextPageInd.activeSelf);
        // Only the first queued message is shown, and it is taken off the queue, so the second one
        // stays.
        Assert.Equal("World 1 complete!", grid.achievementText.text);
        Assert.Equal(new[] { "Spiky beaten!" }, Game.achievementsUnlockedDisplay);

        // Issue 5: the looping pulse on this page bounces the next level's button.
        float biggest = 0f;
        // 120 frames give the looping scale time to push slot 2 (level 28) above 1.05 at some
        // point; only the peak is kept.
        for (int i = 0; i < 120; i++)
        {
            UnityHost.Frame();
            biggest = Math.Max(biggest, Button(2).transform.localScale.x);
        }
        Assert.True(biggest > 1.05f, "selected level never pulsed");

        // Page 3 covers levels 51 to 75; both lock labels move to that page's values.
        grid.nextPage();
        Assert.Equal(pageOn, grid.levelPageSprites[2].GetComponent<Image>().sprite);
        Assert.Equal("90", grid.smallLevelLockStarValue.text);
        Assert.Equal("110", grid.largeLevelLockStarValue.text);
        // Every level on page 3 is past the furthest level plus two, so even slot 0 is blank.
        Assert.Equal("", Label(0));

        // Back on page 1 the stars that page 3 hid are shown again for the played levels.
        grid.previousPage();
        // Two steps back from page 3 reach page 1, where slot 4 is level 5. Its third star was
        // hidden on page 3 and must be active and full again.
        grid.previousPage();
        Assert.Equal("5", Label(4));
        Assert.True(Star(4, 3).activeSelf);
        Assert.Equal(oneStar, Star(4, 3).GetComponent<Image>().sprite);

        // The home press changes scene only after a frame has run.
        grid.onHomeButtonClick();
        UnityHost.Frame();
        Assert.Equal("MAIN", ActiveScene);
    }

    [Fact]
    public void PagesStopAtBothEndsAndTheLastOneOffersMoreLevels()
    {
        // No progress is seeded here, so page 1 opens with the previous arrow hidden and the swirl
        // shown.
        RegisterMap();
        Load("LEVELSELECTSCENE");
        Assert.False(grid.prevPageInd.activeSelf);
        Assert.True(grid.swirl.activeSelf);
        // Level 1's button gets the noStar sprite, and level 2 gets unplayed.
        Assert.Equal(noStar, Button(0).GetComponent<Image>().sprite);
        Assert.Equal(unplayed, Button(1).GetComponent<Image>().sprite);
        // Paging back from page 1 leaves levelPageNum at 1.
        grid.previousPage();
        Assert.Equal(1, grid.levelPageNum);

        // Five presses from page 1 would reach page 6; the count stops at 5, the last page.
        for (int i = 0; i < 5; i++)
        {
            grid.nextPage();
        }
        Assert.Equal(5, grid.levelPageNum);
        Assert.False(grid.nextPageInd.activeSelf);
        Assert.True(grid.moreLevelsText.activeSelf);
        Assert.False(grid.starsAchieved.activeSelf);
        // Page 5 hides the level buttons and both lock panels and shows moreLevelsText in their
        // place.
        Assert.False(Button(0).activeSelf);
        Assert.False(grid.smallLevelLock.activeSelf || grid.largeLevelLock.activeSelf);

        // Page 4 brings the buttons back, with lock values of 150 and 170, and the swirl stays
        // off.
        grid.previousPage();
        Assert.True(Button(0).activeSelf);
        Assert.Equal("150", grid.smallLevelLockStarValue.text);
        Assert.Equal("170", grid.largeLevelLockStarValue.text);
        Assert.False(grid.swirl.activeSelf);
    }

    [Fact]
    public void UnlockingAGroupOpensItAndKeepsItOpenAfterARestart()
    {
        // Levels 3 to 19 at three stars each give 17 levels and 51 stars. With that, the small
        // lock button shows but the large one does not.
        for (int level = 3; level < 20; level++)
        {
            Played(level, 3);
        }
        Progress(25);
        RegisterMap();
        Load("LEVELSELECTSCENE");
        Assert.True(grid.smallLockButton.activeSelf);
        Assert.False(grid.largeLockButton.activeSelf);

        grid.unlockSmallLevels();
        // A second of frames passes before group1Levels is checked as open.
        UnityHost.Run(1f);
        Assert.True(grid.group1Levels.activeSelf);
        Assert.False(grid.smallLevelLock.activeSelf);

        // After Restart the opened flag is read back from the save, and the rebuilt map shows the
        // group open and offers the large lock.
        Restart();
        Assert.True(Game.smallStarsOpened[1]);
        RegisterMap();
        Load("LEVELSELECTSCENE");
        Assert.True(grid.group1Levels.activeSelf);
        Assert.True(grid.largeLockButton.activeSelf);

        grid.unlockLargeLevels();
        UnityHost.Run(1f);
        Assert.True(grid.group2Levels.activeSelf);
        Assert.False(grid.largeLevelLock.activeSelf);

        Restart();
        Assert.True(Game.largeStarsOpened[1]);
        // Opening groups leaves the furthest level at 25.
        Assert.Equal(25, Game.maxLevelAchieved);
    }

    [Fact]
    public void ChoosingALevelLoadsIt()
    {
        Progress(10);
        RegisterMap();
        Load("LEVELSELECTSCENE");

        // Level 13 is past the next level: its label is blank and a press does nothing.
        grid.levelButtonPressed(Button(12).GetComponent<Button>());
        UnityHost.Frame();
        Assert.Equal("LEVELSELECTSCENE", ActiveScene);
        Assert.Null(ErrorMessage());
        Assert.Null(Alert());

        // Level 12, one further, keeps its number, so a press offers the skip.
        grid.levelButtonPressed(Button(11).GetComponent<Button>());
        UnityHost.Frame();
        Assert.EndsWith("skip level 11?", Alert().skipText.text);

        // Slot 0 is level 1, which is already reachable: the press selects it and loads
        // MONSTERLOADERSCENE.
        grid.levelButtonPressed(Button(0).GetComponent<Button>());
        UnityHost.Frame();
        Assert.Equal("MONSTERLOADERSCENE", ActiveScene);
        Assert.Equal(1, Game.selectedLevel);

        // The panel's play button loads PLAYSCENE on level 11, the level after max 10, not on the
        // level picked on the map.
        LevelsPanelManager panel = LoadLevelsPanel();
        panel.playCurrentLevel();
        UnityHost.Frame();
        Assert.Equal("PLAYSCENE", ActiveScene);
        Assert.Equal(11, Game.selectedLevel);
    }

    [Theory]
    [InlineData(0, "You cannot replay level 0 yet! You can replay levels from 1 to  11")]
    [InlineData(11, "PLAYSCENE")]
    [InlineData(12, "skip level 11?")]
    [InlineData(13, "You cannot replay level 13 yet! You can replay levels from 1 to  11")]
    public void TheMapReplaysLevelsUpToTheNextAndOffersASkipOneFurther(int level, string outcome)
    {
        Progress(10);
        RegisterMap();
        Load("LEVELSELECTSCENE");
        grid.replayLevel(level);
        UnityHost.Frame();
        // Takes the error text if any, else the skip alert's text, else the active scene name;
        // EndsWith matches only the tail.
        string seen = ErrorMessage() ?? (Alert() != null ? Alert().skipText.text : ActiveScene);
        Assert.EndsWith(outcome, seen);
    }

    /// <summary>The menu's canvas with LoadOnClick and the levels panel with its number field; the launch flow
    /// has run already.</summary>
    static LevelsPanelManager LoadLevelsPanel()
    {
        Game.monsterLoaderPlayed = true;
        RegisterErrorPanel();
        UnityHost.RegisterScene("MAIN", () =>
        {
            GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(LoadOnClick));
            LevelsPanelManager panel = Add<LevelsPanelManager>(canvas, "LevelsPanel");
            panel.input = Add<InputField>(panel.gameObject, "Input");
        });
        Load("MAIN");
        // Looked up after Load, because the factory that creates the panel runs inside Load.
        return UnityEngine.Object.FindObjectOfType<LevelsPanelManager>();
    }

    /// <summary>
    /// An empty entry stays on MAIN and shows no error.
    /// </summary>
    [Theory]
    [InlineData("11", "PLAYSCENE")]
    [InlineData("12", "You cannot replay level 12 yet! You can replay levels from 1 to  11")]
    [InlineData("", "MAIN")]
    public void TheLevelsPanelReplaysLevelsUpToTheNext(string entry, string outcome)
    {
        Progress(10);
        LevelsPanelManager panel = LoadLevelsPanel();
        panel.input.text = entry;
        panel.replayLevel();
        UnityHost.Frame();
        Assert.Equal(outcome, ErrorMessage() ?? ActiveScene);
    }

    [Fact]
    public void SkipOnTheMapTakesASkipAndShowsTheNextLevel()
    {
        // The store is initialised before GiveItem, since the skips balance is read and written
        // through StoreInventory.
        SoomlaStore.Initialize(new OBVOVANAssets());
        StoreInventory.GiveItem("skips", 1);
        Progress(49);
        RegisterMap();
        Load("LEVELSELECTSCENE");
        grid.skipLevel();
        UnityHost.Frame();
        Assert.EndsWith("Would you like to skip level 50?", Alert().skipText.text);
        // While the skip alert is open, timeScale is 0; it goes back to 1 once the alert closes.
        Assert.Equal(0f, Time.timeScale);

        // Yes spends the skip and raises max to 50. It also opens small group 2 and moves the map
        // to page 3, with level 51 in slot 0.
        Alert().onSkipYes();
        UnityHost.Frame();
        Assert.Equal(0, StoreInventory.GetItemBalance("skips"));
        Assert.Equal(50, Game.maxLevelAchieved);
        Assert.Equal(51, Game.selectedLevel);
        Assert.True(Game.smallStarsOpened[2]);
        Assert.Equal(3, grid.levelPageNum);
        Assert.Equal("51", Label(0));
        Assert.True(grid.group1Levels.activeSelf);
        Assert.Null(Alert());
        Assert.Equal(1f, Time.timeScale);

        // After Restart the progress and the spent balance persist; the store is initialised again
        // before its balance is read.
        Restart();
        Assert.Equal(50, Game.maxLevelAchieved);
        Assert.True(Game.smallStarsOpened[2]);
        SoomlaStore.Initialize(new OBVOVANAssets());
        Assert.Equal(0, StoreInventory.GetItemBalance("skips"));
    }

    [Fact]
    public void SkipWithNoSkipsLeftOpensTheShopOnSkips()
    {
        SoomlaStore.Initialize(new OBVOVANAssets());
        Progress(24);
        RegisterMap();
        Load("LEVELSELECTSCENE");
        grid.skipLevel();
        UnityHost.Frame();
        Alert().onSkipYes();
        UnityHost.Frame();
        // With a zero balance, yes leaves max at 24, selects the SKIPS category and leaves
        // SHOPPINGSCENE loaded.
        Assert.Equal(24, Game.maxLevelAchieved);
        Assert.Equal(_Enums.ShopCategorySelected.SKIPS, Game.categorySelected);
        Assert.True(SceneManager.GetSceneByName("SHOPPINGSCENE").isLoaded);
    }

    /// <summary>A skip to the last level of a world or of a world's small group opens the group that follows.
    /// small/large: the group opened (0: none, world 1's groups are open from the start).</summary>
    [Theory]
    [InlineData(25, 1, 0)]
    [InlineData(26, 1, 0)]
    [InlineData(35, 0, 1)]
    [InlineData(40, 0, 0)]
    [InlineData(50, 2, 0)]
    [InlineData(51, 2, 0)]
    [InlineData(60, 0, 2)]
    [InlineData(75, 3, 0)]
    [InlineData(76, 3, 0)]
    [InlineData(86, 0, 3)]
    public void ASkipAtAWorldEdgeOpensTheNextGroup(int skippedLevel, int small, int large)
    {
        // The alert prefab is driven directly rather than through the map. TheStart with SKIP sets
        // it up, and one frame runs before onSkipYes.
        SoomlaStore.Initialize(new OBVOVANAssets());
        StoreInventory.GiveItem("skips", 1);
        PlayScene.RegisterAlertPanel();
        Progress(skippedLevel - 1);
        GameObject alert = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject)));
        alert.SendMessage("TheStart", _Enums.AlertType.SKIP);
        UnityHost.Frame();
        alert.GetComponent<AlertManager>().onSkipYes();

        // Index 0 starts true in both arrays, so the 0 (none) cases rewrite a true flag. For
        // example, (35, 0, 1) expects only large[1] opened beyond world 1.
        bool[] smallOpened = { true, false, false, false }, largeOpened = { true, false, false, false };
        smallOpened[small] = largeOpened[large] = true;
        Assert.Equal(smallOpened, Game.smallStarsOpened);
        Assert.Equal(largeOpened, Game.largeStarsOpened);
    }
}
