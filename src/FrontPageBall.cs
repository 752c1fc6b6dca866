/*
 * Front-page ball that darkens while pressed, then on its first release plays a click sound, swaps
 * to a smiling sprite and starts swinging back and forth. Later clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontPageBall : MonoBehaviour {

	public bool ballClicked = false;

	public float speed = 0.5f;
	public float angle = 30;
	public float startTime;
	Quaternion qStart;
	Quaternion qEnd;

	GameObject ballClickSound;
	AudioSource ballClickAudio;
	GameObject ballImgObj;
	Image ballImage;
	public Sprite ballImageSmile;
	public Quaternion q;

	// Use this for initialization
	void Start () {
		// These are the swing limits around Z, offset by -1°: with angle 30 they are 29° and -31°.
		qStart = Quaternion.AngleAxis(-1f + angle, Vector3.forward);
		qEnd = Quaternion.AngleAxis(-1f - angle, Vector3.forward);

		ballImgObj = transform.Find("ballImg").gameObject;
		ballImage = ballImgObj.GetComponent<Image>();

		ballClickSound = Instantiate(Resources.Load("levels/ballClickSound", typeof(GameObject))) as GameObject;
		ballClickSound.transform.SetParent(transform, false);
		ballClickAudio = ballClickSound.GetComponent<AudioSource>();
		// Raises the prefab's volume, which Unity clamps to at most 1.
		ballClickAudio.volume = ballClickAudio.volume + 0.8f;

		RectTransform r = this.gameObject.GetComponent<RectTransform>();
		q = r.rotation;
	}

	public void onMouseUp() {
		if (!ballClicked)
        {		
			if (Singleton<GameManager>.Instance.soundEnabled) {
				ballClickAudio.Play();
			}
			ballClicked = true;
			ballImage.sprite = ballImageSmile;
			if (ballImage) {
				Color c = ballImage.color;
				c.r = 255;
		    	c.g = 255;
		    	c.b = 255;
		    	ballImage.color = c;
			}
		} 
    }

	public void OnMouse1Down() {
		if (!ballClicked)
        {	
	        if (ballImage) {
				Color c = ballImage.color;
		    	c.r = 0.5f;
		    	c.g = 0.5f;
		    	c.b = 0.5f;
		    	ballImage.color = c;
			}
		}
    }

    // Update is called once per frame
    void Update () {
		if (ballClicked) {
			startTime += Time.deltaTime;  
	    	// (sin+1)/2 maps the sine to 0..1, so the ball eases between qStart and qEnd. At speed
	    	// 0.5, one full swing cycle takes about 12.6 s.
	    	transform.rotation = Quaternion.Lerp(qStart, qEnd, (Mathf.Sin(startTime*speed)+1)/2);

			RectTransform r = this.gameObject.GetComponent<RectTransform>();
			q = r.rotation;
		}
	}
}
