/*
 * Forwards trigger press and release events to the BallController on the parent object, which
 * Start looks up once; the enter and exit handlers do nothing.
 */
using UnityEngine;

public class TriggerManager : MonoBehaviour {

    BallController ballController;

	// Use this for initialization
	public void Start () {
        ballController = transform.parent.GetComponent<BallController>();
	}
    public void onTriggerDown()
    {
        ballController.OnMouse1Down();

    }
    public void onTriggerUp()
    {
        
        ballController.onMouseUp();
    }
    public void onTriggerEnter()
    {
  
    }
    public void onTriggerExit()
    {
    }

}
