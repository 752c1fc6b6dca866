/*
 * Shows a message in msg. On cleanup it slides the panel 600 units left over 0.4 seconds, then
 * destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour {

	public Text msg;

	private void TheStart (string errMsg)
	{
		msg.text = errMsg;
	}
	
	public void cleanup ()
	{
		float x = transform.GetComponent <RectTransform>().anchoredPosition.x;
		x = x - 600.0f;
		iTween.MoveTo(gameObject, iTween.Hash("x",x, "time",0.4f));
        // The half-second delay lets the 0.4-second slide finish before the object is destroyed
        // and unreferenced assets are freed.
        Invoke("completeCleanup", 0.5f);
	}

    private void completeCleanup()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
