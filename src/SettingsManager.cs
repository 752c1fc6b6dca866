/*
 * Slides the settings panel in and out and copies the record-replays toggle to and from
 * GameManager. On hide, the panel starts a 0.7 s slide-out, but SETTINGSSCENE is unloaded after
 * 0.2 s, which ends the slide early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsManager : MonoBehaviour
{
    public Toggle recordReplaysToggle;

    
    void Start()
    {
        iTween.MoveFrom(gameObject, iTween.Hash("x", -700f, "time", 0.7f));
        // Shows the value already stored in GameManager, so the toggle opens in the saved state.
        recordReplaysToggle.isOn = GameManager.Instance.recordReplays;
    }

    public void hideSettings()
    {
        GameManager.Instance.playButtonClick();
        iTween.MoveTo(gameObject, iTween.Hash("x", -700f, "time", 0.7f));
        Invoke("unloadSettingsScene", 0.2f);
    }

    void unloadSettingsScene()
    {
        SceneManager.UnloadScene("SETTINGSSCENE");
    }

    public void recordReplays(bool val)
    {
        GameManager.Instance.recordReplays = val;
    }

}
