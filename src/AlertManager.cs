/*
 * Update keeps the layout for the alert type that TheStart stored, and the public button handlers
 * apply the player's answer to the GameManager singleton, the store inventory or scene loading
 * before calling cleanup. TheStart also creates the Utility helper that onAbortGameOk and
 * onSkipYes use, so it has to run before those buttons can be answered. Every exit path goes
 * through cleanup, which puts Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one alert by toggling its panels each frame according to currentAlert, and destroys its own
/// GameObject once the player answers or a collision occurs.
/// </summary>
public class AlertManager : MonoBehaviour {

	/// <summary>
	/// Holds an AlertType cast to int, set only by TheStart and compared against the same casts in
	/// Update and onAbortGameOk.
	/// </summary>
	int currentAlert;
	public GameObject snailPanel;
	public GameObject msgPanel;
	public GameObject yesPanel;
	public GameObject okPanel;
	public GameObject shieldPanel;
	public GameObject shieldOkPanel;
	public GameObject abortGamePanel;
	public GameObject abortOkPanel;
	public GameObject skipPanel;
	public GameObject skipOkPanel;
	public Text skipText;
	public GameObject mainPanel1;
	public GameObject mainPanel2;
	public Utility util;

	void Update () {
		// Visibility is set again on every frame, so anything else that toggles these panels is
		// overridden on the next Update.
		if (msgPanel != null && yesPanel != null && okPanel != null && skipOkPanel != null
			    && snailPanel != null && shieldPanel != null && shieldOkPanel != null&& 
			skipPanel != null && abortGamePanel != null && abortOkPanel != null) {
			switch (currentAlert) {
				// Both abort types share the second main panel; onAbortGameOk tells them apart by
				// currentAlert.
				case (int)_Enums.AlertType.ABORT_LEVEL:
				case (int)_Enums.AlertType.ABORT_QUIT_GAME:
					mainPanel1.SetActive (false);
					mainPanel2.SetActive (true);
					msgPanel.SetActive (false);
					yesPanel.SetActive (false);
					okPanel.SetActive (false);
					snailPanel.SetActive (false);
					shieldPanel.SetActive (false);
					shieldOkPanel.SetActive (false);
					skipPanel.SetActive (false);
					skipOkPanel.SetActive (false);
					abortGamePanel.SetActive (true);
					abortOkPanel.SetActive (true);
					break;
				// The snail alert is the one that shows yesPanel together with snailPanel, which
				// is how onYes recognises it.
				case (int)_Enums.AlertType.SNAIL_POWER:
					mainPanel1.SetActive (true);
					mainPanel2.SetActive (false);
					msgPanel.SetActive (false);
					yesPanel.SetActive (true);
					okPanel.SetActive (false);
					snailPanel.SetActive (true);
					shieldPanel.SetActive (false);
					shieldOkPanel.SetActive (false);
					abortGamePanel.SetActive (false);
					abortOkPanel.SetActive (false);
					skipPanel.SetActive (false);
					skipOkPanel.SetActive (false);
				break;
			case (int)_Enums.AlertType.SKIP:
				mainPanel1.SetActive (true);
				mainPanel2.SetActive (false);
				skipPanel.SetActive (true);
				skipOkPanel.SetActive (true);
				// Offers the level after the highest one beaten: with maxLevelAchieved at 12 the
				// text says level 13, the same level onSkipYes marks as beaten.
				int level = Singleton<GameManager>.Instance.maxLevelAchieved + 1;
				skipText.text = "A skip may be used to skip the last unbeaten level. Would you like to skip level " + level + "?";
				msgPanel.SetActive (false);
				yesPanel.SetActive (false);
				okPanel.SetActive (false);
				snailPanel.SetActive (false);
				shieldPanel.SetActive (false);
				shieldOkPanel.SetActive (false);
				abortGamePanel.SetActive (false);
				abortOkPanel.SetActive (false);
				break;
			// Shows the message with an OK button, answered by onOk.
			case (int)_Enums.AlertType.ADD_SKIPS:
				mainPanel1.SetActive (true);
				mainPanel2.SetActive (false);
				snailPanel.SetActive (false);
				msgPanel.SetActive (true);
				yesPanel.SetActive (false);
				okPanel.SetActive (true);
				shieldPanel.SetActive (false);
				shieldOkPanel.SetActive (false);
				abortGamePanel.SetActive (false);
				abortOkPanel.SetActive (false);
				skipPanel.SetActive (false);
				skipOkPanel.SetActive (false);
				break;
			case (int)_Enums.AlertType.SHIELD:
				mainPanel1.SetActive (true);
				mainPanel2.SetActive (false);
				snailPanel.SetActive (false);
				msgPanel.SetActive (false);
				yesPanel.SetActive (false);
				okPanel.SetActive (false);
				shieldPanel.SetActive (true);
				shieldOkPanel.SetActive (true);
				abortGamePanel.SetActive (false);
				abortOkPanel.SetActive (false);
				skipPanel.SetActive (false);
				skipOkPanel.SetActive (false);
				break;
			}
		}

		// Runs even when the panel check above fails; a skip alert stays open through a collision.
		if (Singleton<GameManager>.Instance.collisionOccurred && currentAlert != (int)_Enums.AlertType.SKIP) {
			Debug.Log ("Went into cleanup alert = " + currentAlert);
			cleanup ();
		}
	}

	void TheStart(_Enums.AlertType alertType) {
		currentAlert = (int) alertType;
		util = new Utility ();
	}

	public void onShieldPanelOk() {
		Singleton<GameManager>.Instance.playButtonClick ();
		Singleton<GameManager>.Instance.selectShield = true;
		cleanup ();
	}

	public void onAbortGameOk() {
		Singleton<GameManager>.Instance.playButtonClick ();
		switch (currentAlert) {
			case (int)_Enums.AlertType.ABORT_QUIT_GAME:
				util.loadMainMenu ();
				break;
			case (int)_Enums.AlertType.ABORT_LEVEL:
			{
				// Resets time before loading the level map; cleanup sets it again afterwards.
				Time.timeScale = 1;
				util.loadLevelMap ();
				Singleton<GameManager>.Instance.detachLevelPanel();
			}
			break;
		}

		cleanup ();
	}

	public void onOk() {
		Singleton<GameManager>.Instance.playButtonClick ();
		cleanup ();
	}

	public void onYes() {
		Singleton<GameManager>.Instance.playButtonClick ();

		// onYes can answer more than one alert, and only an active snail panel turns on
		// snailEnabled.
		if (snailPanel.activeSelf) {
			Singleton<GameManager>.Instance.snailEnabled = true;
		}

		cleanup ();
	}

	/// <summary>
	/// worldNum is (level - 1) / 25 + 1, and only fifteen levels change anything. Level 25 gives
	/// worldNum 1 and level 26 gives worldNum 2, so both set smallStarsOpened[1]; levels 35 and 36
	/// set largeStarsOpened[1]. The same pattern at 50, 51, 60, 61 and 75, 76, 85, 86 uses indices
	/// 2 and 3.
	/// </summary>
	private void manageLevelLocks(int level) {
		const int numPerWorld = 25;
		int worldNum = (level-1) / numPerWorld + 1;

		switch (level) {
		case (1*numPerWorld+1):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum - 1] = true;
			break;

		case (1*numPerWorld):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum] = true;
			break;

		case (1*numPerWorld+11):
		case (1*numPerWorld+10):
			Singleton<GameManager>.Instance.largeStarsOpened [worldNum - 1] = true;
			break;

		case (2*numPerWorld+1):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum - 1] = true;
			break;

		case (2*numPerWorld):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum] = true;
			break;	

		case (2*numPerWorld+11):
		case (2*numPerWorld+10):
			Singleton<GameManager>.Instance.largeStarsOpened [worldNum - 1] = true;
			break;

		case (3*numPerWorld+1):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum - 1] = true;
			break;

		case (3*numPerWorld):
			Singleton<GameManager>.Instance.smallStarsOpened [worldNum] = true;
			break;

		case (3*numPerWorld+11):
		case (3*numPerWorld+10):
			Singleton<GameManager>.Instance.largeStarsOpened [worldNum - 1] = true;
			break;
		}
	}

	public void onSkipYes() {
		Singleton<GameManager>.Instance.playButtonClick ();
		if (skipPanel.activeSelf) {
			// The number of skips comes from the Soomla store balance of the "skips" item.
			int remainingSkips = Soomla.Store.StoreInventory.GetItemBalance ("skips");
			if (remainingSkips > 0) {
				Soomla.Store.StoreInventory.TakeItem ("skips", 1);
				// With maxLevelAchieved at 12 it becomes 13, locks are handled for level 13, and
				// setLevel receives 14.
				Singleton<GameManager>.Instance.maxLevelAchieved ++;
				int nextLevel = Singleton<GameManager>.Instance.maxLevelAchieved;
				manageLevelLocks (nextLevel);
				Singleton<GameManager>.Instance.setLevel (++nextLevel);
				int p3Count = 0;
				// Passes a fixed 2000 and a p3Count of zero to updateScore.
				Singleton<GameManager>.Instance.updateScore (2000, p3Count);
				Singleton<GameManager>.Instance.skipDone = true;
			} else {
				// With no skips left the shop opens on the skips category, and cleanup below still
				// closes this alert.
				util.showShoppingPanel (_Enums.ShopCategorySelected.SKIPS);
			}
		}

		cleanup ();
	}

	public void onCancel() {
		Singleton<GameManager>.Instance.playButtonClick ();
		cleanup ();
	}

	void cleanup() {
		// Restores normal time first, so the game keeps running at normal speed whichever button
		// or collision closed the alert.
		Time.timeScale = 1;
		Destroy (this.gameObject);
	}
}
