// The scenes, built from code as the scene files would be: the objects with their scripts, the
// inspector wiring of the public fields and each button's click. The art is blank placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalbeTix.UIControllerExamples.CSS;
using JalbeTix.UIControllerExamples.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

static class Scenes
{
    public static void Register()
    {
        UnityEngine.Engine.AddScene("MenuScene", Menu);
        UnityEngine.Engine.AddScene("TutorialScene", Tutorial);
        UnityEngine.Engine.AddScene("MainScene", NormalRun);
        UnityEngine.Engine.AddScene("ChallengeScene", Challenge);
        UnityEngine.Engine.AddScene("GameOverScene", GameOver);
        UnityEngine.Engine.AddScene("ScoreScene", Score);
        UnityEngine.Engine.AddScene("ShopScene", Shop);
        UnityEngine.Engine.AddScene("Test", Test);
        UnityEngine.Engine.AddScene("UIControllerExamples", UIExamples);
    }

    static GameObject Obj(string name, Transform parent = null, Vector3 position = default, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static Transform Canvas()
    {
        var canvas = Obj("Canvas", null, default, true);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    static Text Label(Transform parent, string name, string text = "")
    {
        var label = Obj(name, parent, default, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(Transform parent, string name, string label, UnityAction click)
    {
        var go = Obj(name, parent, default, true);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Label(go.transform, "Label", label);
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    static RawImage Picture(Transform parent, string name, Texture texture = null)
    {
        var picture = Obj(name, parent, default, true).AddComponent<RawImage>();
        picture.texture = texture;
        return picture;
    }

    static ParticleSystem Particles(string name, bool active = true)
    {
        var go = Obj(name);
        go.SetActive(active);
        return go.AddComponent<ParticleSystem>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A blank model: a box mesh of the given size with a material named after its look.</summary>
    static GameObject Model(GameObject go, string look, Vector3 meshSize, Vector3 scale, string tag = "Untagged", bool collider = true)
    {
        go.tag = tag;
        go.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, meshSize);
        if (look != null) go.AddComponent<MeshRenderer>().material = new Material(look);
        go.transform.localScale = scale;
        if (collider) go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>Boxes are 2 x 2 x 2 meshes whose scale is their half-size, standing at y = 1.5.</summary>
    static GameObject BoxPrefab(string look, float halfWidth, string tag = "box") =>
        Model(UnityEngine.Engine.NewPrefab(look), look, Vector3.one * 2, new Vector3(halfWidth, 1.5f, halfWidth), tag);

    /// <summary>Nine boxes: the first third easy, the rest narrower; a bonus box in each third.</summary>
    static GameObject[] Cubes() => new[]
    {
        BoxPrefab("Box1", 1.5f), BoxPrefab("Box2", 1.5f), BoxPrefab("BonusBox1", 1.5f, "boxS"),
        BoxPrefab("Box4", 1.2f), BoxPrefab("Box5", 1.2f), BoxPrefab("BonusBox2", 1.2f, "boxS"),
        BoxPrefab("Box7", 1f), BoxPrefab("Box8", 1f), BoxPrefab("BonusBox3", 1f, "boxS"),
    };

    static GameObject[] ShopCubes() => Enumerable.Range(1, 11).Select(i => BoxPrefab("ShopBox" + i, 1.5f)).ToArray();

    /// <summary>Index 0 when none is chosen, then one for each of the six characters in the shop.</summary>
    static GameObject[] Characters() => Enumerable.Range(0, 7)
        .Select(i => Model(UnityEngine.Engine.NewPrefab("Character" + i), "Character" + i, Vector3.one, Vector3.one, collider: false)).ToArray();

    static GameObject Coin()
    {
        var coin = Model(UnityEngine.Engine.NewPrefab("Coin"), "Coin", Vector3.one, Vector3.one, "coin");
        coin.GetComponent<BoxCollider>().isTrigger = true;
        return coin;
    }

    static void Menu()
    {
        var canvas = Canvas();
        var demo = Model(Obj("DemoPlayer", null, new Vector3(0, 0, -12)), null, Vector3.one, Vector3.one, "Player", false);
        Model(Obj("Character", demo.transform), "Character0", Vector3.one, Vector3.one, collider: false);
        var camera = Obj("Main Camera", null, new Vector3(-15, 22, -25)).AddComponent<Camera>();
        camera.gameObject.AddComponent<CameraController>().player = demo.transform;
        var auto = demo.AddComponent<AutoGameController>();
        auto.cubes = Cubes().Take(3).ToArray();
        auto.quad = Quad();
        auto.finger = Obj("Finger", canvas, new Vector3(540, 400, 0), true).AddComponent<Image>();
        auto.Force = 300;
        auto.DropForce = 100;
        auto.prepare_particle = Particles("PrepareParticle");
        auto.cokeOut = Particles("CokeOut");
        auto.hotdog = Model(Obj("Hotdog", null, new Vector3(-8, 6, -4)), "Hotdog", Vector3.one, Vector3.one, collider: false).transform;
        auto.frites = Model(Obj("Frites", null, new Vector3(-8, 6, 4)), "Frites", Vector3.one, Vector3.one, collider: false).transform;
        auto.shrimp = Model(Obj("Shrimp", null, new Vector3(6, 1, 6)), "Shrimp", Vector3.one, Vector3.one * 10, collider: false).transform;
        auto.waitTime = 0.5f;

        var start = Obj("StartController").AddComponent<StartController>();
        start.audio_start = Clip("start");
        Label(canvas, "Title", "JUMP JUMP").gameObject.AddComponent<TimedObjectDestructor>();
        start.PlayButton = auto.playButton = Button(canvas, "PlayButton", "Play", start.startButtonClick);
        start.ShopButton = auto.shopButton = Button(canvas, "ShopButton", "Shop", start.shopButtonClick);
        start.LoginButton = auto.facebookButton = Button(canvas, "LoginButton", "Login", start.loginClick);
        start.LoadingText = Label(canvas, "LoadingText", "Loading...").gameObject;
        start.LoadingText.SetActive(false);
        start.loadingState = Label(canvas, "LoadingState");
    }

    static GameObject Quad()
    {
        var quad = Obj("Quad", null, new Vector3(-5, -0.2f, 0));
        quad.transform.rotation = Quaternion.Euler(90, 0, 0);
        quad.AddComponent<MeshRenderer>().material = new Material("Background");
        quad.AddComponent<QuadController>().waitTime = 0.1f;
        return quad;
    }

    /// <summary>The player and what the tutorial, the runs and the prototype share: the inspector values of
    /// their scripts, by field name.</summary>
    static (GameObject player, Dictionary<string, object> values) PlayField()
    {
        var main = Obj("Main Camera", null, new Vector3(-20, 25, -25)).AddComponent<Camera>();
        var controller = Obj("GameController");
        controller.tag = "GameController";
        controller.AddComponent<GameController>();
        Model(Obj("Plane", null, new Vector3(0, -0.5f, 0)), "Ground", Vector3.one, new Vector3(2000, 1, 2000), "plane");
        var player = Model(Obj("Player", null, new Vector3(-5, 3.7f, 0)), null, Vector3.one, Vector3.one, "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        var canvas = Canvas();
        var coinIcon = Picture(canvas, "CoinIcon", new Texture2D(64, 64) { name = "coin icon" });
        coinIcon.transform.position = new Vector3(1000, 1800, 0);
        var values = new Dictionary<string, object>
        {
            ["cubes"] = Cubes(), ["players"] = Characters(), ["cubesShop"] = ShopCubes(), ["coinObj"] = Coin(),
            ["quad"] = Quad(), ["mainCamera"] = main, ["capCamera"] = Obj("CapCamera", null, main.transform.position).AddComponent<Camera>(),
            ["player_particle"] = Particles("PlayerParticle"), ["prepare_particle"] = Particles("PrepareParticle"),
            ["goal_particle"] = Particles("GoalParticle"), ["resume_particle"] = Particles("ResumeParticle"),
            ["Rain"] = Particles("Rain", false).gameObject, ["Snow"] = Particles("Snow", false).gameObject,
            ["Flower"] = Particles("Flower", false).gameObject, ["playerGravity"] = player.transform,
            ["scoretxt"] = Label(canvas, "Score", "0"), ["comboScore"] = Label(canvas, "ComboScore"), ["catchUp"] = Label(canvas, "CatchUp"),
            ["coinText"] = Label(canvas, "Coins"), ["friendPicture"] = Picture(canvas, "FriendPicture"), ["coinImage"] = coinIcon,
            ["cubeScaleY"] = 1.5f, ["waitForAddScore"] = 1, ["canvas"] = canvas,
        };
        foreach (var clip in new[] { "audio_jump", "audio_down", "audio_combo", "audio_dead", "audio_jump1", "audio_jump2", "audio_coin" })
            values[clip] = Clip(clip.Substring(6));
        return (player, values);
    }

    /// <summary>Sets each public field of the script that has a value of its name, as the inspector does.</summary>
    static T Wire<T>(GameObject go, Dictionary<string, object> values) where T : Component
    {
        var script = go.AddComponent<T>();
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (values.TryGetValue(field.Name, out var value) && field.FieldType.IsInstanceOfType(value))
                field.SetValue(script, value);
        return script;
    }

    static void Tutorial()
    {
        var (player, values) = PlayField();
        values["tutorial"] = Label((Transform)values["canvas"], "Tutorial");
        Wire<TutorialController>(player, values);
        var skip = Obj("TotorialObj").AddComponent<TotorialObj>();
        Button((Transform)values["canvas"], "SkipButton", "Skip", skip.SkipButtonClick);
    }

    static void NormalRun()
    {
        var (player, values) = PlayField();
        Wire<PlayerController>(player, values);
        var grass = Obj("Environment").AddComponent<EnvironmentGeneration>();
        GameObject Plant(string look)
        {
            var plant = Model(UnityEngine.Engine.NewPrefab(look), look, Vector3.one, Vector3.one, collider: false);
            plant.AddComponent<DestroyByOutCamera>();
            return plant;
        }
        grass.grassSingle = Plant("GrassSingle");
        grass.grassMultipe = Plant("GrassMultiple");
        grass.flowerSingle = Plant("FlowerSingle");

        // Follows the camera; boxes and coins that leave it are removed.
        var boundary = Model(Obj("Boundary", ((Camera)values["mainCamera"]).transform, new Vector3(15, -22, 25)), null, Vector3.one, Vector3.one * 120);
        boundary.GetComponent<BoxCollider>().isTrigger = true;
        boundary.AddComponent<Rigidbody>().useGravity = false;
        boundary.AddComponent<DestroyByBoundary>();
    }

    static void Challenge()
    {
        var (player, values) = PlayField();
        Wire<ChallengeController>(player, values);
        ((RawImage)values["coinImage"]).gameObject.SetActive(false);
        Model(Obj("Character", player.transform), "Character0", Vector3.one, Vector3.one, collider: false);
    }

    static void GameOver()
    {
        var canvas = Canvas();
        canvas.gameObject.AddComponent<ReferencedFrom>();
        var g = Obj("goController").AddComponent<GameOverController>();
        g.gameObject.AddComponent<GameOverListener>();
        Obj("SJAdManager").AddComponent<SJAdManager>();
        Obj("BackListener").AddComponent<BackListener>();
        g.background = Picture(canvas, "Background");
        var panel = Obj("ScorePanel", canvas, default, true);
        panel.SetActive(false);
        g.currentScore = Label(panel.transform, "CurrentScore");
        g.bestScore = Label(panel.transform, "BestScore");
        var opener = Obj("ScorePanelOpener", canvas, default, true);
        opener.AddComponent<EasyTween>().target = panel;
        opener.AddComponent<ActivateOnEnable>().EasyTweenStart = opener.GetComponent<EasyTween>();
        g.shareState = Label(canvas, "ShareState");
        g.fingerImage = Obj("Finger", canvas, default, true).AddComponent<Image>();
        g.continerButton = Button(canvas, "ContinueButton", "Continue", g.continuButtonClick);
        g.canvas = canvas.GetComponent<Canvas>();
        Button(canvas, "RetryButton", "Retry", g.retryButtonClick);
        Button(canvas, "ShopButton", "Shop", g.shopButtonClick);
        Button(canvas, "RankingButton", "Ranking", g.rankingClick);
        Button(canvas, "ShareButton", "Share", g.shareClick);
        (g.LeaderboardScrollRect, g.LeaderboardPanel, g.LeaderboardItemPrefab) = Leaderboard<GameOverScoreElements>(canvas, "LeaderboardRow");
    }

    /// <summary>A scroll view with its panel, and the prefab of a row: a picture, the rank, the name and the score.</summary>
    static (ScrollRect, GameObject, GameObject) Leaderboard<T>(Transform canvas, string rowName) where T : Component
    {
        var scroll = Obj("Leaderboard", canvas, default, true).AddComponent<ScrollRect>();
        var row = UnityEngine.Engine.NewPrefab(rowName, true);
        Wire<T>(row, new Dictionary<string, object>
        {
            ["Profile"] = Picture(row.transform, "Profile"), ["Rank"] = Label(row.transform, "Rank"),
            ["Name"] = Label(row.transform, "Name"), ["Score"] = Label(row.transform, "RowScore"),
        });
        return (scroll, Obj("LeaderboardPanel", scroll.transform, default, true), row);
    }

    static void Score()
    {
        var canvas = Canvas();
        var s = Obj("ScoreController").AddComponent<ScoreController>();
        s.Profile = Picture(canvas, "Profile");
        s.Profile.enabled = false;
        s.LoginButton = Button(canvas, "LoginButton", "Login", s.OnLoginClick).gameObject;
        s.LoginButton.SetActive(false);
        s.ScoreText = Label(canvas, "ScoreText");
        s.WelcomeText = Label(canvas, "WelcomeText");
        s.LoginState = Label(canvas, "LoginState");
        s.backButton = Button(canvas, "BackButton", "Back", s.backClick);
        Button(canvas, "PostScoreButton", "Post Score", s.onPostScoreClick);
        (s.LeaderboardScrollRect, s.LeaderboardPanel, s.LeaderboardItemPrefab) = Leaderboard<ScoreElements>(canvas, "ScoreRow");
    }

    static void Shop()
    {
        var canvas = Canvas();
        var shop = Obj("ShopController").AddComponent<ShopController>();
        Obj("SJAdManager").AddComponent<SJAdManager>();
        Obj("IAPManager").AddComponent<IAPManager>();
        Obj("BackListener").AddComponent<BackListener>();
        shop.coinText = Label(canvas, "Coins");
        shop.rewardText = Label(canvas, "RewardText");
        shop.watchVideo = Button(canvas, "WatchVideo", "Watch Video", shop.watchVideoClick);
        shop.IAPButton = Button(canvas, "IAPButton", "Buy Coins", shop.IAPButtonClick);
        Button(canvas, "BackButton", "Back", shop.backClick);
        shop.ShopPanel = Obj("ShopPanel", canvas, default, true);
        shop.shopScrollRect = Obj("Items", shop.ShopPanel.transform, default, true).AddComponent<ScrollRect>();
        shop.shopPanel = Obj("ItemsPanel", shop.shopScrollRect.transform, default, true);
        shop.IAPPanel = Obj("IAPPanel", canvas, default, true);
        var iap = shop.IAPPanel.transform;
        shop.buy200CoinsButton = Button(iap, "Buy200", "200 Coins", shop.Buy200Coins);
        shop.price200Coins = Label(iap, "Price200");
        shop.buy500CoinsButton = Button(iap, "Buy500", "500 Coins", shop.Buy500Coins);
        shop.price500Coins = Label(iap, "Price500");
        shop.buy1000CoinsButton = Button(iap, "Buy1000", "1000 Coins", shop.Buy1000Coins);
        shop.prices1000Coins = Label(iap, "Price1000");
        shop.buyNoAdsButton = Button(iap, "BuyNoAds", "No Ads", shop.BuyNoAds);
        shop.pricesNoAdsCoins = Label(iap, "PriceNoAds");
        Button(iap, "CloseButton", "Close", shop.CloseButton);
        shop.IAPPanel.SetActive(false);

        var item = UnityEngine.Engine.NewPrefab("ShopItem", true);
        var elements = item.AddComponent<ShopElements>();
        elements.Unlock = Button(item.transform, "Unlock", "Unlock", null);
        elements.Price = Label(item.transform, "Price");
        elements.selectedImage = new Sprite { name = "selected" };
        elements.UnlockedImage = new Sprite { name = "unlocked" };
        elements.UnLockImage = new Sprite { name = "locked" };
        elements.ItemObj = Obj("Item", item.transform, default, true);
        shop.shopItemPrefabs = item;
        // Six characters, then eleven boxes, as the prices in ShopElements run.
        shop.items = Enumerable.Range(1, 6).Select(i => "Character" + i).Concat(Enumerable.Range(1, 11).Select(i => "ShopBox" + i))
            .Select(look => UnityEngine.Engine.NewPrefab(look, true)).ToArray();
    }

    static void Test()
    {
        var (player, values) = PlayField();
        player.transform.position = new Vector3(-5, 7, 0);
        player.AddComponent<Animation>();
        Model(Obj("Black Pawn", player.transform), "Black Pawn", Vector3.one, Vector3.one, collider: false);
        // In the prototype the boxes fall onto the ground, and the player drops onto them after
        // the jump tween.
        foreach (var cube in (GameObject[])values["cubes"]) cube.AddComponent<Rigidbody>();
        values["Force"] = 50f;
        values["DropForce"] = 10f;
        values["testImage"] = Picture((Transform)values["canvas"], "TestImage");
        Wire<Test>(player, values);
    }

    static void UIExamples()
    {
        var canvas = Canvas();
        GameObject Panel(string name, Transform parent, bool popup = false)
        {
            var panel = Obj(name, parent, default, true);
            if (popup) panel.AddComponent<UIControllerExample8>();
            else panel.AddComponent<Square>();
            panel.AddComponent<Animator>().behaviours.Add(new UIControllerStateMachine());
            Label(panel.transform, name + "Text", name);
            return panel;
        }
        var popupPanel = Panel("Popup", canvas, true);
        Panel("Panel1", popupPanel.transform);
        var second = Panel("Panel2", popupPanel.transform);
        Panel("Detail", second.transform);
    }
}
