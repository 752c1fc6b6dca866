using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtilities
{
	/// <summary>
	/// Waits using real time, so it still advances when Time.timeScale is 0. The outer loop runs
	/// once.
	/// </summary>
	public static IEnumerator WaitForRealTime(float delay){
	     while(true){
	         float pauseEndTime = Time.realtimeSinceStartup + delay;
	         while(Time.realtimeSinceStartup < pauseEndTime){
	             yield return 0;
	         }
	         break;
	     }
	}
}
