using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The Unity stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new game on the Unity stand-in with saved data of its own, and registers the few scene objects
/// and prefabs its job needs (scenes and prefabs are engine assets and are not written).
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "bubble-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        UnityHost.Reset();
    }

    public void Dispose()
    {
        UnityHost.Reset();
    }

    protected static GameManager Game { get { return Singleton<GameManager>.Instance; } }

    /// <summary>Quits and starts again: objects go, saved data stays.</summary>
    protected static void Restart() { UnityHost.Reset(keepSaved: true); }

    /// <summary>Loads a scene as Unity would and runs the frame that starts its scripts.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        UnityHost.Frame();
        UnityHost.Frame();
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    internal static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>levels/ErrorPanel: ErrorPanelManager puts its message into the first Text under it.</summary>
    protected static void RegisterErrorPanel()
    {
        GameObject panel = UnityHost.Prefab("ErrorPanel");
        panel.AddComponent<ErrorPanelManager>();
        Child(panel, "Text", typeof(Text));
        UnityHost.RegisterResource("levels/ErrorPanel", panel);
    }

    /// <summary>The message of the error panel shown last, or null when none is up.</summary>
    protected static string ErrorMessage()
    {
        ErrorPanelManager[] panels = UnityEngine.Object.FindObjectsOfType<ErrorPanelManager>();
        return panels.Length == 0 ? null : panels[panels.Length - 1].GetComponentInChildren<Text>().text;
    }
}
