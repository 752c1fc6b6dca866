/*
 * Scales the sprite once, on the first Update, to fill the main orthographic camera's view.
 */
using UnityEngine;

public class BackgroundStretch : MonoBehaviour {

	bool resizeDone;

	void Start () {
	}
	
	void Update () {
		ResizeSpriteToScreen();
	}
 
	void ResizeSpriteToScreen()
	{ 
		if (!resizeDone) {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();

			// The visible width in world units is aspect times 2 × orthographicSize: at 1080x1920
			// with size 5 it is 0.5625 × 10 = 5.625.
			float width = Screen.width/ ( 1f * Screen.height);
			width *= Camera.main.orthographicSize * 2;

			float heightScale = Camera.main.orthographicSize * 2.0f /sr.GetComponent<Renderer>().bounds.size.y;
			float scale = 0f;
			if(Screen.height > Screen.width)
				scale = width / sr.GetComponent<Renderer>().bounds.size.x;
			else {
				scale = 1.5f;
			}

			transform.localScale = new Vector3(scale, heightScale, 1);
			resizeDone = true;
		}

	}

}
