// The scene, built in code from the game's real components as the Unity scene holds them: the
// scripts' settings and catalogue written out plainly, widgets and art as blank placeholders.
// The tests build the same scene.
using System;
using System.Collections.Generic;
using System.Reflection;
using AlleTro;
using I2.Loc;
using UnityEngine;
using UnityEngine.Audio;

public static class GameScene
{
    /// <summary>
    /// BuildShop fills shop.players and shop.skins in one loop that runs Bikes times and indexes
    /// both arrays. Skins must therefore be at least Bikes, and with both at 28 every slot is
    /// filled.
    /// </summary>
    public const int Bikes = 28, Skins = 28;
    /// <summary>
    /// The bosses' bomb launchers avoid only this layer: 1 &lt;&lt; 8 is 256, a single bit for
    /// layer 8.
    /// </summary>
    public const int ItemsLayer = 8;

    /// <summary>
    /// The root that BuildGui makes, with every GUIController widget under it. Host.Screen reads
    /// panels, labels and buttons from it, so it is null until Load has run.
    /// </summary>
    public static GameObject Ui;

    // Where each GUIController widget sits: "parent: children". A widget not named here sits under
    // the UI root.
    static readonly string[] Layout = {
        "TopBar: totalCoins totalBills",
        "panelIni: highScore freeBoxBtt bannersBtt",
        "panelPlayer: panelSkin panelCar panelUpgrades buySkinBtt buyCarBtt buyUpgradeBtt skinSpark carSpark upgradeSpark",
        "panelUpgrades: nitroBars magnetBars multBars nitroSpark magnetSpark multSpark nitroButton magnetButton multScoreButton nitroPrice magnetPrice multScorePrice nitroCoinPrice nitroBillPrice magnetCoinPrice magnetBillPrice multScoreCoinPrice multScoreBillPrice itemBacks items3D",
        "panelMission: panelMissionGP panelMissionDaily panelMissionCollect buyMissionGpBtt buyMissionDailyBtt buyMissionCollectBtt gpSpark dailySpark weeklySpark",
        "panelMissionGP: missionTitleMM missionTitleTextMM missionTitleText2MM progressBarMissionsMM backMissionMM missionTextsMM missionProgressMM missionStarsMM buyMissionButtons",
        "panelShop: panelCoins panelBills panelBuyConsum panelBuyBox buyCoinsBtt buyBillsBtt buyConsumBtt buyBoxBtt coinsSpark billsSpark consumSpark boxSpark",
        "panelCoins: buyCoinsButtons",
        "panelBills: buyBillsButtons",
        "panelBuyConsum: impulseSpark shieldSpark fullMultSpark",
        "panelOptions: language soundBtt mailBtt facebookBtt twitterBtt googlePlusBtt",
        "panelGame: distance runBills resumeCountDown panelConsumibles",
        "panelSaveMe: saveMeCost saveMeTime",
        "panelScore: scoreDistance scoreHighScore",
        "panelReward: rewardName rewardAmount rewardSprite",
    };

    // The GUICallbacks method that each of these buttons calls (its On Click in the scene); the
    // bike and skin cards call OnClickMMBuyCar and OnClickMMBuySkin.
    static readonly Dictionary<string, string> OnClick = new Dictionary<string, string> {
        { "nitroButton", "OnClickMMUpgradeNitro" }, { "magnetButton", "OnClickMMUpgradeMagnet" }, { "multScoreButton", "OnClickMMUpgradeMultScore" },
        { "freeBoxBtt", "OnClickMMFreeBox" }, { "buyMissionButtons", "OnClickMMBuyMission" }, { "buyCoinsButtons", "OnClickPackCoins" },
        { "buyBillsButtons", "OnClickPackBills" }, { "bannersBtt", "OnClickPack" }, { "soundBtt", "OnClickSound" }, { "mailBtt", "OnClickMail" },
        { "facebookBtt", "OnClickFacebookButton" }, { "twitterBtt", "OnClickTwitterButton" }, { "googlePlusBtt", "OnClickGoogleButton" },
    };

