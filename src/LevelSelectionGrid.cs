/*
 * Builds the level-selection screen: a set of pages, each showing a grid of level buttons, lock
 * overlays, star counts and page indicators, all driven by progress data read from the GameManager
 * singleton. Start and Update work out the page of the selected level and call
 * loadLevelSelectionGrid, which redraws everything for levelPageNum. nextPage and previousPage
 * change that number and redraw. Button handlers turn a pressed label into a level number, then
 * either load that level, open the skip offer, or show an error panel. The lock buttons unlock a
 * level group through unlockSmallLevels or unlockLargeLevels and save. A coroutine that swings two
 * decorative balls runs alongside.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectionGrid : MonoBehaviour
{
    /// <summary>
    /// One-based page shown now: pages 1 to 4 hold level buttons, and any higher page shows the
    /// "more levels" view. Array lookups such as worldNames[levelPageNum - 1] rely on it staying at
    /// 1 or above.
    /// </summary>
    public int levelPageNum = 1;
    private int rows = 2, columns = 5;
    private int levelInt;
    /// <summary>
    /// Buttons of one page, in level order. Index 0 to 9 belong to the small group and the rest to
    /// the large group, so each lock hides or shows its half of the grid.
    /// </summary>
    public GameObject[] levelButtonsArr;
    public GameObject[] levelPageSprites;
    private bool levelUpdated;
    public Sprite myImageLocked;
    public Sprite myImageCompleted;
    public Sprite myImageLevel;
    public Sprite three_stars, two_stars, one_stars, empty_star;
    public Sprite pageSelected, pageNotSelected;
    public Sprite playedLevelImg, unplayedLevelImg;
    /// <summary>
    /// Button of the first level past the highest one finished, kept only while its page is the
    /// selected level's page; animateSelectedLevel pulses it.
    /// </summary>
    GameObject selectedLevelObj;
    public GameObject star1, star2, star3;
    public Sprite lockImg;
    public GameObject nextPageInd, prevPageInd;
    public Text worldStars;
    GameObject unlockLevelsPanel;
    GameObject errorPanel;
    public Text skipsAvailable;
    public GameObject skipLevelObj;
    /// <summary>
    /// Page count for the indicators and the next-page limit. Start sets it to 5, so
    /// levelPageSprites and backImages need at least that many entries.
    /// </summary>
    public int numPages;
    bool selectedLevelScaled;
    public FrontPageBall ballCtrl1, ballCtrl2;
    public GameObject ballImg1, ballImg2;
    bool ball1Clicked;
    bool firstBall1ImageUsed, firstBall2ImageUsed;
    public Sprite ballImage1, ballImage2, ballImage3, ballImage4;
    public GameObject selectedLevelButton;

    public GameObject starsAchieved;
    public GameObject moreLevelsText;

    public GameObject backgroundPanel;
    public Sprite[] backImages;

    public Sprite noStarLevelImage;
    public Sprite noStarLevelCompleteImage;

    public GameObject levelSelectPanel; //used to slide pages

    public GameObject group1Levels;
    public GameObject group2Levels;

    public GameObject smallLevelLock;
    public GameObject largeLevelLock;

    public Text smallLevelLockStarValue;
    public Text largeLevelLockStarValue;

    /// <summary>
    /// Sum of the four worlds' stars, rebuilt on each grid load and compared with each lock's
    /// required star count.
    /// </summary>
    int totalStars;
    public Text achievementText;
    public GameObject achievementPanel;
    public GameObject[] worldNames;
    public GameObject swirl;

    public GameObject finger1;
    public GameObject tap1;
    public GameObject finger2;
    public GameObject tap2;

    public bool fingerMoving;

    public GameObject smallLockButton;
    public GameObject largeLockButton;

    public Sprite pageSelectedIndicator;
    public Sprite pageUnselectedIndicator;

    /// <summary>
    /// True while a lock shakes in a loop. Later loads use it to stop the tweens, and the large
    /// lock may only start shaking when the small one isn't.
    /// </summary>
    bool smallLockShaking;
    bool largeLockShaking;

    public MonoSoundPlayer soundPlayer;

    public GameObject topPanel;
    public GameObject bottomPanel;
    public GameObject levelPanel;

    public ParticleSystem[] particlesSystems;
    /// <summary>
    /// Particle system of the page on show, paused before a page switch so the old world's effect
    /// stops.
    /// </summary>
    public ParticleSystem activeParticleSystem;

    /// <summary>
    /// Polls a flag each frame that the GameManager raises after a skip. The page is recomputed for
    /// the new selected level and the grid is redrawn. The flag is then cleared so this runs once
    /// per skip.
    /// </summary>
    public void Update()
    {
        if (Singleton<GameManager>.Instance.skipDone)
        {
            int selectedLevel = Singleton<GameManager>.Instance.selectedLevel;
            // Integer division maps a level to its page. With 20 buttons a page, level 23 gives
            // (22 / 20) + 1 = page 2, and level 20 gives (19 / 20) + 1 = page 1.
            levelPageNum = ((selectedLevel - 1) / levelButtonsArr.Length) + 1;
            loadLevelSelectionGrid(-1);
            Singleton<GameManager>.Instance.skipDone = false;
        }
    }

    /// <summary>
    /// Despite its name, this sets the image's RGB to full white and its alpha to 0.55, so the
    /// image shows semi-transparent in its sprite's own colours.
    /// </summary>
    private void changeColorToGrey(Image img)
    {

        Color color = img.color;
        color.r = 1;
        color.g = 1;
        color.b = 1;

        color.a = 0.55f;
        img.color = color;

    }
    // Use this for initialization
    public void Start()
    {
        // Both music tracks are paused before the grid is drawn.
        Singleton<GameManager>.Instance.pauseBackMusic(1.07f);
        Singleton<GameManager>.Instance.pauseMenuBackMusic();
        // numPages must be set before loadLevelSelectionGrid, since that method loops over it to
        // draw the page indicators.
        numPages = 5;

        int selectedLevel = Singleton<GameManager>.Instance.selectedLevel;
        levelPageNum = ((selectedLevel - 1) / levelButtonsArr.Length) + 1;
        loadLevelSelectionGrid(-1);

        //ACHIEVEMENT PANEL
        if (Singleton<GameManager>.Instance.achievementsUnlockedDisplay.Count > 0)
        {
            // Only the first queued achievement message is shown per Start. It is removed from the
            // shared list, so the next visit shows the next one.
            achievementText.text = Singleton<GameManager>.Instance.achievementsUnlockedDisplay[0];
            iTween.MoveTo(achievementPanel, iTween.Hash("x", 20f, "y", 20f, "time", 0.8f));
            Singleton<GameManager>.Instance.achievementsUnlockedDisplay.RemoveAt(0);
            // The panel slides back out after four seconds.
            Invoke("closeAchievementPanel", 4);
        }

    }

    void closeAchievementPanel()
    {
        iTween.MoveTo(achievementPanel, iTween.Hash("x", 450f, "y", 300f, "time", 1.2f));
    }

    /// <summary>
    /// Four chained scale tweens with staggered delays give two quick 1.1x bounces within 0.4
    /// seconds. A looping tween on the next-page indicator calls this method again on every loop.
    /// </summary>
    void animateSelectedLevel()
    {
        iTween.ScaleTo(selectedLevelObj, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.1f, "easetype", "easeOutBack"));
        iTween.ScaleTo(selectedLevelObj, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f, "delay", 0.1f, "easetype", "easeOutExpo"));
        iTween.ScaleTo(selectedLevelObj, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.1f, "delay", 0.2f, "easetype", "easeOutBack"));
        iTween.ScaleTo(selectedLevelObj, iTween.Hash("x", 1f, "y", 1f, "time", 0.1f, "delay", 0.3f, "easetype", "easeOutExpo"));
    }
    /// <summary>
    /// Ball rotations start at exactly -0.5 and 0.5. The coroutine's strict comparisons (&lt; -0.5
    /// and &gt; 0.5) therefore stay false until a ball swings past its start point.
    /// </summary>
    void initiateLevelSelectBalls()
    {
        ballCtrl1.q.z = -0.5f;
        ballCtrl2.q.z = 0.5f;

        StartCoroutine(manageLevelSelectBalls());
    }

    /// <summary>
    /// Endless two-step loop that hands a swing back and forth between the two balls. In the first
    /// second, ball 2 is started once ball 1 has finished. Otherwise ball 1 is started when neither
    /// is running, and ball1Clicked records whose turn it is. In the next second, a ball that has
    /// swung past its threshold is stopped and its sprite is flipped between two images. The loop
    /// stops only with the coroutine itself, for example when the object is disabled or destroyed.
    /// </summary>
    IEnumerator manageLevelSelectBalls()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            // Ball 1 was started earlier and has since stopped, so the turn passes to ball 2.
            if (ballCtrl1.ballClicked == false && ball1Clicked == true)
            {
                ballCtrl2.ballClicked = true;
                ballImg2.SetActive(true);
                ball1Clicked = false;
            }

            // Neither ball is active and ball 1 doesn't hold the turn, so ball 1 starts. This is
            // also the first step after launch, when both flags are false.
            if (ballCtrl2.ballClicked == false && ball1Clicked == false)
            {
                ballCtrl1.ballClicked = true;
                ball1Clicked = true;
                ballImg1.SetActive(true);

            }


            yield return new WaitForSeconds(1f);
            if (ballCtrl1.ballClicked == true && ballCtrl1.q.z < -0.5f)
            {
                ballCtrl1.ballClicked = false;
                // Each finished swing alternates ball 1 between ballImage3 and ballImage1.
                // firstBall1ImageUsed records which one is showing.
                if (firstBall1ImageUsed == false)
                {
                    ballImg1.GetComponent<Image>().sprite = ballImage3;
                    firstBall1ImageUsed = true;
                }
                else
                {
                    ballImg1.GetComponent<Image>().sprite = ballImage1;
                    firstBall1ImageUsed = false;
                }
            }

            if (ballCtrl2.ballClicked == true && ballCtrl2.q.z > 0.5f)
            {
                ballCtrl2.ballClicked = false;
                // Same alternation for ball 2, between ballImage4 and ballImage2.
                if (firstBall2ImageUsed == false)
                {
                    ballImg2.GetComponent<Image>().sprite = ballImage4;
                    firstBall2ImageUsed = true;
                }
                else
                {
                    ballImg2.GetComponent<Image>().sprite = ballImage2;
                    firstBall2ImageUsed = false;
                }
            }
        }
    }

    /// <summary>
    /// The star shrinks from four times its size over one second. It is placed at a random spot
    /// with x between -250 and 250 and y between 100 and 500, floored to whole units.
    /// </summary>
    void showStar(GameObject tmpStar)
    {
        iTween.ScaleFrom(tmpStar, iTween.Hash("y", 4f, "x", 4f, "time", 1.0f));
        int randXpos = Mathf.FloorToInt(UnityEngine.Random.Range(-250f, 250f));
        int randYpos = Mathf.FloorToInt(UnityEngine.Random.Range(100f, 500f));
        RectTransform rectT = tmpStar.GetComponent<RectTransform>();
        rectT.anchoredPosition = new Vector2(randXpos, randYpos);
    }
    /// <summary>
    /// Redraws the whole screen for levelPageNum. punchRotateDirection sets the sign of the
    /// buttons' wobble: -1 when coming from Start, Update or nextPage, and 1 from previousPage.
    /// Pages 1 to 4 get world names, particles, lock states, button labels, sprites and stars.
    /// Higher pages hide the grid and show the "more levels" text. Page indicators, arrows and the
    /// background are updated in both cases.
    /// </summary>
    public void loadLevelSelectionGrid(int punchRotateDirection)
    {

        if (activeParticleSystem != null)
        {
            activeParticleSystem.Pause();
        }
        // Hand hints and lock buttons are hidden first. Only the lock-shake checks further down
        // turn them back on for the current page.
        finger1.SetActive(false);
        finger2.SetActive(false);
        smallLockButton.SetActive(false);
        largeLockButton.SetActive(false);

        if (levelPageNum <= 4)
        {

            // A lock left shaking from the page shown before is stopped and turned back upright
            // before the new page's state is applied.
            if (smallLockShaking == true)
            {
                iTween.Stop(tap1);
                iTween.Stop(smallLevelLock);
                iTween.RotateTo(smallLevelLock, iTween.Hash("z", 0, "time", 1f, "delay", 0.1f));
            }

            if (largeLockShaking == true)
            {
                iTween.Stop(tap2);
                iTween.Stop(largeLevelLock);
                iTween.RotateTo(largeLevelLock, iTween.Hash("z", 0, "time", 1f, "delay", 0.1f));
            }

            smallLockShaking = false;
            largeLockShaking = false;

            // All four world names and particle systems are switched off, then only the current
            // page's pair is switched on, so just one world's visuals stay active.
            for (int i = 0; i < 4; i++)
            {
                worldNames[i].SetActive(false);
                particlesSystems[i].gameObject.SetActive(false);
            }
            worldNames[levelPageNum - 1].SetActive(true);

            particlesSystems[levelPageNum - 1].gameObject.SetActive(true);
            activeParticleSystem = particlesSystems[levelPageNum - 1];
            activeParticleSystem.Play();

            // smallStarsOpened and largeStarsOpened hold one entry per world. An opened group is
            // shown at full scale, undoing any scale left by the unlock tween; a closed one shows
            // its lock and the star count needed to open it.
            if (Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] == true)
            {
                group1Levels.SetActive(true);
                group1Levels.transform.localScale = new Vector3(1, 1, 1);
                smallLevelLock.SetActive(false);
            }
            else
            {
                smallLevelLock.SetActive(true);
                smallLevelLockStarValue.text = Singleton<GameManager>.Instance.smallLevelUnlockStarsRequired[levelPageNum - 1].ToString();
                group1Levels.SetActive(false);
            }

            if (Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 1] == true)
            {
                group2Levels.SetActive(true);
                group2Levels.transform.localScale = new Vector3(1, 1, 1);
                largeLevelLock.SetActive(false);
            }
            else
            {
                largeLevelLock.SetActive(true);
                largeLevelLockStarValue.text = Singleton<GameManager>.Instance.largeLevelUnlockStarsRequired[levelPageNum - 1].ToString();
                group2Levels.SetActive(false);
            }

            // Lock overlays are brought back to full alpha, since the unlock methods fade them
            // out.
            iTween.ColorTo(smallLevelLock, iTween.Hash("a", 255, "time", 0.1f));
            iTween.ColorTo(largeLevelLock, iTween.Hash("a", 255, "time", 0.1f));

            // set content of the level selec grid
            for (int i = 0; i < levelButtonsArr.Length; i++)
            {
                levelButtonsArr[i].SetActive(true);
                // z rotation is reset to zero before a new punch is added, so a wobble from a
                // quick page change can't leave a button tilted.
                Vector3 tmpRotation = levelButtonsArr[i].transform.rotation.eulerAngles;
                tmpRotation.z = 0;
                levelButtonsArr[i].transform.rotation = Quaternion.Euler(tmpRotation);

                // Only buttons in an opened group wobble; buttons under a lock stay still.
                if (i < 10 && Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] == true)
                {
                    iTween.PunchRotation(levelButtonsArr[i], iTween.Hash("z", punchRotateDirection * 30.0f, "delay", 0.2));
                }
                if (i >= 10 && Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 1] == true)
                {
                    iTween.PunchRotation(levelButtonsArr[i], iTween.Hash("z", punchRotateDirection * 30.0f, "delay", 0.2));
                }

                // Level shown on this button. With 20 buttons a page, page 2 and index 0 give 20 +
                // 1 = 21. This local hides the field with the same name.
                int levelInt = ((levelPageNum - 1) * levelButtonsArr.Length) + (i + 1);
                Button levelB = levelButtonsArr[i].GetComponentInChildren<Button>();
                Image img = levelButtonsArr[i].GetComponent<Image>();

                // Levels up to the highest finished one show their number, the played sprite and
                // up to three filled stars.
                if (levelInt <= Singleton<GameManager>.Instance.maxLevelAchieved && levelInt >= 1)
                {
                    levelButtonsArr[i].GetComponentInChildren<Text>().text = levelInt.ToString();
                    levelButtonsArr[i].GetComponent<Image>().sprite = playedLevelImg;

                    // Star n is filled when gStars[level - 1] is at least n, so a level with 2
                    // stars gets star1 and star2 filled and star3 empty. Levels 1 and 2 never show
                    // stars.
                    foreach (Transform child in levelButtonsArr[i].transform)
                    { //change star images as per stars achieved
                        if (child.gameObject.name == "star1")
                        {
                            Image starImg = child.gameObject.GetComponentInChildren<Image>();
                            if (Singleton<GameManager>.Instance.gStars[levelInt - 1] >= 1)
                            {
                                starImg.sprite = one_stars;
                            }
                            else
                            {
                                starImg.sprite = empty_star;
                            }
                            if (levelInt > 2)
                            {
                                child.gameObject.active = true;
                            }
                            else
                            {
                                child.gameObject.active = false;
                            }
                        }

                        if (child.gameObject.name == "star2")
                        {
                            Image starImg = child.gameObject.GetComponentInChildren<Image>();
                            if (Singleton<GameManager>.Instance.gStars[levelInt - 1] >= 2)
                            {
                                starImg.sprite = one_stars;
                            }
                            else
                            {
                                starImg.sprite = empty_star;
                            }
                            if (levelInt > 2)
                            {
                                child.gameObject.active = true;
                            }
                            else
                            {
                                child.gameObject.active = false;
                            }
                        }

                        if (child.gameObject.name == "star3")
                        {
                            Image starImg = child.gameObject.GetComponentInChildren<Image>();
                            if (Singleton<GameManager>.Instance.gStars[levelInt - 1] >= 3)
                            {
                                starImg.sprite = one_stars;
                            }
                            else
                            {
                                starImg.sprite = empty_star;
                            }
                            if (levelInt > 2)
                            {
                                child.gameObject.active = true;
                            }
                            else
                            {
                                child.gameObject.active = false;
                            }
                        }
                    }

                    // star3 is moved to last sibling so it draws over the button's other children.
                    foreach (Transform child in levelButtonsArr[i].transform)
                    {  // to make star 3 appears front of image
                        if (child.gameObject.name == "star3")
                        {
                            child.SetAsLastSibling();
                        }
                    }
                }
                else if (levelInt > Singleton<GameManager>.Instance.maxLevelAchieved && Singleton<GameManager>.Instance.maxLevelAchieved < 100)
                {
                    // Two or more levels past the highest finished one get the unplayed sprite.
                    // The next playable level (max + 1) gets the played sprite.
                    if (levelInt >= Singleton<GameManager>.Instance.maxLevelAchieved + 2)
                    {
                        levelButtonsArr[i].GetComponent<Image>().sprite = unplayedLevelImg;
                    }
                    else
                    {
                        levelButtonsArr[i].GetComponent<Image>().sprite = playedLevelImg;
                    }

                    foreach (Transform child in levelButtonsArr[i].transform)
                    {
                        // Levels past max + 1 lose their stars, and past max + 2 their number.
                        // levelButtonPressed parses that text: max + 2 reaches the skip offer, and
                        // a blank label makes int.Parse fail and the press is ignored.
                        if (levelInt > Singleton<GameManager>.Instance.maxLevelAchieved + 1)
                        {
                            levelButtonsArr[i].GetComponentInChildren<Text>().text = levelInt > Singleton<GameManager>.Instance.maxLevelAchieved + 2 ? string.Empty : levelInt.ToString();
                            if (child.gameObject.name == "star1" || child.gameObject.name == "star2" || child.gameObject.name == "star3")
                            {
                                child.gameObject.active = false;
                            }
                        }
                        else
                        {
                            if (child.gameObject.name == "star1" || child.gameObject.name == "star2" || child.gameObject.name == "star3")
                            {
                                if (levelInt > 2)
                                {
                                    Image starImg = child.gameObject.GetComponentInChildren<Image>();
                                    starImg.sprite = empty_star;
                                    child.gameObject.active = true;
                                }
                                else
                                {
                                    child.gameObject.active = false;
                                }
                            }
                            // The page check keeps selectedLevelObj at the next playable level
                            // only when this page holds the selected level, so the pulse animation
                            // targets a button that is on screen.
                            if (levelPageNum == ((Singleton<GameManager>.Instance.selectedLevel - 1) / levelButtonsArr.Length) + 1)
                            {
                                selectedLevelObj = levelButtonsArr[i];
                            }

                            levelButtonsArr[i].GetComponentInChildren<Text>().text = levelInt.ToString();

                            if (child.gameObject.name == "lock")
                            {
                                child.gameObject.active = false;
                            }

                        }
                    }
                }

                // Worked example with max = 7: buttons 1 to 9 become clickable. Level 8 can be
                // played, and level 9 opens the skip offer through replayLevel.
                if (levelInt <= Singleton<GameManager>.Instance.maxLevelAchieved + 2)
                    levelB.interactable = true;

                // Levels 1 and 2 use the no-star images, with the completed version once they are
                // finished. They drop back to the unplayed sprite when two or more levels ahead of
                // progress.
                if (levelInt < 3)
                {
                    if (levelInt == 2)
                    {
                        if (Singleton<GameManager>.Instance.maxLevelAchieved >= 2)
                        {
                            img.sprite = noStarLevelCompleteImage;
                        }
                        else
                        {
                            img.sprite = noStarLevelImage;
                        }
                    }
                    if (levelInt == 1)
                    {
                        if (Singleton<GameManager>.Instance.maxLevelAchieved >= 1)
                        {
                            img.sprite = noStarLevelCompleteImage;
                        }
                        else
                        {
                            img.sprite = noStarLevelImage;
                        }
                    }
                    if (levelInt > Singleton<GameManager>.Instance.maxLevelAchieved + 1)
                    {
                        img.sprite = unplayedLevelImg;
                    }
                }
            }
            starsAchieved.SetActive(true);
            moreLevelsText.SetActive(false);

            // The star total is rebuilt from scratch on every load. The same sum drives the header
            // text and both lock checks.
            totalStars = 0;

            for (int i = 0; i < 4; i++)
            {
                totalStars = totalStars + Singleton<GameManager>.Instance.worldStars[i];
            }
            // The first page never offers a lock to open here. On later pages the shake, the hand
            // hint and the lock button appear only when a group is still closed and enough stars
            // are owned.
            if (levelPageNum > 1)
            {
                if (Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] == false ||
                    Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 1] == false)
                {
                    if (Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] == false
                        && totalStars >= Singleton<GameManager>.Instance.smallLevelUnlockStarsRequired[levelPageNum - 1])
                    {

                        // The small lock of a world is offered only after the previous world's
                        // large group is opened, which keeps worlds in order.
                        if (levelPageNum <= 1 ||
                            (levelPageNum > 1 && Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 2] == true))
                        {
                            invokePlayShakeSound();
                            // With looptype loop, oncomplete fires after every cycle. Each shake
                            // therefore queues the shake sound again, and each tap-scale cycle
                            // fades the tap hint again through blinkTap1.
                            iTween.ShakeRotation(smallLevelLock, iTween.Hash("z", 5, "time", 1f, "delay", 0.5f, "oncomplete", "invokePlayShakeSound", "oncompletetarget", gameObject, "looptype", "loop"));
                            smallLockButton.SetActive(true);
                            finger1.SetActive(true);
                            iTween.ScaleTo(tap1, iTween.Hash("x", 1f, "time", 0.1f, "delay", 0.8f, "oncomplete", "blinkTap1", "oncompletetarget", gameObject, "looptype", "loop"));
                            smallLockShaking = true;
                        }
                        else
                        {
                            smallLockButton.SetActive(false);
                        }

                    }
                    if (Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 1] == false)
                    {
                        // The large lock is offered only after the small group of the same world
                        // is open and while the small lock isn't shaking, so both locks never
                        // shake at once.
                        if (totalStars >= Singleton<GameManager>.Instance.largeLevelUnlockStarsRequired[levelPageNum - 1]
                            && smallLockShaking == false && Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] == true)
                        {
                            invokePlayShakeSound();
                            iTween.ShakeRotation(largeLevelLock, iTween.Hash("z", 5, "time", 1f, "delay", 0.5f, "oncomplete", "invokePlayShakeSound", "oncompletetarget", gameObject, "looptype", "loop"));
                            largeLockButton.SetActive(true);
                            finger2.SetActive(true);
                            iTween.ScaleTo(tap2, iTween.Hash("x", 1f, "time", 0.1f, "delay", 0.8f, "oncomplete", "blinkTap2", "oncompletetarget", gameObject, "looptype", "loop"));
                            largeLockShaking = true;
                        }
                        else
                        {
                            largeLockButton.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            // Past the last world, the grid, world names, groups and locks are hidden, and the
            // "more levels" text replaces the star total.
            for (int i = 0; i < levelButtonsArr.Length; i++)
            {
                levelButtonsArr[i].SetActive(false);
            }
            for (int i = 0; i < 4; i++)
            {
                worldNames[i].SetActive(false);
            }
            starsAchieved.SetActive(false);
            moreLevelsText.SetActive(true);
            group1Levels.SetActive(false);
            group2Levels.SetActive(false);
            smallLevelLock.SetActive(false);
            largeLevelLock.SetActive(false);
        }
        // set the page control
        for (int i = 0; i < numPages; i++)
        {
            // Every indicator is reset first, then only the current page's one is marked.
            levelPageSprites[i].transform.GetComponent<Image>().sprite = pageUnselectedIndicator;
        }
        levelPageSprites[levelPageNum - 1].transform.GetComponent<Image>().sprite = pageSelectedIndicator;

        // deactive or active the next button
        if (levelPageNum <= 1) {
            // Arrows are hidden on the first and last pages, so previousPage and nextPage can't
            // step outside 1..numPages through them.
            prevPageInd.SetActive(false);
        }else{
            prevPageInd.SetActive(true);
        }

        if (levelPageNum >= numPages)
        {
            nextPageInd.SetActive (false);
        }
        else
        {
            nextPageInd.SetActive (true);
        }

        // Clears the pulse of the page shown before.
        iTween.Stop(nextPageInd);
        if (levelPageNum <= 4)
        {
            worldStars.text = totalStars.ToString();
            // The looping tween sits on the next-page arrow, but each cycle's oncomplete pulses
            // the selected level's button. It only runs on the page of the selected level, and the
            // Stop call above ends it when another page is drawn.
            if(levelPageNum == ((Singleton<GameManager>.Instance.selectedLevel - 1) / levelButtonsArr.Length) + 1)
            {
                iTween.ScaleFrom(nextPageInd, iTween.Hash("y", 1f, "x", 1f, "delay",3.0f, "time", 0.5f, "oncomplete", "animateSelectedLevel", "oncompletetarget", gameObject, "looptype", "loop"));
            }
        }
            // Background is chosen per page, including the "more levels" page; only the first page
            // shows the swirl.
            backgroundPanel.transform.GetComponent<Image>().sprite = backImages[levelPageNum - 1];
            if (levelPageNum - 1 == 0)
            {
                swirl.SetActive(true);
            }
            else
            {
                swirl.SetActive(false);
            }
    }

    /// <summary>
    /// Every shake cycle calls this, so the shake sound plays 0.2 seconds after each cycle starts
    /// over.
    /// </summary>
    void invokePlayShakeSound()
    {
        Invoke("playShakeSound", 0.2f);
    }
    void playShakeSound()
    {
        soundPlayer.playLevelOpenShake();
    }
    /// <summary>
    /// Fades the tap hint out over 0.1 seconds, then back in after 0.4 seconds. Driven by the
    /// looping tap tween, this gives a steady blink.
    /// </summary>
    public void blinkTap1()
    {
        iTween.ColorTo(tap1, iTween.Hash("a", 0, "time", 0.1));
        iTween.ColorTo(tap1, iTween.Hash("a", 255, "time", 0.1, "delay", 0.4f));
    }

    public void blinkTap2()
    {
        iTween.ColorTo(tap2, iTween.Hash("a", 0, "time", 0.1));
        iTween.ColorTo(tap2, iTween.Hash("a", 255, "time", 0.1, "delay", 0.4f));
    }
    /// <summary>
    /// Opens the current world's small group. The shake and blink stop, the lock turns upright and
    /// fades out, and the world's flag is set. Progress is saved at once so the unlock persists.
    /// The group, the hidden lock and the hidden button are applied 0.7 seconds later by
    /// activateGroup1Levels, close to the end of the 0.8-second fade.
    /// </summary>
    public void unlockSmallLevels()
    {
        iTween.Stop(tap1);
        iTween.Stop(smallLevelLock);
        iTween.RotateTo(smallLevelLock, iTween.Hash("z", 0, "time", 1f, "delay", 0.1f));
        soundPlayer.playLevelsOpenedSound();
        Singleton<GameManager>.Instance.smallStarsOpened[levelPageNum - 1] = true;
        iTween.ColorTo(smallLevelLock, iTween.Hash("a", 0, "time", 0.8f, "easetype", "linear"));
        Invoke("activateGroup1Levels", 0.7f);
        iTween.ScaleFrom(group1Levels, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.2f));
        iTween.ColorTo(tap1, iTween.Hash("a", 0, "time", 0.2f));
        finger1.SetActive(false);
        GameManager.Save();
    }

    /// <summary>
    /// Mirror of unlockSmallLevels for the large group, with its lock, hint and tween target.
    /// </summary>
    public void unlockLargeLevels()
    {
        iTween.Stop(largeLevelLock);
        iTween.Stop(tap2);
        iTween.RotateTo(largeLevelLock, iTween.Hash("z", 0, "time", 1f, "delay", 0.1f));
        soundPlayer.playLevelsOpenedSound();
        Singleton<GameManager>.Instance.largeStarsOpened[levelPageNum - 1] = true;
        iTween.ColorTo(largeLevelLock, iTween.Hash("a", 0, "time", 0.8f, "easetype", "linear"));
        Invoke("activateGroup2Levels", 0.7f);
        iTween.ScaleFrom(group2Levels, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.2f));
        iTween.ColorTo(tap2, iTween.Hash("a", 0, "time", 0.2f));
        finger2.SetActive(false);
        GameManager.Save();
    }

    void activateGroup1Levels()
    {
        group1Levels.SetActive(true);
        smallLevelLock.SetActive(false);
        smallLockButton.SetActive(false);
    }

    void activateGroup2Levels()
    {
        group2Levels.SetActive(true);
        largeLevelLock.SetActive(false);
        largeLockButton.SetActive(false);
    }
    /// <summary>
    /// The panel tweens in from 700 units to the right, and positionLevelSelectPanel pins it back
    /// to x = 0 when done. The page number is incremented before the grid redraw, so the redraw
    /// uses the new page.
    /// </summary>
    public void nextPage()
    {
        if (levelPageNum < numPages)
        {
            iTween.MoveFrom(levelSelectPanel, iTween.Hash("x", 700f, "time", 0.3f, "oncomplete", "positionLevelSelectPanel", "oncompletetarget", gameObject));
            Singleton<GameManager>.Instance.playButtonClick();
            levelPageNum++;
            if (selectedLevelScaled == true)
            {
                RectTransform rectT = selectedLevelObj.GetComponent<RectTransform>();
                rectT.sizeDelta = new Vector2(83, 83);
                selectedLevelScaled = false;
            }
            loadLevelSelectionGrid(-1);
        }
    }

    public void previousPage()
    {

        if (levelPageNum > 1)
        {
            // Same as nextPage in the other direction: the panel comes from the left and the
            // wobble direction is positive.
            iTween.MoveFrom(levelSelectPanel, iTween.Hash("x", -700f, "time", 0.3f, "oncomplete", "positionLevelSelectPanel", "oncompletetarget", gameObject));
            Singleton<GameManager>.Instance.playButtonClick();
            levelPageNum--;
            if (selectedLevelScaled == true)
            {
                RectTransform rectT = selectedLevelObj.GetComponent<RectTransform>();
                rectT.sizeDelta = new Vector2(83, 83);
                selectedLevelScaled = false;
            }
            loadLevelSelectionGrid(1);
        }
    }

    /// <summary>
    /// Only x is reset to 0; the panel's y position is kept.
    /// </summary>
    void positionLevelSelectPanel()
    {
        RectTransform rectTr = levelSelectPanel.transform.GetComponent<RectTransform>();
        rectTr.anchoredPosition = new Vector2(0, rectTr.anchoredPosition.y);
    }

    public void leaderboardPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        Singleton<AndroidLeaderboardManager>.Instance.displayLeaderboard();
    }
    public void onHomeButtonClick()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        // The main scene replaces this one, because it is loaded in Single mode.
        SceneManager.LoadScene("MAIN", LoadSceneMode.Single);
        Invoke("cleanup", 0.4f);

    }


    /// <summary>
    /// Plays only levels 1 through the next unfinished one (max + 1). Level 1 goes to the monster
    /// loader; every other valid level opens the play scene. Any other number shows an error naming
    /// the replayable range.
    /// </summary>
    private void loadLevel(int level)
    {

        if (level <= Singleton<GameManager>.Instance.maxLevelAchieved + 1 && level >= 1)
        {
            Singleton<GameManager>.Instance.setLevel(level);
            Utility utility = new Utility();
            if (level == 1)
            {
                utility.loadMonsterLoader();
            }
            else
            {
                utility.loadPlayScene();
            }
        }
        else
        {
            levelsErrorMsg(level);
        }

    }

    public void skipLevelFromUI()
    {
        skipLevel();
    }

    public void skipLevel()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        buySkipLevel();
    }

    /// <summary>
    /// True for levels already finished, including any number at or below zero.
    /// </summary>
    public bool levelAvailable(int level)
    {
        if (level <= Singleton<GameManager>.Instance.maxLevelAchieved)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Instantiates the alert prefab from Resources and starts it in skip mode. SetParent with
    /// false keeps the prefab's local layout under this object's parent. Time scale is set to 0 to
    /// freeze time-driven updates behind the alert. A UnityException during the load shows the
    /// generic error panel.
    /// </summary>
    public void buySkipLevel()
    {
        try
        {
            GameObject alertPanel = Instantiate(Resources.Load("levels/AlertPanel", typeof(GameObject))) as GameObject;
            if (alertPanel != null)
            {
                alertPanel.SendMessage("TheStart", _Enums.AlertType.SKIP);
                alertPanel.transform.SetParent(transform.parent, false);
                Time.timeScale = 0;
            }
        }
        catch (UnityException)
        {
            loadErrorPanel();
        }
    }

    /// <summary>
    /// One level beyond the next playable one (max + 2) opens the skip offer; every other number
    /// goes through loadLevel's range check.
    /// </summary>
    public void replayLevel(int level)
    {
        if (level == Singleton<GameManager>.Instance.maxLevelAchieved + 2)
        {
            skipLevel();
        }
        else
        {
            loadLevel(level);
        }
    }

    public void levelButtonPressed(Button button)
    {   //called by levelselectgrid
        Singleton<GameManager>.Instance.playButtonClick();
        // The level number comes from the button's visible label, so the labels set in
        // loadLevelSelectionGrid decide which action a press triggers.
        string tmpStr = button.GetComponentInChildren<Text>().text;
        if (tmpStr != null)
        {
            try
            {
                int level = int.Parse(tmpStr);
                replayLevel(level);
            }
            catch (FormatException)
            {
            }
        }
        else
        {
            loadErrorPanel();
        }
    }
    public void cleanup()
    {

    }

    void loadErrorPanel()
    {
        // Error panels are loaded from Resources and placed under this object's parent, like the
        // alert panel. errorPanel holds only the latest one.
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        errorPanel.SendMessage("TheStart", "Oops! Something went wrong. Please try again");
        errorPanel.transform.SetParent(transform.parent, false);
    }

    void levelsErrorMsg(int level)
    {
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        // The message names the range 1 to max + 1, matching the limit checked in loadLevel.
        errorPanel.SendMessage("TheStart", "You cannot replay level " + level + " yet! You can replay levels from 1 to  " + (Singleton<GameManager>.Instance.maxLevelAchieved + 1));
        errorPanel.transform.SetParent(transform.parent, false);
    }

    public void cancel()
    {
        cleanup();
    }

    public void unlockLevels()
    {   //called when Unlock All Levels button is pressed

        // Opens the purchase panel under this object's parent, keeping the prefab's local layout.
        unlockLevelsPanel = Instantiate(Resources.Load("levels/PurchaseLevelsPanel1", typeof(GameObject))) as GameObject;

        unlockLevelsPanel.transform.SetParent(transform.parent, false);
        cleanup();
    }
}
