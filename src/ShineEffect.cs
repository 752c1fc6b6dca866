/*
 * Loops a 0.4 s linear slide from x -60, y 50, starting after 3 s.
 */
using UnityEngine;

public class ShineEffect : MonoBehaviour
{
    void Start()
    {
        iTween.MoveFrom(gameObject, iTween.Hash("y", 50f, "x", -60f, "time", 0.4f, "delay", 3f, "looptype", "loop", "easetype", "linear"));
    }
}
