using System.Collections;
using UnityEngine;

/// <summary>
/// Script of MONSTERLOADERSCENE: plays the loading sound, then after a short intro loads the play
/// scene for the selected level.
/// </summary>
public class MonsterLoader : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(playIntro());
    }

    IEnumerator playIntro()
    {
        // MonoSoundPlayer makes its AudioSource in its own Start, so the sound waits one frame.
        yield return null;
        MonoSoundPlayer soundPlayer = FindObjectOfType<MonoSoundPlayer>();
        if (soundPlayer != null)
        {
            soundPlayer.playMonsterLoadingSound();
        }
        yield return new WaitForSeconds(3f);
        Utility utility = new Utility();
        utility.loadPlayScene();
    }
}