    // The buttons that call each callback.
    public static readonly Dictionary<string, List<UIButton>> Buttons = new Dictionary<string, List<UIButton>>();

    // A new world with the scene loaded; progress is read from the PlayerPrefs file. The platform
    // is the one the device reports from the start (the scripts read it in Awake).
    public static void Load(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        // Each reset clears static state left by an earlier Load, so loading twice starts from the
        // same world, and UIButton.current is cleared for the same reason. Build makes every
        // object before Engine.LoadScene is called.
        Engine.Reset();
        Application.platform = platform;
        Bridge.ResetForTest();
        Dialog.ResetForTest();
        UniRate.ResetForTest();
        Parse.ParseObject.ClearForTest();
        Parse.ParsePush.ResetForTest();
        LocalizationManager.ResetForTest();
        UIButton.current = null;
        Build();
        Engine.LoadScene();
    }

    static void Build()
    {
        // Buttons is static and only Wire adds to it. Without this, a second Load would keep the
        // old world's buttons beside the new ones, and Host.Press would find several buttons for
        // every callback.
        Buttons.Clear();
        // This one Bridge is given to every script below that has a bridge field, so they all
        // share it.
        Bridge bridge = Make<Bridge>("Bridge");
        Make<LanguageSource>("Localization");
        Make<AlleTro.Timer.TimerManager>("TimerManager");
        Make<PatternSystem>("PatternSystem");
        Make<GameAttribute>("GameAttribute");
        Make<SettingMaterial>("SettingMaterial");
        Make<GUIResolution>("GUIResolution");
        Make<AppEventHandler>("AppEventHandler").bridge = bridge;
        Make<GUICallbacks>("GUICallbacks").bridge = bridge;

        GameController game = Make<GameController>("GameController");
        game.bridge = bridge;
        game.billParticles = Inactive("BillParticles");
        game.roadParticles = Inactive("RoadParticles");
        game.dustParticles = Inactive("DustParticles");

        // The MainCamera tag is the one Camera.main looks up.
        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Animation>();
        camera.AddComponent<CameraFollow>();

        Missions missions = Make<Missions>("Missions");
        // keys and goals are paired by index and must be the same length. Entry i gets the term
        // MISSIONS/MISSION_0 + (i + 1), so i = 4 is USE_IMPULSE with goal 3 and term
        // MISSIONS/MISSION_05; a tenth entry would get MISSION_010.
        string[] keys = { "USE_IMPULSE", "USE_SHIELD", "USE_MAGIC_BOX", "USE_FULLMULTIPLY", "USE_IMPULSE", "USE_MAGIC_BOX", "USE_SHIELD", "USE_FULLMULTIPLY", "USE_MAGIC_BOX" };
        int[] goals = { 1, 1, 1, 1, 3, 2, 3, 3, 5 };
        missions.missions = new Missions.Mission[keys.Length];
        for (int i = 0; i < keys.Length; i++)
            missions.missions[i] = new Missions.Mission { key = keys[i], goal = goals[i], term = "MISSIONS/MISSION_0" + (i + 1) };

        SoundManager sound = Make<SoundManager>("SoundManager");
        sound.mainGameplay = new AudioMixerSnapshot("MainGameplay");
        sound.bossGameplay = new AudioMixerSnapshot("BossGameplay");
        // The mixer starts in its start snapshot, the main one.
        sound.mainGameplay.TransitionTo(0f);
        // GetFields() with no flags returns public fields only. Each public AudioSource field of
        // SoundManager gets its own child object named after the field, and a private one would
        // stay unset.
        foreach (FieldInfo field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
            {
                AudioSource source = Child(sound.gameObject, field.Name).AddComponent<AudioSource>();
                source.clip = new AudioClip(field.Name, 2f);
                // Off so that no source plays when its object wakes, only when something calls it.
                source.playOnAwake = false;
                field.SetValue(sound, source);
            }
        }

        BuildShop(bridge);
        BuildGui(bridge);
        BuildBosses();
    }

