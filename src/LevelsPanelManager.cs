/*
 * Handles a level panel's buttons: unlockLevels adds the purchase-levels prefab beside this panel,
 * playCurrentLevel starts the next unbeaten level, and replayLevel starts a typed level number or
 * shows an error panel. Each play request first sets the level on the GameManager singleton. It
 * then hands off to the LoadOnClick component on the parent Canvas, so this panel must sit
 * directly under that Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelsPanelManager : MonoBehaviour {

	GameObject unlockLevelsPanel;
	GameObject errorPanel;
	public InputField input;
	// Use this for initialization
	void Start () {
		// The number pad and integer validation keep the field to digits and a leading sign, so
		// replayLevel's parse usually succeeds.
		input.keyboardType = TouchScreenKeyboardType.NumberPad;
		input.characterValidation = InputField.CharacterValidation.Integer;
	}
		
	public void unlockLevels(){

		unlockLevelsPanel = (GameObject)Instantiate(Resources.Load ("levels/PurchaseLevelsPanel", typeof(GameObject)));
		unlockLevelsPanel.transform.SetParent (this.transform.parent, false);
		cleanup ();
	}

	public void playCurrentLevel(){
		// This is the next unbeaten level: with maxLevelAchieved 7, level 8 is selected.
		Singleton<GameManager>.Instance.setLevel (Singleton<GameManager>.Instance.maxLevelAchieved+1);
		Canvas canvas = this.transform.parent.GetComponent<Canvas> ();
		LoadOnClick loadOnClick = canvas.GetComponent<LoadOnClick> ();
		loadOnClick.LoadScene ();
		cleanup ();
	}
		
	void loadLevel(){
		SceneManager.LoadScene ("PLAYSCENE");
	}

	public void replayLevel(){
		int level;
		// Input that fails to parse, such as an empty field, falls through without any error
		// panel.
		if (input.text != null && int.TryParse (input.text, out level)) {
			// The accepted range is 1 to maxLevelAchieved+1; with 7 achieved, entering 8 plays and
			// entering 9 goes to levelsErrorMsg, whose message says levels 1 to 8.
			if (level <= Singleton<GameManager>.Instance.maxLevelAchieved+1 && level >= 1 ) {
				Singleton<GameManager>.Instance.setLevel (level);
				Canvas canvas = this.transform.parent.GetComponent<Canvas> ();
				LoadOnClick loadOnClick = canvas.GetComponent<LoadOnClick> ();
				loadOnClick.LoadScene ();
				cleanup ();
			} else {
				levelsErrorMsg (level);
			}

		}
		cleanup ();
	
	}

	public void cleanup(){

	}

	void loadErrorPanel(){
		errorPanel = (GameObject)Instantiate (Resources.Load ("levels/ErrorPanel", typeof(GameObject)));
		errorPanel.SendMessage ("TheStart", "Oops! Something went wrong. Please try again");

		errorPanel.transform.SetParent (this.transform.parent, false);
	}

	void levelsErrorMsg (int level){
		errorPanel = (GameObject)Instantiate (Resources.Load ("levels/ErrorPanel", typeof(GameObject)));
		errorPanel.SendMessage ("TheStart", "You cannot replay level " + level + " yet! You can replay levels from 1 to  " + (Singleton<GameManager>.Instance.maxLevelAchieved+1) );

		errorPanel.transform.SetParent (this.transform.parent, false);
	}

	public void cancel(){
		cleanup ();
	}
}
