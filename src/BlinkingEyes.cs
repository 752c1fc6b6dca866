/*
 * Animates a ball's idle eyes: random blinks and periodic glances toward another active pendulum
 * whose ball path has the same size. Start collects the image, eye and path objects, picks that
 * target and turns its relative position into a fixed pupil offset. Update reads ballClicked each
 * frame from FrontPageBall or BallController, depending on frontPage, and runs two independent
 * countdowns, one for blinking and one for pupil movement. Once the ball is clicked, the half-eyes
 * object is hidden and both animations stop for good.
 */
using UnityEngine;
using System;

public class BlinkingEyes : MonoBehaviour {
    public Sprite normalEyes;
    public Sprite blinkyEyes;
    /// <summary>
    /// Countdown bases in seconds. Each gets a random extra of up to randomFactor, which Start
    /// raises by 0.15 (0.1 by default, so 0.25).
    /// </summary>
    public float eyeTimer = 3.0f;
    public float pupilTimer = 5.0f;
    public float pupilMoveTimer = 1.0f;
    public float blinkTimer = 0.1f;
    public float randomFactor = 0.1f;
    public bool blinking;
    public bool pupilMoving;
    private float currTime;
    private float currPupilTime;
    public GameObject ballImage;
    private FrontPageBall frontPageBall;
    private BallController ballController;
    public bool frontPage;
    public bool ballClicked;
    public GameObject fullEyes;
    public GameObject halfEyes;
    private Transform canvas;
    public GameObject currBallPath;
    public GameObject objToLookAt;
    public float pupilX = 0f;
    public float pupilY = 0f;
    public float currBallPathW;
    public float currBallPathH;
    /// <summary>
    /// Set on the first clicked frame; after that, Update returns at once.
    /// </summary>
    public bool blinkingEyesDisabled = false;

    void Start () {
        foreach (Transform child in transform) {
            if (child.gameObject.name.Contains("ballImg")) {
                ballImage = child.gameObject;
            }
        }
        // Remembers the size of this ball's own path, the key used to pick objToLookAt.
        foreach (Transform child in transform.parent) {
            if (child.gameObject.name.Contains("BallPath")) {
                currBallPath = child.gameObject;
                RectTransform rt = (RectTransform)currBallPath.transform;
                currBallPathW = rt.rect.width;
                currBallPathH = rt.rect.height;
            }
        }
        canvas = transform.parent.parent;
        // Among active red_pend_ siblings other than this ball's own parent, the one whose
        // BallPath has exactly the same width and height becomes objToLookAt. The last match wins,
        // and no match leaves it null.
        foreach (Transform child in canvas) {
            if (child.gameObject.name.Contains("red_pend_") && child.gameObject.activeSelf && 
                child.gameObject.name.CompareTo(transform.parent.gameObject.name) != 0) {
                foreach (Transform child2 in child.transform) {
                    if (child2.gameObject.name.Contains("BallPath")) {
                        RectTransform rt = (RectTransform)child2;
                        if (rt.rect.width == currBallPathW) {
                            if (rt.rect.height == currBallPathH) {
                                objToLookAt = child.gameObject;
                            }
                        }
                    }
                }
            }
        }   
        
        // The pupil offset points toward the target: x is 4 or -4 and y is 2 or -3. Either stays 0
        // on an equal coordinate or when there is no target.
        if (objToLookAt != null) {
            if (objToLookAt.transform.position.x > transform.parent.position.x) {
                pupilX = 4f;
            }
            else if (objToLookAt.transform.position.x < transform.parent.position.x) {
                pupilX = -4f;
            }
            else {
                pupilX = 0f;
            }

            if (objToLookAt.transform.position.y > transform.parent.position.y) {
                pupilY = 2f;
            }
            else if (objToLookAt.transform.position.y < transform.parent.position.y) {
                pupilY = -3f;
            }
            else {
                pupilY = 0f;
            }
        }

        randomFactor += 0.15f;
        // With the defaults, the first blink comes after 3 to 3.25 s and the first glance after 5
        // to 5.25 s.
        currTime = eyeTimer + UnityEngine.Random.value * randomFactor;
        currPupilTime = pupilTimer + UnityEngine.Random.value * randomFactor;
        foreach (Transform child in ballImage.transform) {
            if (child.gameObject.name.Contains("eye_white")) {
                halfEyes = child.gameObject;
            }
        }
        blinking = false;
        pupilMoving = false;
        if (frontPage) {
            frontPageBall = transform.GetComponent<FrontPageBall>();
        }
        else {
            ballController = transform.GetComponent<BallController>();
        }

        if (frontPage) {
            ballClicked = frontPageBall.ballClicked;
        }
        else {
            ballClicked = ballController.ballClicked;
        }
    }