    static void BuildShop(Bridge bridge)
    {
        ShopCharacter shop = Make<ShopCharacter>("ShopCharacter");
        shop.bridge = bridge;
        shop.skinsMaterial = new Material("Skins");
        shop.players = new ShopCharacter.CharacterData[Bikes];
        shop.skins = new ShopCharacter.SkinData[Skins];
        for (int i = 0; i < Bikes; i++)
        {
            // ToString("00") pads the number, giving Bike01 to Bike28.
            GameObject bike = Bike("Bike" + (i + 1).ToString("00"), typeof(Controller));
            bike.tag = "Player";
            bike.AddComponent<AudioSource>();
            bike.AddComponent<AnimatorController>();
            // Only indices 1 to 11 get achievement ids. Index 0 and the store-sold entries from 12
            // up get null.
            shop.players[i] = new ShopCharacter.CharacterData { player = bike, skinRenderer = bike.GetComponent<MeshRenderer>(), achievementId = i > 0 && i < 12 ? "achievement_bike_" + (i + 1) : null };
            shop.skins[i] = new ShopCharacter.SkinData { skin = new Texture2D(1, 1) { name = "Skin" + (i + 1) }, achievementId = i > 0 && i < 12 ? "achievement_skin_" + (i + 1) : null };
            // 0 is free, 1 to 11 cost coins (bucks every third), 12 to 27 are sold by the store.
            ShopCharacter.PriceType type = i >= 12 ? ShopCharacter.PriceType.RealMoney : i % 3 == 0 ? ShopCharacter.PriceType.Buck : ShopCharacter.PriceType.Coin;
            // Traced: i = 3 is Buck at 5 * 3 = 15, i = 4 is Coin at 500 * 4 = 2000, i = 0 is typed
            // Buck by i % 3 but costs 0, and i = 12 is RealMoney at 0.
            float price = i == 0 || i >= 12 ? 0 : type == ShopCharacter.PriceType.Buck ? 5 * i : 500 * i;
            // The chained assignments give the bike and the skin at the same index the same price
            // type and price.
            shop.players[i].priceType = shop.skins[i].priceType = type;
            shop.players[i].price = shop.skins[i].price = price;
        }
        // The chaser is built through Bike, so ControllerEnemyFollow must derive from Controller
        // for the cast there to succeed.
        shop.enemyFollow = Bike("EnemyFollow", typeof(ControllerEnemyFollow));
        shop.enemyFollow.AddComponent<MovementController>();
        FollowPlayerBehaviour follow = shop.enemyFollow.AddComponent<FollowPlayerBehaviour>();
        // Written through Set, which finds the field by name whatever its access.
        Set(follow, "copyMovementDelay", 0.5f);
        // Kept off until the chase: ShopCharacter.StartEnemyAnimation shows it, its Controller starts the follow.
        follow.enabled = false;
        shop.enemyFollow.SetActive(false);

        // Each call builds a new array, so the three upgrades never share one.
        shop.nitroLevels = Levels();
        shop.magnetLevels = Levels();
        shop.multScoreLevels = Levels();
        shop.impulse = new ShopCharacter.ItemData { price = 400 };
        shop.shield = new ShopCharacter.ItemData { price = 300 };
        shop.fullMultiply = new ShopCharacter.ItemData { price = 500 };
        shop.box = new ShopCharacter.ItemData { price = 1000 };
        // Nine prices, as many as the missions made in Build.
        shop.missionPrice = new int[] { 200, 200, 200, 400, 400, 400, 800, 800, 800 };
        shop.freeCoins = 100;
        shop.maxFreeBoxes = 3;
        shop.freeBoxWaitPeriod = 60;
        shop.freeBoxResetPeriod = 24;
        shop.buyCoinsAmount = new int[] { 5000, 15000, 40000, 100000 };
        shop.buyBillsAmount = new int[] { 10, 30, 80, 200 };
        // One chained assignment gives each of the three consumables in the starting pack the same
        // count, 3.
        shop.buyPackIniImpulses = shop.buyPackIniShields = shop.buyPackIniFullMults = 3;
        shop.coinsSocialRw = 200;
        shop.startPosZ = 0f;
        shop.camRot = new Vector3(15f, 0f, 0f);
        // The start and minimum distances are both 4, below camDistMax at 5.
        shop.camDistIni = shop.camDistMin = 4f;
        shop.camDistMax = 5f;
        shop.camHeight = 2f;
        shop.sidewalksBehind = new GameObject("SidewalksBehind");
        shop.buildingsBehind = new GameObject("BuildingsBehind");
        shop.skinMM = new GameObject("SkinDummy");
        shop.skinMM.AddComponent<Animator>();
        shop.bankDoors = new Animation[] { new GameObject("BankDoor").AddComponent<Animation>() };
        shop.bankPolices = new Animation[] { new GameObject("BankPolice").AddComponent<Animation>() };
    }

