using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// PLAYSCENE as the scene and its prefabs hold it: the level root (tagged LevelParent, with LevelManager, which is its
/// own levelScene), a sound player and the main camera; levels/LevelPanel with PlayPanelManager wired as in the prefab;
/// the other prefabs the level's scripts load; one layout of balls under every final_levels path.
/// </summary>
public static class PlayScene
{
    static GameManager Game { get { return Singleton<GameManager>.Instance; } }

    /// <summary>Registers all with a layout of the given number of balls and plays the level (see Play).</summary>
    public static LevelManager Start(int level, int balls = 2)
    {
        Register(Layout(balls));
        return Play(level);
    }

    /// <summary>Plays the level outside the launch flow and returns its LevelManager once the wave has shown the
    /// balls and started the clock: ppmScript is the level panel, balls the balls in layout order.</summary>
    public static LevelManager Play(int level)
    {
        Game.setLevel(level);
        Game.launch = false;
        SceneManager.LoadScene("PLAYSCENE");
        UnityHost.Run(1.3f);
        return UnityEngine.Object.FindObjectOfType<LevelManager>();
    }

    /// <summary>Delivers the trigger of a ball's collider to the target (a star point or another ball), then runs
    /// a frame.</summary>
    public static void Touch(GameObject target, GameObject ball)
    {
        target.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
        UnityHost.Frame();
    }

    /// <summary>Clicks every ball and runs until the success panel and its reward are up.</summary>
    public static void Win(LevelManager level)
    {
        foreach (GameObject ball in level.balls)
        {
            ball.GetComponent<BallController>().onMouseUp();
        }
        UnityHost.Run(5f);
    }

    /// <summary>Registers PLAYSCENE, its prefabs, the layout under every level's path, and the store object that
    /// MAIN keeps.</summary>
    public static void Register(GameObject layout)
    {
        UnityHost.RegisterScene("PLAYSCENE", () =>
        {
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            MonoSoundPlayer sound = new GameObject("SoundPlayer").AddComponent<MonoSoundPlayer>();
            GameObject root = new GameObject("Level");
            root.tag = "LevelParent";
            LevelManager manager = root.AddComponent<LevelManager>();
            manager.levelScene = root;
            manager.soundPlayer = sound;
        });
        for (int i = 0; i < 100; i++)
        {
            UnityHost.RegisterResource("final_levels/Canvas_Level_" + i, layout);
        }
        for (int i = 1; i <= 10; i++)
        {
            UnityHost.RegisterResource("final_levels/Canvas_Level_41_" + i, layout);
        }
        UnityHost.RegisterResource("levels/LevelPanel", LevelPanel());
        for (int world = 1; world <= 4; world++)
        {
            Prefab("levels/BackgroundImage" + world, typeof(Image));
            Prefab("levels/WaveImage" + world, typeof(Image));
        }
        Prefab("levels/ballClickSound", typeof(AudioSource));
        Prefab("levels/snail_ring", typeof(Image));
        Prefab("levels/ShieldImage", typeof(Image));
        Prefab("levels/HelpScreenPrefab", typeof(Image));

        // Spiky's mouth comes before mouth_1, the order that once left both fields on mouth_1 (issue 5).
        GameObject body = GameTest.Child(Prefab("levels/Spiky"), "body");
        GameTest.Child(body, "pupil");
        GameTest.Child(body, "mouth", typeof(Image));
        GameTest.Child(body, "mouth_1", typeof(Image)).SetActive(false);
        GameTest.Child(body, "shine").SetActive(false);

        GameObject help = Prefab("levels/HelpPanel_new");
        help.AddComponent<HelpManager>().msg = Text(help, "Text");

        RegisterAlertPanel();

        // The store object that MAIN keeps: IAPHandler sets the store up.
        GameObject store = new GameObject("Store");
        store.AddComponent<IAPHandler>();
        UnityEngine.Object.DontDestroyOnLoad(store);
    }

