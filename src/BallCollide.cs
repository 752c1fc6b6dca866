/*
 * When this ball's trigger touches a Ball or Spiky and neither ball is shield-marked, it reports
 * its BallController as inactive, passing the explosion prefab. A Spiky contact also clears
 * ballClicked. instantiateCollisionEffect spawns the explosion at ballImg, detaches and stops the
 * particle effects so they outlive the ball for one second, then destroys the ball image.
 */
using UnityEngine;

public class BallCollide : MonoBehaviour {

	public GameObject explosion;
	public ParticleSystem[] effects;
	public BallController ballController;

	void instantiateCollisionEffect() {
		GameObject ball = transform.Find ("ballImg").gameObject;
		Vector3 spawnPosition = ball.transform.position;
		spawnPosition.z = 0f;
		AudioSource collideSound = explosion.GetComponent<AudioSource> ();
		// The explosion prefab's own AudioSource follows the sound setting, and each instance copies it.
		if (collideSound != null) {
			collideSound.mute = !Singleton<GameManager>.Instance.soundEnabled;
		}
		Instantiate (explosion, spawnPosition, ball.transform.rotation);
		foreach(ParticleSystem effect in effects) {
			effect.transform.parent = null;
			effect.Stop();
			Destroy(effect.gameObject, 1f);
		}
		Destroy (ball);
	}

	void updateBallCtrl() {
		ballController.setStatus (false, explosion);
	}

	void onCollisionEnter2D() {
	}

	void OnTriggerEnter2D(Collider2D other) {
		Collider2D otherCollider = other.GetComponent<Collider2D> ();
		BallController bctrl = other.GetComponent<BallController> ();
		bool shieldMarked = false;
		// Any exception while reading the other ball's shield flag is swallowed and leaves
		// shieldMarked false.
		try {
			if (bctrl) {
				shieldMarked = bctrl.shieldMarked;
			} 
		} catch (System.Exception ) {

		}
		if (otherCollider.tag.Equals("Ball") || otherCollider.tag.Equals("Spiky")) {
			if (!ballController.shieldMarked && ! shieldMarked) {
				if (otherCollider.tag.Equals ("Spiky")) {
					ballController.ballClicked = false;
				}
				Invoke("updateBallCtrl", 0.0f);
			}
		}
	}
}
