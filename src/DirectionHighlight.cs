/*
 * Shows a direction arrow on a ball that has not been clicked yet. It runs its own copy of the
 * ball's swing. On passes through the middle of the swing in one direction, it aligns itself with
 * the swing and fades its first child in, but only on every few passes. Once the sibling
 * BallObject's controller reports the ball clicked, the arrow is faded out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DirectionHighlight : MonoBehaviour
{
    public float angle = 90;
    public float speed = 6;
    public float startTime = 0.0f;

    public Rigidbody rb;
    private LevelManager levelParent;
    private LevelManager levelMgr;
    private Quaternion qStart;
    private Quaternion qEnd;
    private GameObject ballImgObj;
    public BallController ballCtrl;
    public bool invisible = true;
    /// <summary>
    /// Passes needed before the arrow appears. With 8, it shows on the 8th pass; the counter then
    /// resets to 1, so it shows on every 7th pass after that.
    /// </summary>
    public int showCount = 8;
    public GameObject ballPath;
    private Image ballPathImage;
    private RectTransform rt;
    private Quaternion q;
    private Quaternion swingRotation;
    public float lastZ;
    private int count = 0;
    public int showCountTmp = 0;
    public bool showing = false;
    private bool arrowsReset = false;

    void Start()
    {
        qStart = Quaternion.AngleAxis(-1 + angle, Vector3.forward);
        qEnd = Quaternion.AngleAxis(-1 - angle, Vector3.forward);
        rt = transform.gameObject.GetComponent<RectTransform>();
        q = rt.rotation;
        ballImgObj = transform.GetChild(0).gameObject;
        foreach (Transform child in transform.parent) {
            if (child.name.Contains("BallObject")) {
                ballCtrl = child.GetComponent<BallController>();
            }
        }
    }

    void Update()
    {
        if (Singleton<GameManager>.Instance.isPlaying && !ballCtrl.ballClicked) {
            startTime += Time.deltaTime;
            lastZ = swingRotation.z;
            swingRotation = Quaternion.Lerp(qStart, qEnd, (Mathf.Sin(startTime * speed) + 1.0f) / 2.0f);
            // For rotations about z, the quaternion z equals sin(θ/2), so -0.5..0.5 means within
            // 60 degrees of zero. A falling z means the swing is heading toward negative angles.
            if (swingRotation.z < lastZ && swingRotation.z < 0.5 && swingRotation.z > -0.5) {
                if (!showing) {
                    showCountTmp += 1;
                }
                showing = true;
                count++;
                if (showCountTmp >= showCount) {
                    transform.rotation = swingRotation;
                    if (invisible) {
                        iTween.ColorTo(ballImgObj, iTween.Hash("a", 255, "time", 0.01f));
                        invisible = false;
                    }
                }
                else if (!invisible) {
                    iTween.ColorTo(ballImgObj, iTween.Hash("a", 0, "time", 0.01f));
                    invisible = true;
                }
            }
            else {
                if (showCountTmp >= showCount) {
                    showCountTmp = 1;
                }
                if (!invisible) {
                    iTween.ColorTo(ballImgObj, iTween.Hash("a", 0, "time", 0.01f));
                    invisible = true;
                    count = 0;
                }
                showing = false;
            }
        }
        if (ballCtrl.ballClicked && !arrowsReset) {
            iTween.ColorTo(ballImgObj, iTween.Hash("a", 0, "time", 0.01f));
            invisible = true;
        }
    }
}
