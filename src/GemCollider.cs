using UnityEngine;

public class GemCollider : MonoBehaviour {

	public GameObject starExplosion;
	public GameObject smokeExplosion;
	public ParticleSystem[] effects;
	public BallController ballController;

	/// <summary>
	/// The smoke effect plays when a ball other than the assigned one touches the gem.
	/// </summary>
	private void instantiateSmokeEffect()
	{
		Vector3 v = transform.position;
		v.z = 0.0f;
		AudioSource asc = smokeExplosion.GetComponent<AudioSource> ();
		if (asc != null)
		{
			// The prefab's own AudioSource follows the sound setting, and each instance copies it.
			asc.mute = !Singleton<GameManager>.Instance.soundEnabled;
		}
		// The effect is placed at z = 0 so it renders on the gameplay plane.
		Instantiate(smokeExplosion, v, transform.rotation);

		foreach (ParticleSystem p in effects)
		{
			p.transform.parent = null; //So that when the gem is destroyed, the particle system is still running
			p.Stop(); //we want to stop that system
			Destroy (p.gameObject, 1); //so that we don't have an infinite number of particle systems flying around our game
		}
		Destroy (transform.gameObject); //let's destroy the gem now
	}

	private void instantiateStarEffect() {
		Vector3 v = transform.position;
        v.z = 0.0f;
        
		AudioSource asc = starExplosion.GetComponent<AudioSource> ();
		if (asc != null)
		{
			asc.mute = !Singleton<GameManager>.Instance.soundEnabled;
		}

		Instantiate(starExplosion, v, transform.rotation);
		
		foreach (ParticleSystem p in effects)
		{
			p.transform.parent = null; //So that when the gem is destroyed, the particle system is still running
			p.Stop(); //we want to stop that system
			Destroy (p.gameObject, 1); //so that we don't have an infinite number of particle systems flying around our game
		}
		Destroy (transform.gameObject); //let's destroy the gem now	
	}
	
	void onCollisionEnter2D() {
	}

	/// <summary>
	/// Every entering collider is expected to carry a BallController; the star effect plays only
	/// for the ball this gem is tied to.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {
		BallController otherBallController = other.GetComponent<BallController> (); // Ball controller of the ball

		if (otherBallController.GetInstanceID() == ballController.GetInstanceID()) {
			instantiateStarEffect ();
		} else {
			instantiateSmokeEffect ();
		}
	}
}
