/*
 * On Start, slides the help screen in from x = -600, moves panel and help screen last in sibling
 * order so they draw on top, and hides the bottom panel. panelTouched slides it back out, moves
 * panel first and tells PlayPanelManager it closed.
 */
using UnityEngine;

public class HelpScreenManager : MonoBehaviour {

	public GameObject helpScreen;
	public GameObject panel;
	private PlayPanelManager ppmScript;

	// Using this for initialisation

	void Start () {
		iTween.MoveFrom(helpScreen, iTween.Hash("x",-600, "time",0.6f, "easetype", "spring"));
		Transform topChild = panel.transform.GetChild (0);
		if (topChild != null)
		{
			topChild.GetComponent<Canvas>().overrideSorting = false;
		}
		panel.transform.SetAsLastSibling ();
		helpScreen.transform.SetAsLastSibling ();
		// panelTouched uses this reference, so Start must have run before the panel is touched.
		ppmScript = transform.parent.gameObject.GetComponentInChildren<PlayPanelManager> ();
		ppmScript.hideBottomPanel ();
	}
	
	public void panelTouched () {
		iTween.MoveTo(helpScreen, iTween.Hash("x",-600, "time",0.3f, "easetype", "spring"));
		Transform topChild = panel.transform.GetChild (0);
		if (topChild != null)
		{
			topChild.GetComponent<Canvas>().overrideSorting = true;
		}

		panel.transform.SetAsFirstSibling ();
		ppmScript.setHelpScreenClosed ();
	}
}
