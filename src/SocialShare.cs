using UnityEngine;
using _Enums;
using _Constants;
using System.Runtime.InteropServices;


#if UNITY_EDITOR
using UnityEditor;
#endif

public class SocialShare : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void _TAG_ShareTextWithImage(string iosPath, string message);

    [DllImport("__Internal")]
    private static extern void _TAG_ShareSimpleText(string message);

    // Use this for initialization
    void Start()
    {
        int levelnumber = Singleton<GameManager>.Instance.selectedLevel;
    }

    public void shareMsg()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        string shareMsg = "Hey, have you tried this new game SwayBods? It is available at https://play.google.com/store/apps/details?id=com.sybedor.SwayBods. I just completed level " + Singleton<GameManager>.Instance.maxLevelAchieved + ". Can you beat that?";
        shareMsgInAndroid(shareMsg);
    }

    public void shareMsgInAndroid(string shareMsg)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SwayBods - a new very addictive game!");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "SwayBods - a new very addictive game!");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMsg);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void rateOBVOVANPrompt()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        Singleton<GameManager>.Instance.rateOBVOVANPrompt();
    }

    public void rateApp()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        Singleton<GameManager>.Instance.didSignificantEventForRate();
    }
}
