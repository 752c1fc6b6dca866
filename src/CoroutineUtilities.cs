using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class CoroutineUtilities
{
	/// <summary>
	/// Waits using real time, so it still advances when Time.timeScale is 0.
	/// </summary>
	public static IEnumerator WaitForRealTime(float delay){
	     float pauseEndTime = Time.realtimeSinceStartup + delay;
	     while(Time.realtimeSinceStartup < pauseEndTime){
	         yield return 0;
	     }
	}
}
