/*
 * Runs one swinging ball in a level. Once clicked, the ball rotates back and forth each frame and,
 * after a delay set by level and speed, reports itself successful unless setStatus records a
 * collision first. Start finds the level's LevelManager by tag and the collision effect template
 * under the level panel, and loads a click sound. A click either spends a shield booster on the
 * ball or starts the swing through setBallClicked, which schedules setMoveSuccessful. A failing
 * setStatus cancels that schedule and runs the collision sequence: an effect clone and scale
 * tweens, then deactivateBallObj when the last tween ends, then Explode at 0.8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BallController : MonoBehaviour {
    public bool ballClicked = false;
    /// <summary>
    /// Half-range of the swing in degrees. Start turns it into qStart at -1 + angle and qEnd at -1
    /// - angle about the z axis, so the default 90 swings from 89 to -91 degrees.
    /// </summary>
    public float angle = 90;
    /// <summary>
    /// Multiplies time in the sine that drives the swing and divides the constants in
    /// waitTimeForSuccess, so a faster ball both swings faster and succeeds sooner.
    /// </summary>
    public float speed = 6;
    /// <summary>
    /// Swing clock, advanced only while the ball is clicked and the game is playing, so a paused
    /// swing resumes from the same phase.
    /// </summary>
    public float startTime = 0.0f;
    /// <summary>
    /// setStatus takes its first branch only while this flag equals collisionOccurred, which holds
    /// at start when both are false.
    /// </summary>
    public bool moveSuccessful = false;
    public bool collisionOccurred = false;

    public Rigidbody rb;
    private LevelManager levelParent;
    private LevelManager levelMgr;
    /// <summary>
    /// Static, so setStatus calls from all balls are serialized against each other, not only calls
    /// on one ball.
    /// </summary>
    private static object statusLock = new object();
    private static object shieldLock = new object();
    private Quaternion qStart;
    private Quaternion qEnd;
    private Image ballImage;
    public Sprite ballImageSmile;
    public Sprite ballImageShocked;
    private GameObject ballClickSound;
    private AudioSource ballClickAudio;
    private GameObject ballImgObj;
    private GameObject explosionGlobal;
    public bool shieldMarked = false;
    public GameObject ballPath;
    private Image ballPathImage;
    public Sprite ballMovingArc;
    public GameObject collisionEffect;
    private GameObject collisionClone;
    private Sprite smileSprite;
    private Sprite movingArcSprite;

	// Use this for initialization
	void Start () {
        qStart = Quaternion.AngleAxis(-1 + angle, Vector3.forward);
        qEnd = Quaternion.AngleAxis(-1 - angle, Vector3.forward);
        // Needs an ancestor tagged LevelParent that carries a LevelManager. If there is none,
        // FindParentWithTag returns null and this GetComponent call fails.
        levelMgr = FindParentWithTag("LevelParent", transform).GetComponent<LevelManager>();

        // Looks two levels up for children whose names contain LevelPanel and takes their
        // collision_effects child as the effect template, replacing any inspector value; if
        // several match, the last one found wins.
        foreach (Transform child in transform.parent.parent) {
            if (child.gameObject.name.Contains("LevelPanel")) {
                foreach (Transform child2 in child) {
                    if (child2.gameObject.name.Contains("collision_effects")) {
                        collisionEffect = child2.gameObject;
                    }
                }
            }
        }

        ballImgObj = transform.Find("ballImg").gameObject;
        ballImage = ballImgObj.GetComponent<Image>();
        // The ball path image is looked up only on levels up to 15, and setBallClicked swaps its
        // sprite under the same level check.
        if (Singleton<GameManager>.Instance.selectedLevel <= 15) {
            ballPathImage = ballPath.GetComponent<Image>();
        }
        
        string sound = Singleton<GameManager>.Instance.getBallClickSound();
        // The click sound is a prefab named by GameManager, instantiated under this ball so its
        // AudioSource moves with it.
        ballClickSound = (GameObject)Instantiate(Resources.Load(sound, typeof(GameObject)));
        ballClickSound.transform.SetParent(transform, false);
        ballClickAudio = ballClickSound.GetComponent<AudioSource>();
        ballClickAudio.volume = ballClickAudio.volume + 0.8f;
        // Each ball gets its own random pitch between 0.7 and 1.5, so several clicked balls do not
        // sound alike.
        ballClickAudio.pitch = UnityEngine.Random.Range (0.7f, 1.5f);
        smileSprite = ballImageSmile;
        if (Singleton<GameManager>.Instance.selectedLevel <= 15) {
            movingArcSprite = ballMovingArc;
        }
    }
    
    /// <summary>
    /// Seconds before setMoveSuccessful fires, rounded by Mathf.RoundToInt, which sends halfway
    /// values to the even integer. With speed 6, levels below 2 give 4.5 / 6 = 0.75 -&gt; 1. Level
    /// 2 gives 6.3 / 6 = 1.05 -&gt; 1, or 0.75 -&gt; 1 for the red_pend_2 ball once any ball was
    /// clicked. Higher levels give 9 / 6 = 1.5 -&gt; 2.
    /// </summary>
    public int waitTimeForSuccess()
    {
        int waitForSuccessTime;
        if (Singleton<GameManager>.Instance.selectedLevel < 2)
        {
            waitForSuccessTime = Mathf.RoundToInt(4.5f / speed);
        }
        else if (Singleton<GameManager>.Instance.selectedLevel < 3)
        {
            if (transform.parent.gameObject.name.Contains("red_pend_2") && Singleton<GameManager>.Instance.oneBallClicked)
            {
                waitForSuccessTime = Mathf.RoundToInt(4.5f / speed);
            }
            else
            {
                waitForSuccessTime = Mathf.RoundToInt(6.3f / speed);
            }
        }
        else
        {
            waitForSuccessTime = Mathf.RoundToInt(9.0f / speed);
        }
        return waitForSuccessTime;
    }
    /// <summary>
    /// Hover feedback: dims an unclicked ball to half brightness and keeps its alpha.
    /// </summary>
    public void onMouseEnter() {
        if (!ballClicked && ballImage) {
            Color colorTemp = ballImage.color;
            colorTemp.r = 0.5f;
            colorTemp.g = 0.5f;
            colorTemp.b = 0.5f;
            ballImage.color = colorTemp;
        }
    }

    /// <summary>
    /// Leaving the ball also counts as clicking it. It plays the click sound, restores the colour,
    /// marks the ball and the GameManager as clicked and schedules setMoveSuccessful. Unlike
    /// onMouseUp, it does not check for shield mode, swap the path sprite or set the level end
    /// time.
    /// </summary>
    public void onMouseExit() {
        if (!ballClicked) {
            if (Singleton<GameManager>.Instance.soundEnabled) {
                ballClickAudio.Play();
            }
            if (ballImage) {
                Color colorTemp = ballImage.color;
                colorTemp.r = 255f;
                colorTemp.g = 255f;
                colorTemp.b = 255f;
                ballImage.color = colorTemp;
            }
            ballClicked = true;
            Singleton<GameManager>.Instance.oneBallClicked = true;
            ballImage.sprite = smileSprite;
            int waitForSuccessTime = waitTimeForSuccess();
            Invoke("setMoveSuccessful", waitForSuccessTime);   
        }
    }

    /// <summary>
    /// Handles a click on an unclicked ball. In shield mode it puts a shield on the ball instead of
    /// starting it, so the ball stays unclicked.
    /// </summary>
    public void onMouseUp() {
        if (!ballClicked) {
            if (ballImage) {
                ballImage.color = Color.white;
            }
            if (Singleton<GameManager>.Instance.selectShield)
            {
                // shieldLock is static, so it is shared by every ball. shieldMarked keeps one ball
                // from using up more than one booster.
                lock (shieldLock)
                {
                    if (!shieldMarked)
                    {
                        GameObject shieldImgObj = (GameObject)Instantiate(Resources.Load("levels/ShieldImage", typeof(GameObject)));
                        shieldImgObj.transform.SetParent(transform, false);
                        shieldImgObj.transform.SetAsFirstSibling();
                        iTween.ScaleFrom(shieldImgObj, iTween.Hash("x", 3f, "y", 3f, "time", 1.5f));
                        iTween.ColorFrom(shieldImgObj, new Color(1, 1, 0.5f), 1.5f); 
                        // Being the first sibling, the shield is drawn behind the ball image;
                        // copying the image's anchored position centres it on the ball.
                        shieldImgObj.GetComponent<RectTransform>().anchoredPosition = ballImgObj.GetComponent<RectTransform>().anchoredPosition;
                        Singleton<GameManager>.Instance.shieldMarked = true;
                        shieldMarked = true;
                        // Spends one item from the boosters inventory in the Soomla store.
                        Soomla.Store.StoreInventory.TakeItem("boosters", 1);
                        levelMgr.soundPlayer.playSnailShieldUsedSound();
                    }
               }
            }
            else
            {
                if (Singleton<GameManager>.Instance.soundEnabled)
                {
                    ballClickAudio.Play();
                }
                setBallClicked();
                iTween.RotateBy(ballImgObj, iTween.Hash("z", 2.0f));
                // After this click, if no ball in the level is left unclicked, the level records
                // the current time as endTime.
                bool anyBallUnclicked = false;
                foreach (GameObject b in levelMgr.balls)
                {
                    BallController bc = b.GetComponent<BallController>();
                    if (!bc.ballClicked)
                    {
                        anyBallUnclicked = true;
                    }
                }
                if (!anyBallUnclicked)
                {
                    levelMgr.endTime = Time.time;
                }
            }   
        }
    }
    /// <summary>
    /// Starts the swing: Update begins rotating once ballClicked is true, and setMoveSuccessful is
    /// scheduled after waitTimeForSuccess seconds.
    /// </summary>
    public void setBallClicked() {
        ballClicked = true;
        int waitForSuccessTime = waitTimeForSuccess();
        Singleton<GameManager>.Instance.oneBallClicked = true;
        ballImage.sprite = ballImageSmile;
        if (Singleton<GameManager>.Instance.selectedLevel <= 15) {
            ballPathImage.sprite = movingArcSprite;
        }
        Invoke("setMoveSuccessful", waitForSuccessTime);
    }

    private void setBallPathImage() {
        ballPathImage.sprite = movingArcSprite;
    }

    private void setBallSmileImage() {
        ballImage.sprite = ballImageSmile;
    }

    public void OnMouse1Down() {
        if (!ballClicked && ballImage) {
            ballImage.color = Color.gray;
        }
    }

    /// <summary>
    /// Collision sequence for this ball: shocked sprite and an effect clone. The ball image grows
    /// to 1.2 from 0.1 s, springs back from 1.2 at 0.3 s and grows to 1.4 at 0.5 s, then
    /// deactivateBallObj runs at about 0.7 s. The explosion follows at 0.8 s and the clone is
    /// destroyed at 1.5 s.
    /// </summary>
    private void instantiateCollisionEffect(GameObject explosion) {
        explosionGlobal = explosion;
        ballImage.sprite = ballImageShocked;
        if (!(transform.parent.gameObject.name.Contains("red_pend_cool")))
        {
            ballImgObj.transform.GetChild(0).gameObject.SetActive(false);//close eyes if laser has been hit
        }
        // Any exception while building the effect is swallowed, so the explosion, fail sound and
        // panel shake below still happen.
        try {
            collisionClone = Instantiate(collisionEffect, ballImgObj.transform.position, ballImgObj.transform.rotation) as GameObject;
            // The clone is parented three levels above the ball image, so it stays visible after
            // deactivateBallObj hides the image.
            collisionClone.transform.SetParent(ballImgObj.transform.parent.parent.parent);
            collisionClone.SetActive(true);
            iTween.ScaleTo(collisionClone, iTween.Hash("y", 1.4f, "x", 1.4f, "time", 0.1f));
            iTween.ScaleTo(ballImgObj, iTween.Hash("y", 1.2f, "x", 1.2f, "time", 0.2f, "delay", 0.1f));
            iTween.ScaleFrom(ballImgObj, iTween.Hash("y", 1.2f, "x", 1.2f, "delay", 0.3, "time", 0.2f));
            iTween.ScaleTo(ballImgObj, iTween.Hash("y", 1.4f, "x", 1.4f, "delay", 0.5f, "time", 0.2f, "oncomplete", "deactivateBallObj", "oncompletetarget", this.gameObject));
            Destroy(collisionClone, 1.5f);
        } catch (Exception) {
        }
        Invoke("Explode", 0.8f); // EXPLODE
        playFailedSound();
        iTween.ShakePosition(levelMgr.levelPanel, new Vector3(-0.1f, 0f, 0f), 0.4f);
    }

    private void playFailedSound() {
        levelMgr.soundPlayer.playFailSound();
    }

    /// <summary>
    /// Runs as the oncomplete of the last scale tween. It hides the ball image and animates the
    /// clone's children by name: the big ring grows and fades, the small ring shrinks and fades,
    /// and the stars shrink. It relies on collisionClone, which is destroyed 1.5 s after creation.
    /// </summary>
    private void deactivateBallObj() {
        ballImgObj.SetActive(false);
        foreach(Transform child in collisionClone.transform) {
            iTween.ColorTo(child.gameObject, iTween.Hash("a", 255, "time", 0.1f));
            if (child.gameObject.name.Contains("big_ring")) {
                iTween.ScaleTo(child.gameObject, iTween.Hash("y", 3f, "x", 3f, "time", 0.8f, "delay", 0.1f));
                iTween.ColorTo(child.gameObject, iTween.Hash("a", 0f, "time", 0.3f, "delay", 0.1f));
            }
            if (child.gameObject.name.Contains("small_ring")) {
                iTween.ScaleTo(child.gameObject, iTween.Hash("y", 0f, "x", 0f, "time", 0.1f, "delay", 0.3f));
                iTween.ColorTo(child.gameObject, iTween.Hash("a", 0f, "time", 0.1f, "delay", 0.4f));
            }
            if (child.gameObject.name.Contains("star")) {
                iTween.ScaleTo(child.gameObject, iTween.Hash("y", 0f, "x", 0f, "time", 1f, "delay", 0.3f));
            }
        }
    }

    /// <summary>
    /// Spawns the explosion prefab stored by instantiateCollisionEffect at the ball image's
    /// position, with z forced to 0. It looks the image up again by name through a local that
    /// shadows the field, and does nothing if the image is gone.
    /// </summary>
    private void Explode() {
        GameObject ballImgObj = null;
        if (transform.Find("ballImg") != null)
        {
            ballImgObj = transform.Find("ballImg").gameObject;
            if (ballImgObj)
            {
                Vector3 ballImgPos = ballImgObj.transform.position;
                ballImgPos.z = 0.0f;
                AudioSource explosionAudioSource = explosionGlobal.GetComponent<AudioSource>();
                if (explosionAudioSource != null)
                {
                    // The prefab's mute is set before Instantiate so the copy inherits it.
                    explosionAudioSource.mute = !Singleton<GameManager>.Instance.soundEnabled;
                }
                Instantiate(explosionGlobal, ballImgPos, ballImgObj.transform.rotation);
                iTween.Stop(ballImgObj);
            }
        }
    }
    /// <summary>
    /// Drops the pending setMoveSuccessful call, so a ball that collided is not reported successful
    /// later.
    /// </summary>
    public void cancelSuccessInvoke()
    {
        CancelInvoke("setMoveSuccessful");
    }
    /// <summary>
    /// Sets ballClicked directly. False halts the swing in Update and re-enables hover and click
    /// handling, but leaves any scheduled setMoveSuccessful in place.
    /// </summary>
    public void setBallMovement(bool value) {
        ballClicked = value;
    }
    private void deactivateCoolObj(GameObject coolObj)
    {
        coolObj.active = false;
    }
    // synchronized method
    public void setStatus(bool success, GameObject explosionObj) {
        lock (statusLock) {
            if (moveSuccessful == collisionOccurred)
            {
                // Success counts only while the GameManager has no collision on record, so one
                // collision anywhere blocks later successes.
                if (success && !Singleton<GameManager>.Instance.collisionOccurred)
                {
                    moveSuccessful = true;
                    collisionOccurred = false;
                    levelMgr.updateBallsClicked(false); // keep a track of which balls have been clicked and which ones have not.
                    // Balls under a red_pend_cool parent then vanish: sprite changes at 0.4 s and
                    // 0.9 s, the parent fades out from 1.1 s over 0.3 s, and deactivateCoolObj
                    // switches it off.
                    if (transform.parent.gameObject.name.Contains("red_pend_cool"))
                    {
                        Invoke("setCoolDisappear1", 0.4f);
                        Invoke("setCoolDisappear2", 0.9f);
                        iTween.ColorTo(transform.parent.gameObject, iTween.Hash("a", 0, "time", 0.3f, "delay", 1.1f, "oncomplete", "deactivateCoolObj", "oncompletetarget", this.gameObject, "oncompleteparams", transform.parent.gameObject));
                        levelMgr.soundPlayer.playDisappearSound();
                        Singleton<GameManager>.Instance.lHappyMagicMonsterCount++;
                    }
                }
                else if (!Singleton<GameManager>.Instance.isSuccess && !success)
                {
                    // A failure is ignored once the GameManager reports success. This first
                    // collision also shakes the camera and ends play.
                    cancelSuccessInvoke();
                    ballImage.sprite = ballImageShocked;
                    moveSuccessful = false;
                    collisionOccurred = true;
                    Singleton<GameManager>.Instance.collisionOccurred = true;
                    iTween.ShakePosition(Camera.main.gameObject, new Vector3(-0.4f, 0f, 0f), 0.4f);
                    instantiateCollisionEffect(explosionObj);
                    levelMgr.updateBallsClicked(true); // keep a track of which balls have been clicked and which ones have not.
                    Singleton<GameManager>.Instance.isPlaying = false;
                }
            }
            // collision has occured
            else
            {
                // Later collisions replay the effect but do not shake the camera or stop play
                // again.
                if (!Singleton<GameManager>.Instance.isSuccess && !success)
                {
                    instantiateCollisionEffect(explosionObj);
                    moveSuccessful = false;
                    Singleton<GameManager>.Instance.collisionOccurred = true;
                    collisionOccurred = true;
                    levelMgr.updateBallsClicked(true);
                }
            }
        }
    }
    private void setCoolDisappear1() {
        ballImage.sprite = levelMgr.cloudMonsterDisappear1;
    }
    private void setCoolDisappear2() {
        ballImage.sprite = levelMgr.cloudMonsterDisappear2;
    }
    private void setCoolDisappear3() {
        ballImage.sprite = levelMgr.cloudMonsterDisappear3;
    }
    /// <summary>
    /// Invoked by name after waitTimeForSuccess seconds; reports success through setStatus.
    /// </summary>
    public void setMoveSuccessful() {
        setStatus(true, null);
    }
    /// <summary>
    /// Sin maps the clock into -1..1 and (s + 1) / 2 maps that into 0..1, so the ball rocks between
    /// qStart and qEnd. With speed 6, one full swing takes 2π / 6 ≈ 1.05 s.
    /// </summary>
    void Update() {
        if (Singleton<GameManager>.Instance.isPlaying)
        {
            if (ballClicked)         // in horizontal direction
            {
                startTime += Time.deltaTime;
                transform.rotation = Quaternion.Lerp(qStart, qEnd, (Mathf.Sin(startTime * speed) + 1.0f) / 2.0f);
            }
        }
    }

    /// <summary>
    /// Walks up from the given transform and returns the first parent whose tag matches. The given
    /// transform's own tag is never checked, and null is returned if no ancestor matches.
    /// </summary>
    public static GameObject FindParentWithTag(string tag, Transform transform1) {
        for (Transform t = transform1; t.parent != null; t = t.parent) {
            if (t.parent.tag == tag)
                return t.parent.gameObject;
        }
        return null;
    }
}
