/*
 * Plays menu and gameplay sound effects as one-shots on a single AudioSource, each gated by
 * GameManager.soundEnabled so that nothing plays while sound is off.
 */
using UnityEngine;

public class MonoSoundPlayer : MonoBehaviour {
	
	public AudioClip ballClickSound; 
	public AudioClip successSound;
	public AudioClip levelSelectSound;
	public AudioClip snailShieldUsedSound;
	public AudioClip dailyGiftSound;
	public AudioClip zittyDisappearSound;
	public AudioClip timerUpSound;
	public AudioClip failSound;
	public AudioClip monsterLoading;
	public AudioClip levelOpenShake;
	public AudioClip levelOpenSound;
	public AudioSource audio;
	
	void Start ()
	{
	    // Start sets audio to this object's AudioSource, adding one when absent; play calls made
	    // before Start use the inspector value.
	    audio = this.GetComponent<AudioSource>();
		if (audio == null) {
			audio = gameObject.AddComponent<AudioSource>();
		}
	}

	public void playBallClickSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			// The second argument scales the source volume for this clip; the values in this class
			// run from 0.3 up to 3.5.
			audio.PlayOneShot (ballClickSound, 1.5F);
		}
	}

	public void playSuccessSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (successSound, 0.7F);
		}
	}

	public void playLevelOpenShake(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (levelOpenShake, 0.7F);
		}
	}

	public void playFailSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (failSound, 0.7F);
		}
	}

	public void playDisappearSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (zittyDisappearSound, 1f);
		}
	}

	public void playTimerUpSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (timerUpSound, 0.3f);
		}
	}

	public void pauseTimerUpSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {

			// Stop acts on the whole shared source, not only the timer clip, and is skipped when
			// sound is disabled.
			audio.Stop ();
		}
	}

	public void playLevelSelectSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			// This clip is checked for null before playing; the other methods pass their clip
			// straight to PlayOneShot.
			if (levelSelectSound != null) {
				audio.PlayOneShot (levelSelectSound, 2.5F);
			}
		}
	}

	public void playSnailShieldUsedSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (snailShieldUsedSound, 2.5F);
		}
	}

	public void playLevelsOpenedSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (levelOpenSound, 3.5F);
		}
	}

	public void playMonsterLoadingSound(){
		if (Singleton<GameManager>.Instance.soundEnabled) {
			audio.PlayOneShot (monsterLoading, 1);
		}
	}
}
