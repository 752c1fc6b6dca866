/*
 * Drives the end-of-level panel. Start1 picks the background by world and shows the stars object
 * from level 3 on. BlinkText grows the win image, then blinks the completion text forever. The
 * button handlers play a click through GameManager, then send the player to the play scene or the
 * level map. Scene loads go through the Utility made in Start, so Start must have run before any
 * button handler is pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverManager : MonoBehaviour {
	
	public Text gameOverWinText;
	public Text gameOverLoseText;
	public Text congratulationsText;
	public Image winImage;
	public float fSize;
	public Text scoreText;
	public Text scoreValue;

	private int currDisplayedTime;
	private int currDisplayedScore;
	private int timeTaken;
	private int score;
	private int oldScore;
	
	public GameObject backgroundPanel;
	public Sprite[] backImages;

	public GameObject stars;

	private Utility util;
	
	void Start ()
	{
		util = new Utility ();
	}
	
	public void Start1 ()
	{
		int lvl = Singleton<GameManager> .Instance.selectedLevel;

		// Levels 1 and 2 hide the stars object; level 3 and above show it.
		if (lvl < 3)
		{
			stars.SetActive(false);
		}
		else
		{
			stars.SetActive(true);
		}

		// Twenty-five levels make a world: level 25 gives 0, level 26 gives 1 and level 100 gives
		// 3, so backImages needs an entry for each index reached.
		int worldNum = (lvl - 1)/25;
		backgroundPanel.transform.GetComponent<Image>().sprite = backImages[worldNum];
	}

	void Update ()
	{

	}
	
	public void retryPressed ()
	{
		Singleton<GameManager>.Instance.playButtonClick ();
		util.loadPlayScene ();
	    // This runs after the scene load is requested, as it also does in nextLevelPressed.
	    Singleton<GameManager>.Instance.detachLevelPanel ();
	}
	
	public void mapPressed ()
	{
		Singleton<GameManager>.Instance.playButtonClick ();
		util.loadLevelMap ();
	}
	
	public void nextLevelPressed ()
	{
		Singleton<GameManager>.Instance.playButtonClick ();
		int selLevel = Singleton<GameManager> .Instance.selectedLevel;
		 
		// The level advances only while selLevel is at most maxLevelAchieved: with selLevel 10 and
		// max 10 it becomes 11, but with selLevel 12 and max 10 it stays 12.
		if ((selLevel + 1 <= Singleton<GameManager>.Instance.maxLevelAchieved + 1) && (selLevel + 1 >= 1))
		{
			Singleton<GameManager>.Instance.setLevel (selLevel + 1);
		}

		// The branches are checked in order. The launch flag sends levels 1 to 3 straight to play;
		// a gated level or anything past 100 goes to the map; everything else plays.
		if (Singleton<GameManager>.Instance.launch && (selLevel + 1 < 4))
		{
			util.loadPlayScene();
		}
		else if (levelsToBeUnlocked(selLevel + 1) || selLevel + 1 > 100)
		{
			util.loadLevelMap ();
		}
		else
		{
			util.loadPlayScene();
		}

		Singleton<GameManager>.Instance.detachLevelPanel ();
	}

	/// <summary>
	/// Returns true for 26, 51 and 76, the first levels of worlds 1 to 3 by the (lvl - 1)/25 count,
	/// while that world's small star flag is off. It also returns true for 36, 61 and 86 while the
	/// large flag is off. Index 0 of both arrays is never checked here.
	/// </summary>
	private bool levelsToBeUnlocked(int level)
	{
		if (level == 26 && Singleton<GameManager>.Instance.smallStarsOpened[1] == false)
		{
			return true;
		}

		if (level == 36 && Singleton<GameManager>.Instance.largeStarsOpened[1] == false)
		{
			return true;
		}

		if (level == 51 && Singleton<GameManager>.Instance.smallStarsOpened[2] == false)
		{
			return true;
		}
		
		if (level == 61 && Singleton<GameManager>.Instance.largeStarsOpened[2] == false)
		{
			return true;
		}

		if (level == 76 && Singleton<GameManager>.Instance.smallStarsOpened[3] == false)
		{
			return true;
		}
		
		if (level == 86 && Singleton<GameManager>.Instance.largeStarsOpened[3] == false)
		{
			return true;
		}

		return false;
	}
	
	private void setCongratulationsText ()
	{
		// Random.Range with int arguments excludes its upper bound, so this draws 1 to 4 and the
		// default label is only a fallback.
		switch (Random.Range (1, 5)) 
		{
		case 1:
			congratulationsText.text = "Congratulations!";
			break;
		case 2:
			congratulationsText.text = "Well Done!";
			break;
		case 3:
			congratulationsText.text = "Excellent!";
			break;
		case 4:
		default:
			congratulationsText.text = "Awesome!";
			break;
		}
	}
	
	public IEnumerator BlinkText ()
	{
		float t = 0;
		Vector3 start = new Vector3 (0.2f, 0.2f, 0.2f);
		Vector3 end = new Vector3 (1.1f, 1.1f, 1.1f);
		while (t < 1)
		{
			// Each step adds four times the frame's deltaTime. Lerp clamps t, so the last step
			// lands on the 1.1 scale even when t overshoots 1.
			t += Time.deltaTime * (1/0.5f) * 2;
			winImage.transform.localScale = Vector3.Lerp (start, end, t);
			yield return new WaitForSeconds (0.03f);
		}
		
		// This loop never exits: the text toggles every 0.3 seconds until the coroutine is stopped
		// or its object is disabled or destroyed.
		while (true) 
		{
			gameOverWinText.text = string.Empty;
			yield return new WaitForSeconds (0.3f);
			gameOverWinText.text = "Level Complete!";
			yield return new WaitForSeconds (0.3f);
		}
	}	
	
	void LateUpdate ()
	{
	}
	
	private void loadMainMenu ()
	{
		// Single mode closes every open scene before MAIN opens.
		UnityEngine.SceneManagement.SceneManager.LoadScene("MAIN", LoadSceneMode.Single);
	}

	public void closeButtonPressed ()
	{
		// This assumes the direct parent carries a PlayPanelManager.
		PlayPanelManager ppmScript = transform.parent.GetComponent<PlayPanelManager> ();
		ppmScript.hideGameOverPanel ();
	}
	
}