    /// <summary>
    /// Five levels per upgrade: three coin prices doubling from 200 to 800, then 10 and 20 bucks.
    /// The first three leave priceType at its default value.
    /// </summary>
    static ShopCharacter.ItemData[] Levels()
    {
        return new ShopCharacter.ItemData[] {
            new ShopCharacter.ItemData { price = 200 }, new ShopCharacter.ItemData { price = 400 }, new ShopCharacter.ItemData { price = 800 },
            new ShopCharacter.ItemData { price = 10, priceType = ShopCharacter.PriceType.Buck }, new ShopCharacter.ItemData { price = 20, priceType = ShopCharacter.PriceType.Buck } };
    }

    // A bike or the chasing enemy: its lights, rider, animator, collider and kinematic body.
    static GameObject Bike(string name, Type controllerType)
    {
        GameObject bike = new GameObject(name);
        // AddComponent(Type) returns a Component, and the cast throws if controllerType does not
        // derive from Controller.
        Controller controller = (Controller)bike.AddComponent(controllerType);
        controller.policeLights = Child(bike, "PoliceLights");
        controller.headLights = Child(bike, "HeadLights");
        controller.pilot = Child(bike, "Pilot");
        controller.pilot.AddComponent<Animator>();
        bike.AddComponent<MeshRenderer>();
        // A 1 by 1 by 2 box centred 0.5 up spans y 0 to 1, so it rests on the bike's origin.
        Box(bike, new Vector3(1f, 1f, 2f), new Vector3(0f, 0.5f, 0f));
        // A kinematic body is not moved by forces or gravity, only by changes to its transform.
        bike.AddComponent<Rigidbody>().isKinematic = true;
        return bike;
    }

