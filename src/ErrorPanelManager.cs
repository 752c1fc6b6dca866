/*
 * Puts an error message into the first Text on the panel or its children; cleanup destroys the
 * panel and unloads unused assets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ErrorPanelManager : MonoBehaviour {
    
    void TheStart(string errMsg) {
        gameObject.GetComponentInChildren<Text>().text = errMsg;
    }

    public void cleanup() {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
