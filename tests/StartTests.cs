using Soomla.Store;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    static void RegisterMain()
    {
        UnityHost.RegisterScene("MAIN", () =>
        {
            GameObject store = new GameObject("Store");
            store.AddComponent<EconomyModel>();
            store.AddComponent<IAPHandler>();
            new GameObject("SoundPlayer").AddComponent<MonoSoundPlayer>();
            GameObject canvas = new GameObject("Canvas", typeof(Canvas));
            LoadOnClick menu = canvas.AddComponent<LoadOnClick>();
            menu.fLogin = Child(canvas, "fLogin");
            menu.dillyDallyTitle = Child(canvas, "title");
            menu.pupilOne = Child(canvas, "pupilOne");
            menu.pupilTwo = Child(canvas, "pupilTwo");
            menu.playTriangle = Child(canvas, "playTriangle");
        });
    }

    [Fact]
    public void FirstStartGivesCoinsOnceAndRunsTheLaunchFlow()
    {
        RegisterMain();
        Load("MAIN");
        Assert.Equal(80, StoreInventory.GetItemBalance(OBVOVANAssets.JHULO_CURRENCY_ITEM_ID));
        Assert.True(Game.storeInitialized);
        Assert.Equal("MONSTERLOADERSCENE", ActiveScene);

        Restart();
        RegisterMain();
        Load("MAIN");
        Assert.Equal(80, StoreInventory.GetItemBalance(OBVOVANAssets.JHULO_CURRENCY_ITEM_ID));
    }

    [Fact]
    public void WithTheLaunchLevelsDoneTheMenuComesUpWithMusic()
    {
        PlayerPrefs.SetInt("launch", 0);
        RegisterMain();
        Load("MAIN");
        UnityHost.Run(1f);
        Assert.Equal("MAIN", ActiveScene);
        Assert.False(Game.launch);
        Assert.Contains(Game.GetComponents<AudioSource>(), a => a.isPlaying);
    }
}