    static void BuildGui(Bridge bridge)
    {
        Ui = new GameObject("UI");
        GUIController gui = Make<GUIController>("GUIController");
        gui.bridge = bridge;
        gui.pedestal3D = new GameObject("Pedestal");
        gui.cameraScore = Inactive("CameraScore");
        gui.playerBttSpriteYou = "BttYou";
        gui.playerBttSpriteUnlock = "BttUnlock";
        gui.playerBttSpriteLock = "BttLock";
        // Bike and skin cards share the same anchors, -200 on the left and 200 on the right.
        gui.carPriceAnchorLeft = gui.skinPriceAnchorLeft = -200;
        gui.carPriceAnchorRight = gui.skinPriceAnchorRight = 200;
        gui.missionStarOnSprite = "StarOn";
        gui.missionStarOffSprite = "StarOff";
        gui.soundOnSprite = "SoundOn";
        gui.soundOffSprite = "SoundOff";
        // One sprite name per BoxItem value, in the enum's declared order.
        gui.rewardSprites = Enum.GetNames(typeof(ShopCharacter.BoxItem));

        // Maps each widget name to its GameObject, so a Layout line whose parent was already made
        // as a child reuses it. For example, panelMissionGP is made under panelMission, and its
        // own line then finds it here. A parent not made before its own line is made under Ui.
        // TopBar is added here as a plain child, so Widget is never asked for it.
        Dictionary<string, GameObject> parents = new Dictionary<string, GameObject>();
        parents["TopBar"] = Child(Ui, "TopBar");
        int[] sizes = { 4, 5, 3 };
        foreach (string entry in Layout)
        {
            string[] parts = entry.Split(':');
            GameObject parent = parents.ContainsKey(parts[0]) ? parents[parts[0]] : Widget(gui, parts[0], Ui);
            parents[parts[0]] = parent;
            // A null separator splits on whitespace, and RemoveEmptyEntries drops the empty pieces
            // left by doubled spaces.
            foreach (string name in parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                parents[name] = Widget(gui, name, parent);
        }
        // Every public field that is still null gets a widget under the root, while value-type
        // fields and the strings set above are skipped. An array field that matches none of
        // Widget's name rules, such as carNames or impulseAmounts, gets an empty array here, which
        // Cards or the loop below then replaces.
        foreach (FieldInfo field in typeof(GUIController).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.GetValue(gui) == null)
                Widget(gui, field.Name, Ui);
        }
        // The shop's bike and skin cards: a grid of buttons, each with its name, price and icons.
        Cards(gui, "Car", gui.panelCar, Bikes);
        Cards(gui, "Skin", gui.panelSkin, Skins);
        // The in-run amount labels beside the shop's.
        foreach (string name in new string[] { "impulseAmounts", "shieldAmounts", "fullMultiplyAmounts" })
        {
            // Entry 0 is the shop's label, ImpulseAmountsShop under panelBuyConsum, and entry 1 is
            // the run's, ImpulseAmountsRun under panelConsumibles.
            UILabel[] labels = { Make<UILabel>(Cap(name) + "Shop", gui.panelBuyConsum), Make<UILabel>(Cap(name) + "Run", gui.panelConsumibles) };
            typeof(GUIController).GetField(name).SetValue(gui, labels);
        }
        // progressBarMissionsMM is a single GameObject, so its five bars, Bar1 to Bar5, are made
        // here as its children.
        for (int i = 0; i < 5; i++)
            Child(gui.progressBarMissionsMM, "Bar" + (i + 1)).AddComponent<TweenScale>();
        // These panels are turned off last, after their children exist. An inactive parent makes
        // its children inactive in the hierarchy, so Host.Press reports their buttons as not on
        // the screen.
        foreach (GameObject panel in new GameObject[] { gui.panelNews, gui.panelWait, gui.panelBuyBoxInfo, gui.panelConsumibles })
            panel.SetActive(false);
    }

    // A GUIController field's widget, made from the field's type; arrays get their entries.
    static GameObject Widget(GUIController gui, string name, GameObject parent)
    {
        // GetField(string) finds public fields only. A name that is not a public GUIController
        // field leaves field null, and the next line throws.
        FieldInfo field = typeof(GUIController).GetField(name);
        Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
        // Traced: nitroBars gives 5, buyCoinsButtons and bannersBtt give 4, and missionTextsMM,
        // backMissionMM, items3D and itemBacks give 3. Any other array gives 0 and a single field
        // gives 1. The Bars test is checked first.
        int count = !field.FieldType.IsArray ? 1 : name.EndsWith("Bars") ? 5 : name.StartsWith("buy") || name == "bannersBtt" ? 4 : name.StartsWith("mission") || name.StartsWith("backMission") || name.StartsWith("items") || name.StartsWith("itemBacks") ? 3 : 0;
        // buyMissionButtons starts with buy and would otherwise get 4.
        if (name == "buyMissionButtons")
            count = 3;
        Array entries = Array.CreateInstance(type, count);
        GameObject first = null;
        for (int i = 0; i < count; i++)
        {
            // Cap capitalises the field name, and array entries are numbered from 1. totalCoins
            // becomes TotalCoins, nitroBars becomes NitroBars1 to NitroBars5, and panelIni becomes
            // PanelIni, which carries the Panel prefix that Host.Screen looks for.
            GameObject go = Child(parent, Cap(name) + (field.FieldType.IsArray ? (i + 1).ToString() : string.Empty));
            go.AddComponent<TweenPosition>();
            go.AddComponent<TweenScale>();
            // A field typed UIButton, or any name containing Btt or Button, gets a UIButton. Names
            // missing from OnClick pass a null callback, which Wire ignores.
            if (type == typeof(UIButton) || name.Contains("Btt") || name.Contains("Button"))
                Wire(OnClick.ContainsKey(name) ? OnClick[name] : null, go.AddComponent<UIButton>());
            // The conditional operator binds looser than ??. A GameObject field therefore stores
            // the object itself, and any other type reuses a component already on the object, such
            // as the UIButton just added, before adding a new one.
            entries.SetValue(type == typeof(GameObject) ? go : (object)go.GetComponent(type) ?? go.AddComponent(type), i);
            // Only the first entry is returned, so a Layout line's children go under entry 1 of an
            // array parent. With count 0 the result stays null.
            first = first ?? go;
        }
        // Array fields take the whole array, and single fields take its only entry.
        field.SetValue(gui, field.FieldType.IsArray ? entries : entries.GetValue(0));
        return first;
    }

