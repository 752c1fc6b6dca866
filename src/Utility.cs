/*
 * Public handlers that switch scenes, plus an ad check that runs before the play scene loads. Most
 * loads replace the current scene. The shop is added on top instead, and the chosen category is
 * stored on the shared GameManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using UnityEngine.SceneManagement;

public class Utility : MonoBehaviour {


    
    public void backPressed()
    {
        // Hides the object this component sits on, so a panel can close itself.
        transform.gameObject.active = false;
    }

    public void showShoppingPanel(_Enums.ShopCategorySelected category)
    {
        SceneManager.LoadScene("SHOPPINGSCENE", LoadSceneMode.Additive);

        Singleton<GameManager>.Instance.categorySelected = category;
        // An additive LoadScene finishes on the next frame, so the scene is usually not loaded yet
        // and SetActiveScene is skipped.
        Scene scene = SceneManager.GetSceneByName("SHOPPINGSCENE");
        if(scene.IsValid() && scene.isLoaded)
        {
            SceneManager.SetActiveScene(scene);
        }
    }

    public void loadMainMenu()
    {
        SceneManager.LoadScene("MAIN", LoadSceneMode.Single);    
    }
    public void loadLevelMap()
    {
        SceneManager.LoadScene("LEVELSELECTSCENE", LoadSceneMode.Single);
    }

    public void loadPlayScene()
    {
        // No ad is considered while the launch flag is set.
        if(!Singleton<GameManager>.Instance.launch)
        { 
        displayAd();
        }
        SceneManager.LoadScene("PLAYSCENE", LoadSceneMode.Single);
    }

    public void loadMonsterLoader()
    {
        SceneManager.LoadScene("MONSTERLOADERSCENE", LoadSceneMode.Single);
    }

    void displayAd()
    {
        int balance = StoreInventory.GetItemBalance(OBVOVANAssets.NO_ADS.ItemId);
        if (balance <= 0)
        {
            // One attempt before the threshold, an ad is cached at the location it is shown from.
            if (Singleton<GameManager>.Instance.attemptsBeforeAd == 9)
            {
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
            }
            // At 10 or more, a ready ad is shown and the counter resets to 0. Otherwise one is
            // cached and the counter stays, so the next call tries again.
            if (Singleton<GameManager>.Instance.attemptsBeforeAd >= 10)
            {
                if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen))
                {
                    ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
                    Singleton<GameManager>.Instance.attemptsBeforeAd = 0;
                }
                else
                {
                    ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
                }
            }
        }
    }

}
