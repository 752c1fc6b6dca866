/*
 * On start, loops a 0.6 s scale pulse on the grandparent object, with delays of 3 s and 6 s. It
 * also loops a linear move of this shine object in from position x -20, y 20, each loop lasting
 * 0.6 s after a 3 s delay.
 */
using UnityEngine;

public class StarShineEffect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        iTween.ScaleTo(this.gameObject.transform.parent.parent.gameObject, iTween.Hash("y", 1.2f, "x", 1.2f, "time", 0.6f, "delay", 3f, "looptype", "loop"));
        iTween.ScaleFrom(this.gameObject.transform.parent.parent.gameObject, iTween.Hash("y", 1f, "x", 1f, "time", 0.6f, "delay", 6f, "looptype", "loop"));

        iTween.MoveFrom(this.gameObject, iTween.Hash("y", 20f, "x", -20f, "time", 0.6f, "delay", 3f, "looptype", "loop", "easetype", "linear"));
    }
    
}