    static void Cards(GUIController gui, string kind, GameObject panel, int count)
    {
        // Host.Press looks for this GUIGrid on a card's parent and centres the card before
        // pressing it.
        GameObject grid = Child(panel, kind + "Grid");
        grid.AddComponent<GUIGrid>();
        string[] names = { "Names", "Prices", "CoinPrices", "BillPrices" };
        Array[] arrays = { new UILabel[count], new UILabel[count], new UISprite[count], new UISprite[count] };
        for (int i = 0; i < count; i++)
        {
            GameObject card = Child(grid, kind + "Card" + (i + 1).ToString("00"));
            // Cards sit 3 units apart along x, so card 5 (i = 4) is at x 12.
            card.transform.localPosition = new Vector3(i * 3f, 0f, 0f);
            // All cards of one kind share one callback, so Buttons lists 28 of them under it and
            // Host.Press needs the card's name.
            Wire("OnClickMMBuy" + kind, card.AddComponent<UIButton>());
            for (int a = 0; a < names.Length; a++)
                arrays[a].SetValue(Child(card, kind + names[a].TrimEnd('s')).AddComponent(arrays[a].GetType().GetElementType()), i);
        }
        for (int a = 0; a < names.Length; a++)
            typeof(GUIController).GetField(kind.ToLower() + names[a]).SetValue(gui, arrays[a]);
    }

    /// <summary>
    /// Groups buttons by the callback they call, and Host.Press reads these groups to pick the
    /// button to press.
    /// </summary>
    static void Wire(string callback, UIButton button)
    {
        if (callback == null)
            return;
        if (!Buttons.ContainsKey(callback))
            Buttons[callback] = new List<UIButton>();
        Buttons[callback].Add(button);
    }

    static void BuildBosses()
    {
        BossManager bosses = Make<BossManager>("BossManager");
        // Set throws an ArgumentException naming the field if the name matches no field in the
        // class or its bases.
        Set(bosses, "minimunTimeUntilFirstTimeBossAppears", 20f);
        Set(bosses, "minimunTimeBetweenBossAppearances", 30f);
        Set(bosses, "bossAppearanceProbability", 5f);
        GameObject bomb = BombPrefab();
        // One bomb prefab and one reward prefab are shared by both bosses.
        GameObject reward = Engine.NewPrefab("BossReward");
        Set(bosses, "bossPrefabs", new BossBehaviour[] { Boss<BomberBossBehaviour>("BomberBoss", bomb, reward), Boss<HelicopterBomberBossBehaviour>("HelicopterBoss", bomb, reward) });
    }