    /// <summary>levels/AlertPanel: AlertManager with its panels and the skip text.</summary>
    public static void RegisterAlertPanel()
    {
        GameObject alertPanel = Prefab("levels/AlertPanel");
        AlertManager alert = alertPanel.AddComponent<AlertManager>();
        GameObject[] p = Children(alertPanel, "main1", "main2", "msg", "yes", "ok", "snail", "shield", "shieldOk", "abort",
            "abortOk", "skip", "skipOk");
        alert.mainPanel1 = p[0];
        alert.mainPanel2 = p[1];
        alert.msgPanel = p[2];
        alert.yesPanel = p[3];
        alert.okPanel = p[4];
        alert.snailPanel = p[5];
        alert.shieldPanel = p[6];
        alert.shieldOkPanel = p[7];
        alert.abortGamePanel = p[8];
        alert.abortOkPanel = p[9];
        alert.skipPanel = p[10];
        alert.skipOkPanel = p[11];
        alert.skipText = Text(p[10], "Text");
    }

    /// <summary>A level layout: a canvas with red_pend_i (BallPath, BallObject tagged Ball with ballImg and its eyes)
    /// and StarPoints_Panel with StarPoint1-3 on the first ball.</summary>
    public static GameObject Layout(int balls)
    {
        GameObject canvas = UnityHost.Prefab("Canvas_Level");
        canvas.AddComponent<Canvas>();
        GameObject explosion = UnityHost.Prefab("Explosion");
        explosion.AddComponent<AudioSource>();
        GameObject first = null;
        for (int i = 1; i <= balls; i++)
        {
            GameObject pend = GameTest.Child(canvas, "red_pend_" + i);
            GameObject path = GameTest.Child(pend, "BallPath", typeof(Image));
            GameObject ball = GameTest.Child(pend, "BallObject", typeof(CircleCollider2D));
            ball.tag = "Ball";
            GameTest.Child(GameTest.Child(ball, "ballImg", typeof(Image)), "eyes", typeof(Image));
            BallController controller = ball.AddComponent<BallController>();
            controller.ballPath = path;
            BallCollide collide = ball.AddComponent<BallCollide>();
            collide.ballController = controller;
            collide.explosion = explosion;
            first = first ?? ball;
        }
        GameObject stars = GameTest.Child(canvas, "StarPoints_Panel");
        stars.AddComponent<StarManager>();
        GameObject effect = UnityHost.Prefab("StarEffect");
        effect.AddComponent<AudioSource>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject star = GameTest.Child(stars, "StarPoint" + i, typeof(Image), typeof(CircleCollider2D));
            GameTest.Child(star, "shine", typeof(Image));
            StarPointCollider point = star.AddComponent<StarPointCollider>();
            point.ballObj = first;
            point.starEffect = effect;
        }
        return canvas;
    }

    static GameObject LevelPanel()
    {
        GameObject panel = UnityHost.Prefab("LevelPanel");
        PlayPanelManager p = panel.AddComponent<PlayPanelManager>();
        GameObject top = GameTest.Child(panel, "TopPanel");
        foreach (GameObject slot in Children(GameTest.Child(top, "Stars"), "slot1", "slot2", "slot3"))
        {
            GameTest.Child(slot, "full", typeof(Image)).SetActive(false);
        }
        p.currentLevel = Text(top, "Level");
        p.timerPanel = GameTest.Child(top, "Timer");
        p.timerImage = GameTest.Child(p.timerPanel, "Fill", typeof(Image)).GetComponent<Image>();
        p.timerText = Text(p.timerPanel, "Seconds");
        p.snailImage = GameTest.Child(top, "SnailIcon", typeof(Image));
        p.levelMapButton = GameTest.Child(top, "MapButton");
        p.backButton = GameTest.Child(top, "BackButton");
        p.bottomPanel = GameTest.Child(panel, "Bottom");
        p.snail = Booster(p.bottomPanel, "snail");
        p.shield = Booster(p.bottomPanel, "shield");
        p.skip = Booster(p.bottomPanel, "skip");
        p.snailsAvailable = Text(p.snail, "Count");
        p.shieldsAvailable = Text(p.shield, "Count");
        p.skipsAvailable = Text(p.skip, "Count");
        p.levelMap = GameTest.Child(p.bottomPanel, "Map");
        p.backgroundPanel = GameTest.Child(panel, "Background", typeof(Image));
        p.waveObj = GameTest.Child(panel, "Wave", typeof(Image));
        p.swirl = GameTest.Child(panel, "Swirl");
        p.particlesSystems = Particles(panel, 4);
        p.blockClickPanelObj = GameTest.Child(panel, "BlockClick", typeof(Image));
        p.blockClickPanelObj.SetActive(false);
        GameTest.Child(panel, "collision_effects");

        GameObject over = GameTest.Child(panel, "GameOverNewPanel", typeof(Animator));
        over.SetActive(false);
        GameOverManager manager = over.AddComponent<GameOverManager>();
        p.gameOverPanel = over;
        p.gameOverPanelAnim = over.GetComponent<Animator>();
        p.gameOverPanelBack = GameTest.Child(over, "Back", typeof(Image));
        p.successShineImage = GameTest.Child(over, "Shine");
        GameObject success = p.successGameOverPanel = GameTest.Child(over, "SuccessPanelWithRecord");
        p.failGameOverPanel = GameTest.Child(over, "FailurePanel");
        manager.stars = GameTest.Child(success, "Stars");
        Text(manager.stars, "Score");
        Children(manager.stars, "star1", "star2", "star3");
        manager.backgroundPanel = GameTest.Child(success, "Background", typeof(Image));
        manager.backImages = new Sprite[4];
        p.timePanel = GameTest.Child(success, "TimePanel");
        Text(p.timePanel, "Value");
        p.scorePanel = GameTest.Child(success, "ScorePanel");
        Text(p.scorePanel, "Value");
        GameObject[] s = Children(success, "tube1", "tube2", "bubblesLeft", "bubblesRight", "NewRecord", "Record", "Crown",
            "TextPanel", "TextPanelLaunch", "Options", "OptionsLaunch");
        p.tube1 = s[0];
        p.tube2 = s[1];
        p.bubblesLeft = s[2];
        p.bubblesRight = s[3];
        p.bottomImagePanel = s[4];
        p.bottomTextPanel = s[5];
        Text(s[5], "RecordValue");
        p.topCrown = s[6];
        p.textPanelObj = s[7];
        p.textPanelLaunchObj = s[8];
        Text(s[8], "Message");
        p.optionsObj = s[9];
        p.optionsLaunchObj = s[10];
        p.rewardsPanel = GameTest.Child(success, "Rewards");
        Children(p.rewardsPanel, "BackgroundImage", "crown_right");
        Text(p.rewardsPanel, "reward_coins");
        Children(p.rewardsPanel, "reward_snail", "reward_shield", "reward_skip");
        p.starParticlesSystems = Particles(success, 3);
        return panel;
    }

    static GameObject Booster(GameObject parent, string name)
    {
        GameObject booster = GameTest.Child(parent, name, typeof(Image), typeof(Button));
        GameTest.Child(booster, name + "_image", typeof(Image));
        return booster;
    }

    static ParticleSystem[] Particles(GameObject parent, int count)
    {
        ParticleSystem[] systems = new ParticleSystem[count];
        for (int i = 0; i < count; i++)
        {
            systems[i] = GameTest.Child(parent, "Particles" + i, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        }
        return systems;
    }

    static GameObject Prefab(string path, params Type[] components)
    {
        GameObject prefab = UnityHost.Prefab(path.Substring(path.LastIndexOf('/') + 1));
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        UnityHost.RegisterResource(path, prefab);
        return prefab;
    }

    /// <summary>Children with an Image each (scripts are added after parenting, so that they do not wake).</summary>
    static GameObject[] Children(GameObject parent, params string[] names)
    {
        return Array.ConvertAll(names, name => GameTest.Child(parent, name, typeof(Image)));
    }

    static Text Text(GameObject parent, string name)
    {
        return GameTest.Child(parent, name, typeof(Text)).GetComponent<Text>();
    }
}
