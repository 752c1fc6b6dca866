/*
 * Holds inspector-set heart images, a heart sprite renderer and two layout rectangles with a
 * ten-life cap, and calls updateLives once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesManager : MonoBehaviour {

	int maxLives = 10;
	public Image[] lives;
	public SpriteRenderer heartHolder;
	public Rect posRect;
	public Rect texRect;
	private float texWidth;
	private float texHeight;

	// Use this for initialization
	void Start () {
		updateLives ();
	}

	public void updateLives(){
	}

	void Update () {

	}

}
