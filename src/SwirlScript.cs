using UnityEngine;

public class SwirlScript : MonoBehaviour
{
    public GameObject playButton;

    private float circleSpeed = 1.00f;
    private float forwardSpeed = -1.00f;
    private float circleSize = 1.00f;
    private float circleGrowSpeed = .10f;


    // Use this for initialization
    void Start()
    {
      
    }
    
    // Update is called once per frame
    void Update()
    {
        // Orbits the world origin about the Z axis at 20 degrees per second, so the speed does not
        // depend on frame rate.
        transform.RotateAround(Vector3.zero, new Vector3(0, 0, 1), 20 * Time.deltaTime);
    }
}
