/*
 * Stops this object's iTween animations whenever a 2D trigger contact begins, and logs that it did
 * so.
 */
using UnityEngine;

public class SpikyCollide : MonoBehaviour
{
    public GameObject explosion;
    public ParticleSystem[] effects;

    private void instantiateCollisionEffect()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Collider2D otherCollider = other.GetComponent<Collider2D>();
        iTween.Stop(this.gameObject);
        Debug.Log("iTween Stop called");
        if (otherCollider.tag == "Ball")
        {
            iTween.Stop(this.gameObject);
        }
    }
}
