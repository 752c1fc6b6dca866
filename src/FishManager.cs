/*
 * Animates a swimming fish and its bubbles with iTween, with the behaviour chosen in Start from
 * the object's name. Each variant fades its bubble children in, then runs scale tweens whose
 * oncomplete callback calls the matching moveFish method. That method slides the fish in from a
 * configured x and calls animateBubbles, which flashes the bubbles container with timed Invokes.
 */
using UnityEngine; 

public class FishManager : MonoBehaviour {

public float fish1Delay = 14f;
public float fish2Delay = 14f;

	public float fish1Time = 6f;
	public float fish2Time = 6f;

	/// <summary>
	/// These are start x values for MoveFrom. The fish is placed at this x and moves linearly to
	/// where it sits in the scene, so the sign picks the side it enters from: 400 enters from
	/// positive x, -400 from negative.
	/// </summary>
	public float fish1From = 400f;
	public float fish2From = -400f;

	public float fish3Delay = 14f;
	public float fish3Time = 6f;
	public float fish3From = 500f;

	/// <summary>
	/// This is the first child of this object, and its own children are the bubble sprites. At
	/// least two of them (three for fish2) must exist, or GetChild throws.
	/// </summary>
	private Transform bubbles;
	private GameObject bubb;
	private GameObject bubble1, bubble2, bubble3;

	void Start () {
		bubbles = transform.GetChild(0);

		if (gameObject.name.Contains ("fish2")) {
			bubble1 = bubbles.GetChild (0).gameObject;
			bubble2 = bubbles.GetChild (1).gameObject;
			bubble3 = bubbles.GetChild (2).gameObject;
			iTween.ColorTo (bubble1, iTween.Hash ("a", 255, "time", 0.1f));
			iTween.ColorTo (bubble2, iTween.Hash ("a", 255, "time", 0.1f));
			iTween.ColorTo (bubble3, iTween.Hash ("a", 255, "time", 0.1f));
			// This scale tween waits 6 s before firing moveFish2. The Invoke below schedules the
			// looping tween only after the same 6 s, so fish2Delay counts from that point.
			iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.5f,  "delay", 6f, "oncomplete", "moveFish2", "oncompletetarget", gameObject));
			Invoke ("invokeMoveFish2", 6);

		} else if (gameObject.name.Contains ("fish3")) {
			bubble1 = bubbles.GetChild (0).gameObject;
			bubble2 = bubbles.GetChild (1).gameObject;

			iTween.ColorTo (bubble1, iTween.Hash ("a", 255, "time", 0.1f));
			iTween.ColorTo (bubble2, iTween.Hash ("a", 255, "time", 0.1f));

			iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.5f, "oncomplete", "moveFish3", "oncompletetarget", gameObject));
			// Looptype loop makes this tween repeat, and each completion calls moveFish3 again, so
			// the fish swims across repeatedly.
			iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.2f, "delay", fish3Delay, "oncomplete", "moveFish3", "oncompletetarget", gameObject, "looptype", "loop"));

		} else {
			bubble1 = bubbles.GetChild (0).gameObject;
			bubble2 = bubbles.GetChild (1).gameObject;

			iTween.ColorTo (bubble1, iTween.Hash ("a", 255, "time", 0.1f));
			iTween.ColorTo (bubble2, iTween.Hash ("a", 255, "time", 0.1f));

			iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.5f, "oncomplete", "moveFish1", "oncompletetarget", gameObject));
			iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.2f, "delay", fish1Delay, "oncomplete", "moveFish1", "oncompletetarget", gameObject, "looptype", "loop"));
		}
	}

	void invokeMoveFish2(){
		iTween.ScaleFrom (gameObject, iTween.Hash ("y", 1f, "x", 1f, "time", 0.2f, "delay", fish2Delay, "oncomplete", "moveFish2", "oncompletetarget", gameObject, "looptype", "loop"));
	}


	void moveFish1(){
		iTween.MoveFrom (gameObject, iTween.Hash ("x", fish1From, "time", fish1Time, "easetype", "linear"));
		animateBubbles ();
	}

	void moveFish2(){
		iTween.MoveFrom (gameObject, iTween.Hash ("x", fish2From, "time", fish2Time, "easetype", "linear"));
		animateBubbles ();
	}

	void moveFish3(){
		iTween.MoveFrom (gameObject, iTween.Hash ("x", fish3From, "time", fish3Time, "easetype", "linear"));
		animateBubbles ();
	}

	void disableBubbles(){
		bubbles.gameObject.SetActive (false);
	}
	void enableBubbles(){
		bubbles.gameObject.SetActive (true);
	}

	/// <summary>
	/// Times are seconds from the moveFish call and give four flashes, for example visible from 0.9
	/// to 1.2 s and from 2.0 to 2.4 s. They all end by 5.8 s, inside the default 6 s swim.
	/// </summary>
	void animateBubbles(){
		Invoke ("enableBubbles", 0.9f);
		Invoke ("disableBubbles", 1.2f);
		Invoke ("enableBubbles", 2.0f);
		Invoke ("disableBubbles", 2.4f);
		Invoke ("enableBubbles", 3.4f);
		Invoke ("disableBubbles", 3.8f);
		Invoke ("enableBubbles", 5.4f);
		Invoke ("disableBubbles", 5.8f);
	}

	void animateBubbles1(){
		iTween.ColorTo (bubble1, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.3f));
		iTween.ColorTo (bubble2, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.3f));
		iTween.ColorTo (bubble3, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.3f));

		iTween.ColorTo (bubble1, iTween.Hash ("a", 0, "time", 0.2f, "delay", 0.5f));
		iTween.ColorTo (bubble2, iTween.Hash ("a", 0, "time", 0.2f, "delay", 0.5f));
		iTween.ColorTo (bubble3, iTween.Hash ("a", 0, "time", 0.2f, "delay", 0.5f));

		iTween.ColorTo (bubble1, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.7f));
		iTween.ColorTo (bubble2, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.7f));
		iTween.ColorTo (bubble3, iTween.Hash ("a", 255, "time", 0.2f, "delay", 0.7f));

		iTween.ColorTo (bubble1, iTween.Hash ("a", 0, "time", 0.2f, "delay", 1.3f));
		iTween.ColorTo (bubble2, iTween.Hash ("a", 0, "time", 0.2f, "delay", 1.3f));
		iTween.ColorTo (bubble3, iTween.Hash ("a", 0, "time", 0.2f, "delay", 1.3f));
	}
}