    void Update () {
        if (frontPage) {
            ballClicked = frontPageBall.ballClicked;
        }
        else {
            ballClicked = ballController.ballClicked;
        }
        if (ballClicked && blinkingEyesDisabled)
            return;
        if (ballClicked) { // instantly remove blink animation when ball is clicked
            halfEyes.SetActive(false);
            blinkingEyesDisabled = true;
        }
        // Blinking counts down currTime and pupil movement currPupilTime.
        if (halfEyes != null && !ballClicked) // condition prevents blinking and pupil movement when needed
        {
            // Each countdown alternates two phases. With defaults, a blink comes after a 3 to 3.25
            // s idle wait, then a 0.1 to 0.35 s blink phase runs before the next idle wait.
            if (currTime > 0.0f) {
                currTime -= Time.deltaTime;
            } else {
                if (blinking) {
                    currTime = eyeTimer + UnityEngine.Random.value * randomFactor;
                    blinking = false;
                } else {
                    currTime = blinkTimer + UnityEngine.Random.value * randomFactor;
                    if(ballImage!=null)
                        blinkEyes();
                    blinking = true;
                }
            }
        }
        if (halfEyes != null && !ballClicked) {
            // Glances follow the same pattern: 5 to 5.25 s idle, then 1 to 1.25 s moving, by
            // default.
            if (currPupilTime > 0.0f) {
                currPupilTime -= Time.deltaTime;
            } else {
                if (pupilMoving) {
                    currPupilTime = pupilTimer + UnityEngine.Random.value * randomFactor;
                    pupilMoving = false;
                } else {
                    currPupilTime = pupilMoveTimer + UnityEngine.Random.value * randomFactor;
                    if (ballImage != null)
                        movePupil();
                    pupilMoving = true;
                }
            }
        }
    }
    /// <summary>
    /// Shifts children of the eye-white object by the pupil offset in 0.1 s and moves them back
    /// after 2 s, in local positions. Children named pupil_1 or pupil_2 get the same moves as
    /// non-pupil children, and other pupil_ children are left alone. The return comes after the 1
    /// to 1.25 s moving phase has already ended.
    /// </summary>
    private void movePupil() {
        foreach (Transform child2 in halfEyes.transform) {
            if (!child2.gameObject.name.Contains("pupil_")) {
                GameObject eyeObj = child2.gameObject;
                float x = eyeObj.transform.localPosition.x;
                float y = eyeObj.transform.localPosition.y;
                iTween.MoveTo(eyeObj, iTween.Hash("x", x + pupilX, "y", y + pupilY, "time", 0.1f, "easetype", "linear", "islocal", true));
                iTween.MoveTo(eyeObj, iTween.Hash("x", x, "y", y, "time", 0.1f, "delay", 2f, "easetype", "linear", "islocal", true));
            } else {
                if (child2.gameObject.name.Contains("pupil_1")) {
                    GameObject pupil1 = child2.gameObject;
                    float x = pupil1.transform.localPosition.x;
                    float y = pupil1.transform.localPosition.y;
                    iTween.MoveTo(pupil1, iTween.Hash("x", x + pupilX, "y", y + pupilY, "time", 0.1f, "easetype", "linear", "islocal", true));
                    iTween.MoveTo(pupil1, iTween.Hash("x", x, "y", y, "time", 0.1f, "delay", 2f, "easetype", "linear", "islocal", true));
                }
                if (child2.gameObject.name.Contains("pupil_2")) {
                    GameObject pupil2 = child2.gameObject;
                    float x = pupil2.transform.localPosition.x;
                    float y = pupil2.transform.localPosition.y;
                    iTween.MoveTo(pupil2, iTween.Hash("x", x + pupilX, "y", y + pupilY, "time", 0.1f, "easetype", "linear", "islocal", true));
                    iTween.MoveTo(pupil2, iTween.Hash("x", x, "y", y, "time", 0.1f, "delay", 2f, "easetype", "linear", "islocal", true));
                }
            }
        }
    }

    /// <summary>
    /// A blink fades the half eyes to alpha 0 after 0.05 s and back from 0.2 s.
    /// </summary>
    private void blinkEyes() {
        if (halfEyes != null) {
            iTween.ColorTo(halfEyes, iTween.Hash("a", 0, "time", 0.05f, "delay", 0.05f));
            iTween.ColorTo(halfEyes, iTween.Hash("a", 255, "time", 0.05f, "delay", 0.2f));
        }
    }

    /// <summary>
    /// Swaps the inspector-set full eyes out for the half eyes for 0.2 s.
    /// </summary>
    private void blinkHalfEyes() {
        iTween.ColorTo(fullEyes, iTween.Hash("a", 0, "time", 0.1f));
        iTween.ColorTo(halfEyes, iTween.Hash("a", 255, "time", 0.1f));
        iTween.ColorTo(fullEyes, iTween.Hash("a", 255, "time", 0.1f, "delay", 0.2f));
    }
}
