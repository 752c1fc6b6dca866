using UnityEngine;

public class SpriteRotate : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // A one-time rotation of -90 degrees on z when the object starts.
        this.transform.Rotate(0.0f, 0.0f, -90.0f);
    }

}
