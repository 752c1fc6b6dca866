/*
 * Handles one star pickup. When a collider tagged Ball enters, it plays a scale-and-fade effect
 * and spawns the starEffect prefab. It then disables its own collider so the star counts once,
 * reports its name to the StarManager on the parent, and hides itself 0.7 s later. StarManager
 * reads its ballObj to decide whether to show the next star.
 */
using UnityEngine;

public class StarPointCollider : MonoBehaviour
{
    public StarManager starManager;
    public GameObject ballObj;
    public BallController ballCtrl;
    public GameObject starShine;
    public GameObject starEffect;

    // Use this for initialization
    void Start()
    {
        starManager = gameObject.transform.parent.GetComponent<StarManager>();
        ballCtrl = ballObj.GetComponent<BallController>();
        // The first child is taken as the shine object and switched on.
        starShine = transform.GetChild(0).gameObject;
        starShine.SetActive(true);
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        Collider2D otherCollider = other.GetComponent<Collider2D>();
        if (otherCollider.tag == "Ball")
        {
            instantiateCollisionEffect();
            this.gameObject.GetComponent<Collider2D>().enabled = false;
            updateStars();
        }
        // The shine animation stops on any trigger contact, not only the ball.
        iTween.Stop(starShine);
    }

    private void onEnable()
    {
        starManager = gameObject.transform.parent.GetComponent<StarManager>();
        ballCtrl = ballObj.GetComponent<BallController>();
    }

    private void blinkStarShine()
    {
        if (starShine.activeSelf)
        {
            iTween.ColorTo(starShine, iTween.Hash("a", 255, "time", 0.2f));
            iTween.ColorTo(starShine, iTween.Hash("a", 0, "time", 0.2f, "delay", 0.2f));
        }
    }

    private void rotateStar()
    {
        if (this.gameObject.activeSelf)
        {
            iTween.RotateTo(this.gameObject, iTween.Hash("y", 160, "time", 1.5f));
            iTween.RotateTo(this.gameObject, iTween.Hash("y", 0, "time", 1.5f, "delay", 1.5f));
        }
    }
    private void updateStars()
    {
        starManager.collisionComplete(this.gameObject.name);
        // The 0.7 s delay matches the fade in instantiateCollisionEffect, so the star is switched
        // off as the fade ends.
        Invoke("deactivateObject", 0.7f);
    }

    private void deactivateObject()
    {
        this.gameObject.SetActive(false);
    }

    private void instantiateCollisionEffect()
    {
        iTween.Stop(this.gameObject);
        // The effect spawns at the star's x and y with z set to 0.
        Vector3 pos = transform.position;
        pos.z = 0.0f;
        AudioSource starEffectSound = starEffect.GetComponent<AudioSource>();
        // The spawned effect copies this prefab's AudioSource, so its mute follows the sound setting.
        if (starEffectSound != null)
        {
            starEffectSound.mute = !Singleton<GameManager>.Instance.soundEnabled;
        }
        
        // Pops the star to 1.3 scale in 0.1 s, then returns it to 1.0 over 0.5 s after a 0.2 s
        // delay.
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.1f));
        iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.5f, "delay", 0.2f));
        Instantiate(starEffect, pos, transform.rotation);
        iTween.ColorTo(this.gameObject, iTween.Hash("a", 0, "time", 0.7f));
    }
}