    /// <summary>
    /// T is constrained to BomberBossBehaviour, so HelicopterBomberBossBehaviour, used as T below,
    /// derives from it and takes the same fields.
    /// </summary>
    static BossBehaviour Boss<T>(string name, GameObject bomb, GameObject reward) where T : BomberBossBehaviour
    {
        GameObject boss = Engine.NewPrefab(name);
        Box(boss, Vector3.one, Vector3.zero);
        boss.AddComponent<MovementController>();
        EnemyPerception perception = boss.AddComponent<EnemyPerception>();
        Set(perception, "minimunDistanceToPlayer", 15f);
        Set(perception, "maximunDistanceToPlayer", 60f);
        RandomMovementBehaviour random = boss.AddComponent<RandomMovementBehaviour>();
        Set(random, "minimunTimeBetweenLaneChanges", 1.5f);
        Set(random, "maximunTimeBetweenLaneChanges", 3f);
        Set(random, "changeLaneProbabilityOnPlayersLane", 0.5f);
        Pull pull = boss.AddComponent<Pull>();
        Set(pull, "prefab", bomb);
        Set(pull, "pullInitialSize", 3);
        VerticalBombLauncher launcher = boss.AddComponent<VerticalBombLauncher>();
        GameObject launchPosition = Child(boss, "LaunchPosition");
        // The launch point sits 0.5 below the boss's centre.
        launchPosition.transform.localPosition = new Vector3(0f, -0.5f, 0f);
        Set(launcher, "launchPosition", launchPosition.transform);
        Set(launcher, "bombAnimations", new Animator[] { Child(boss, "Hatch").AddComponent<Animator>() });
        // The cast turns the bit for layer 8, which is 256, into the LayerMask type the field
        // holds.
        Set(launcher, "avoidObjects", (LayerMask)(1 << ItemsLayer));
        T behaviour = boss.AddComponent<T>();
        Set(behaviour, "initialDistanceToPlayer", 40f);
        Set(behaviour, "initialHeight", 4f);
        // Both curves are keyed at difficulty 1 and 5. The boss stays 15 at level 1 and 30 at
        // level 5, and the time between bombs falls from 2 to 1.
        Set(behaviour, "bossDurationOverDifficultyLevel", new AnimationCurve(new Keyframe(1f, 15f), new Keyframe(5f, 30f)));
        Set(behaviour, "timeBetweenBombLaunchesOverDifficultyLevel", new AnimationCurve(new Keyframe(1f, 2f), new Keyframe(5f, 1f)));
        Set(behaviour, "rewardPrefab", reward);
        Set(behaviour, "fleeFromPlayerParticles", new GameObject[] { Inactive("FleeParticles", boss) });
        // patternDifficulty is set only on the helicopter boss.
        if (behaviour is HelicopterBomberBossBehaviour)
            Set(behaviour, "patternDifficulty", new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(5f, 3f)));
        return behaviour;
    }

    // The pooled bomb, saved inactive: its model, shadow, explosions and ground particle.
    static GameObject BombPrefab()
    {
        GameObject bomb = Engine.NewPrefab("Bomb");
        Box(bomb, new Vector3(0.8f, 0.8f, 0.8f), Vector3.zero);
        Bomb item = bomb.AddComponent<Bomb>();
        item.model = Child(bomb, "Model");
        item.model.AddComponent<Animator>();
        GameObject shadow = Child(bomb, "Shadow");
        // The shadow's renderer starts off, and ShadowActivate is given the bomb it belongs to.
        shadow.AddComponent<MeshRenderer>().enabled = false;
        shadow.AddComponent<ShadowActivate>().bomb = bomb;
        Set(item, "expansiveForce", 300f);
        Set(item, "shadow", shadow);
        Set(item, "explossionParticles", Inactive("Explossion", bomb));
        Set(item, "groundExplossion", Inactive("GroundExplossion", bomb));
        Set(item, "hitGroundParticle", Inactive("HitGroundParticle", bomb));
        // The children are all made before this, and deactivating the root takes them out of the
        // hierarchy with it.
        bomb.SetActive(false);
        return bomb;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        // With no parent, the new object is made at the root of the scene.
        return (parent != null ? Child(parent, name) : new GameObject(name)).AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps the child's local position, rotation and scale as made,
        // measured from the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Inactive(string name, GameObject parent = null)
    {
        GameObject go = parent != null ? Child(parent, name) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void Box(GameObject go, Vector3 size, Vector3 center)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
    }

    static string Cap(string name)
    {
        // An empty name throws, because name[0] does not exist.
        return char.ToUpper(name[0]) + name.Substring(1);
    }

    // An inspector value of a private [SerializeField].
    static void Set(object target, string field, object value)
    {
        // Walks from the runtime type up through its base classes with DeclaredOnly, because
        // GetField on a derived type does not return private fields declared in a base. The
        // nearest declaration wins.
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }
}
