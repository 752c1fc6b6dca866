/*
 * Runs a guided tutorial over three ball objects: Start slides the help screen in, raises the
 * dimming panel and caches each ball's controller and rotation, and Update then polls those
 * controllers every frame. Once ball one is clicked, the finger image is tweened toward ball two,
 * and that tween's oncomplete callback sets the flags that let Update show the tap prompt while
 * ball one's rotation z is falling inside a window. Ball two then repeats the same pattern toward
 * ball three. panelTouched undoes the panel setup and tells the level panel that the help screen
 * has closed. Progress between frames is held in the activation flags and in the z values kept
 * from the previous frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PlayTutorial2 : MonoBehaviour {

	
	
	
	public GameObject finger2;
    public GameObject finger3;
    public GameObject finger_one;
    /// <summary>
    /// Tap prompt image: its alpha is tweened and its active state toggled by Update and the
    /// clickMonsterNew methods.
    /// </summary>
    public GameObject tap;

    public GameObject ballObject1;
    public GameObject ballObject2;
    public GameObject ballObject3;
    public GameObject redPend2;

    /// <summary>
    /// Cached once in Start; Update reads ballClicked and startTime from these every frame.
    /// </summary>
    private BallController ballCtrl1;
    private BallController ballCtrl2;
    private BallController ballCtrl3;

    /// <summary>
    /// Set by the iTween oncomplete callbacks below and read by Update to decide which prompt
    /// window is in effect.
    /// </summary>
    private bool redPend1Activated;
    private bool redPend2Activated;
    private bool redPend3Activated;

    private bool gameOverSet;

    public GameObject btn;
    public Image ballImg;
    public Image ballPathImg;
    /// <summary>
    /// Rotations of balls one and two, refreshed each frame in Update; only the quaternion's z
    /// component is compared, not an angle in degrees.
    /// </summary>
    public Quaternion ballCtrlQ1;
    public Quaternion ballCtrlQ2;
    /// <summary>
    /// z from the previous frame: lastZ greater than the current z means the ball's z is falling,
    /// and lower means it is rising.
    /// </summary>
    public float lastZ;
    public float lastZ1;

    private int i1;
    private int i2;
    /// <summary>
    /// Set together with the matching activation flag when the finger's move completes, which stops
    /// Update from starting that move again.
    /// </summary>
    private bool handMovedToBall2;
    private bool handMovedToBall3;
	
	public GameObject panel;
	public GameObject helpScreen;
	
	public GameObject tapRing1;
	public GameObject tapRing2;
	public GameObject tapRing3;
	
	public bool clickMonsterRunning = false;
	
	/// <summary>
	/// Found among this object's children in Start and used by both Start and panelTouched.
	/// </summary>
	private PlayPanelManager ppmScript;

    // Use this for initialization
    void Start () {
        // Slides in from x = -600, taking 0.5 s on launch and 0.6 s otherwise.
        if(Singleton<GameManager>.Instance.launch) {
            iTween.MoveFrom(helpScreen,iTween.Hash("x",-600,"time",0.5f,"easetype","spring"));
        } else {
            iTween.MoveFrom(helpScreen,iTween.Hash("x",-600,"time",0.6f,"easetype","spring"));
        }

        finger_one.active = true;
        Transform child = panel.transform.GetChild(0);
        if (child != null)
        {
			// Turning off the child's sorting override and moving the panel, then the help screen,
			// to last sibling draws both above the rest of the UI; panelTouched reverses these
			// steps.
			child.GetComponent<Canvas>().overrideSorting = false;
        }
        panel.transform.SetAsLastSibling();
        panel.GetComponent<Image>().enabled = true;
		helpScreen.transform.SetAsLastSibling();
		
		
        ballCtrl1 = ballObject1.GetComponent<BallController>();
        ballCtrl2 = ballObject2.GetComponent<BallController>();
        ballCtrl3 = ballObject3.GetComponent<BallController>();

        // Seeds the rotations so that the first comparisons in Update start from the current pose.
        ballCtrlQ1 = ballObject1.GetComponent<RectTransform>().rotation;
        ballCtrlQ2 = ballObject2.GetComponent<RectTransform>().rotation;
        // ppmScript stays null unless a child named with "LevelPanel" exists, and the call after
        // the loop would then throw.
        foreach (Transform childTransform in transform)
        {
            if (childTransform.gameObject.name.Contains("LevelPanel"))
            {
                ppmScript = childTransform.GetComponent<PlayPanelManager>();
            }
        }
		ppmScript.hideBottomPanel();
		
		
		// Makes ring one fully opaque so the first target is visible from the start.
		tapRing1.GetComponent<Image>().color=new Color32(255,255,255,255);

    }
	
	
	/// <summary>
	/// Slides the help screen back out to x = -600 and restores the sorting and sibling order
	/// changed in Start, so the level is no longer covered.
	/// </summary>
	public void panelTouched() {
		
		iTween.MoveTo(helpScreen,iTween.Hash("x",-600,"time",0.3f,"easetype","spring"));
		
		Transform child = panel.transform.GetChild(0);
        if (child != null)
        {
			child.GetComponent<Canvas>().overrideSorting = true;
        }
        panel.transform.SetAsFirstSibling();
        panel.GetComponent<Image>().enabled = false;
		
		ppmScript.setHelpScreenClosed();
		
	}
	
	/// <summary>
	/// Pulses ring one: it scales to 1.15 over 0.2 s, then after a 0.2 s delay scales back to 0.95
	/// over another 0.2 s.
	/// </summary>
	public void clickMonsterNew1() {
		iTween.ScaleTo(tapRing1,iTween.Hash("x", 1.15f, "y", 1.15f, "time", 0.2f,"delay",0f,"easetype","linear") );
		iTween.ScaleTo(tapRing1,iTween.Hash("x", 0.95f, "y", 0.95f, "time", 0.2f,"delay",0.2f,"easetype","linear") );
	}
	
	/// <summary>
	/// Flashes the tap image, raising alpha at 0.15 s and dropping it at 0.25 s, but only until
	/// ball one is clicked.
	/// </summary>
	public void tapGestureBall1() {
	    if(!ballCtrl1.ballClicked) {
			iTween.ColorTo(tap,iTween.Hash("a",255,"time",0.1f,"delay",0.15f));
	        iTween.ColorTo(tap,iTween.Hash("a",0,"time",0.1f,"delay",0.25f));
		}
	}
	
	private void enableTap() {
        tap.GetComponent<Image>().color=new Color32(255,255,255,255);
    }
    private void disableTap() {
        tap.GetComponent<Image>().color=new Color32(255,255,255,0);
    }
	
	/// <summary>
	/// Called by name as the oncomplete of the finger's ScaleTo in Update and flashes the tap image
	/// with zero-length tweens delayed 0.15 s and 0.25 s.
	/// </summary>
	public void clickMonsterNew2() {
        if(!clickMonsterRunning) {
				clickMonsterRunning = true;
	            iTween.ColorTo(tap,iTween.Hash("a",255,"time",0.0f,"delay",0.15f));
	            iTween.ColorTo(tap,iTween.Hash("a",0,"time",0.0f,"delay",0.25f));
				clickMonsterRunning = false;
		}
	}
	
	public void clickMonsterNew3() {
        if(!clickMonsterRunning) {
				clickMonsterRunning = true;
	            iTween.ColorTo(tap,iTween.Hash("a",255,"time",0.0f,"delay",0.15f));
	            iTween.ColorTo(tap,iTween.Hash("a",0,"time",0.0f,"delay",0.25f));
				clickMonsterRunning = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// After ball one is clicked, its ring hides; until the finger's move completes, the tap
		// fades, the finger dims to alpha 100 of 255 and moves to (-79, -90), and
		// markRedPend1Activated runs when the move ends.
		if(ballCtrl1.ballClicked) {
			tapRing1.SetActive(false);
            if(!handMovedToBall2) {
                iTween.ColorTo(tap,iTween.Hash("a",0,"time",0.0f,"delay",0.1f));
                finger_one.transform.GetComponent<Image>().color=new Color32(255,255,255,100);
            	iTween.MoveTo(finger_one, iTween.Hash("x", -79f, "y", -90f, "time", 1.6f, "delay", 0.4f,"oncomplete","markRedPend1Activated","oncompletetarget",this.gameObject));
			}
		}
		
		
		// If ball two is clicked before ball one, or before the finger has reached it, only the
		// finger is hidden; once the hand has moved to ball two, the finger moves on to (86, -90).
		if(ballCtrl2.ballClicked) {
			
			if(!ballCtrl1.ballClicked) {
				finger_one.active = false;
			}
            else
			{
			   if(!handMovedToBall2) {
				   
				   finger_one.active = false;
			   } else {
				   
							tapRing2.SetActive(false);
							if(!handMovedToBall3) {
								iTween.ColorTo(tap,iTween.Hash("a",0,"time",0.0f,"delay",0.1f));
								finger_one.transform.GetComponent<Image>().color=new Color32(255,255,255,100);
								iTween.MoveTo(finger_one, iTween.Hash("x", 86f, "y", -90f, "time", 1.6f, "delay", 0.4f,"oncomplete","markRedPend2Activated","oncompletetarget",this.gameObject));
							}
					
				   
			   }
				
				
			}
			
		}
		
		// Clicking ball three ends the guidance by hiding its ring and the finger.
		if(ballCtrl3.ballClicked) {
			
			tapRing3.SetActive(false);
			finger_one.active = false;
		}
		
		
		
		
		
		// This phase runs only while ball one is the only ball clicked.
		if(!ballCtrl2.ballClicked && !ballCtrl3.ballClicked && ballCtrl1.ballClicked) {
            ballCtrlQ1 = ballObject1.GetComponent<RectTransform>().rotation;
            // Example: with startTime 3.5, lastZ 0.30 and current z 0.25, z is falling inside
            // (-0.23, 0.47), so the finger turns opaque, ring two appears, and the finger's scale
            // tween ends by flashing the tap.
            if (ballCtrl1.ballClicked == true && redPend1Activated && !redPend2Activated && handMovedToBall2 && ballCtrl1.startTime >= 3.08f && ballCtrlQ1.z < 0.47f && ballCtrlQ1.z > -0.23f && lastZ > ballCtrlQ1.z)
            {
                iTween.ColorTo(finger_one,iTween.Hash("a",255,"time",0.1f));
				iTween.ColorTo(tapRing2,iTween.Hash("a",255));
                iTween.ScaleTo(finger_one,iTween.Hash("y",1f,"time",0.4f,"delay",0.1f,"oncomplete","clickMonsterNew2","oncompletetarget",this.gameObject));
                tap.SetActive(true);
            }
            if(ballCtrl1.ballClicked == true && redPend1Activated && !redPend2Activated )
			{
				if(!redPend3Activated)
				{
		            // && binds tighter than ||, so a rising z hides the prompt whatever startTime
		            // is. The -0.23 limit matches the show limit.
		            if(ballCtrl1.startTime >= 3.08f && (ballCtrlQ1.z > 0.47f || ballCtrlQ1.z < -0.23f) || lastZ < ballCtrlQ1.z) {
		            	iTween.ColorTo(tapRing2,iTween.Hash("a",0,"time",0.1f));
		            	finger_one.transform.GetComponent<Image>().color=new Color32(255,255,255,100);
		                tap.SetActive(false);
		            }
		        }
            }
            // Stored after both checks so that the next frame compares against this frame's z.
            lastZ = ballCtrlQ1.z;
        }

        // Second phase: balls one and two are clicked but not ball three, and the window moves to
        // ball two's rotation.
        if (ballCtrl1.ballClicked == true && ballCtrl2.ballClicked == true && !ballCtrl3.ballClicked)
        {
            ballCtrlQ2 = ballObject2.GetComponent<RectTransform>().rotation;
            // Same show rule as for ball one, but with a z window of (-0.15, 0.45) and the hand
            // required to have reached ball three.
            if (ballCtrl2.ballClicked == true && redPend2Activated && !redPend3Activated && handMovedToBall3 && redPend1Activated && ballCtrl2.startTime >= 3.08f && ballCtrlQ2.z < 0.45f && ballCtrlQ2.z > -0.15f && lastZ1 > ballCtrlQ2.z)
            {
                iTween.ColorTo(finger_one,iTween.Hash("a",255,"time",0.1f));
				iTween.ColorTo(tapRing3,iTween.Hash("a",255));
                iTween.ScaleTo(finger_one,iTween.Hash("y",1f,"time",0.4f,"delay",0f,"oncomplete","clickMonsterNew3","oncompletetarget",this.gameObject));
                tap.SetActive(true);
            }
            if(ballCtrl2.ballClicked == true && redPend2Activated && !redPend3Activated && redPend1Activated)
            {
                // Hides once z passes 0.47 above or -0.15 below after startTime 3.08, or whenever
                // z is rising.
                if(ballCtrl2.startTime >= 3.08f && (ballCtrlQ2.z > 0.47f || ballCtrlQ2.z < -0.15f) || lastZ1 < ballCtrlQ2.z) {
					iTween.ColorTo(tapRing3,iTween.Hash("a",0,"time",0.1f));
					finger_one.transform.GetComponent<Image>().color=new Color32(255,255,255,100);
                    tap.SetActive(false);
                }
            }
            lastZ1 = ballCtrlQ2.z;
        }
		

        //Stops animation  if Game Over or Collision or there is success
        if(Singleton<GameManager>.Instance.isSuccess || Singleton<GameManager>.Instance.collisionOccurred) {
            // A success or a collision reported by the GameManager hides the finger.
            if(!gameOverSet) {
				finger_one.active = false;
            }
        }
    }

    /// <summary>
    /// iTween calls this by its string name through the oncomplete entry, so renaming it breaks the
    /// link without any compile error.
    /// </summary>
    private void markRedPend1Activated()
    {
        redPend1Activated = true;
        handMovedToBall2 = true;
    }
    private void markRedPend2Activated()
    {
        redPend2Activated = true;
        handMovedToBall3 = true;
    }
}
