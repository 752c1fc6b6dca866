// The host's part of a start, as Unity's player would do it: MAIN's objects are registered (scenes are engine assets
// and are not written), MAIN is loaded, frames run, Play is pressed once, and what happened is printed.
using System;
using System.IO;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static void Main()
    {
        UnityHost.Reset(keepSaved: true);
        LoadOnClick menu = null;
        UnityHost.RegisterScene("MAIN", () =>
        {
            GameObject store = new GameObject("Store");
            store.AddComponent<EconomyModel>();
            store.AddComponent<IAPHandler>();
            new GameObject("SoundPlayer").AddComponent<MonoSoundPlayer>();
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            menu = canvas.AddComponent<LoadOnClick>();
            menu.fbLoginObject = Child(canvas, "fbLogin");
            menu.fLogin = Child(canvas, "fLogin");
            menu.dillyDallyTitle = Child(canvas, "title");
            menu.pupilOne = Child(canvas, "pupilOne");
            menu.pupilTwo = Child(canvas, "pupilTwo");
            menu.playTriangle = Child(canvas, "playTriangle");
        });

        bool savedBefore = File.Exists(Path.Combine(Application.persistentDataPath, "OscilloData.json"));
        SceneManager.LoadScene("MAIN");
        UnityHost.Frame();
        UnityHost.Run(1f);
        GameManager gm = Singleton<GameManager>.Instance;
        Console.WriteLine((savedBefore ? "progress saved by an earlier run: " : "new game: ") + "selected level " + gm.selectedLevel + ", max level " + gm.maxLevelAchieved
            + ", launch levels " + (gm.launch ? "not done" : "done"));
        Console.WriteLine("coins in the store: " + StoreInventory.GetItemBalance(OBVOVANAssets.JHULO_CURRENCY_ITEM_ID) + " (80 are given once, on the first launch)");
        Console.WriteLine(gm.monsterLoaderPlayed
            ? "launch flow: scene now " + SceneManager.GetActiveScene().name
            : "menu: music " + (gm.musicEnabled ? "on" : "off") + ", scene " + SceneManager.GetActiveScene().name);

        menu.playPressed();
        UnityHost.Frame();
        Console.WriteLine("Play pressed: scene now " + SceneManager.GetActiveScene().name);
        // The player leaves the app: the game saves, so the next run reads it back.
        UnityHost.Reset(keepSaved: true);
    }
}
