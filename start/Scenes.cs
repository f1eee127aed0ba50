// The host's part: the two scenes built in code, wired as a Unity scene would be. Missing art
// (sprites, sounds, materials) is a blank placeholder: a named object.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Object layers for items and row plates; Game turns them into bit masks, so RowMask is 1
    /// &lt;&lt; 9 = 512 and ItemMask is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int ItemLayer = 8, RowLayer = 9;

    /// <summary>
    /// Row centres are 1.5 apart and symmetric about x 0; index r here and in RowPrices is row r +
    /// 1, so Row_1 sits at x -2.25 and costs 20. Both arrays need four entries for the row loop.
    /// </summary>
    static readonly float[] RowX = { -2.25f, -0.75f, 0.75f, 2.25f };
    static readonly int[] RowPrices = { 20, 100, 150, 200 };

    // ---- building blocks ----

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so the coordinates are relative to the parent,
        // or world coordinates when the parent is null.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        // Every UI element gets a RectTransform and an Image, so each label and button carries an
        // Image too, and UI elements always sit at z 0.
        GameObject go = Obj(name, parent, x, y, 0, active);
        go.AddComponent<RectTransform>();
        go.AddComponent<Image>();
        return go;
    }

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text t = UI(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
    {
        Button b = UI(name, parent, x, y).AddComponent<Button>();
        // A null listener is allowed so callers can add components first and then wire a method of
        // one of them, as the level, skin and purchase buttons do.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Canvas(string name)
    {
        GameObject go = UI(name, null);
        // Each canvas is a root object with its own GraphicRaycaster, which Program.Click checks
        // before clicking a button under it.
        go.AddComponent<Canvas>();
        go.AddComponent<GraphicRaycaster>();
        return go;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    // Unity's serializer fills private [SerializeField] fields; the host does it by reflection.
    static void SetField(object target, string field, object value)
    {
        // Looks only for non-public instance fields on the target's runtime type; a misspelt name
        // makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static ScreenFader Fader(Transform canvas)
    {
        // The fader component lives on its own root object while its Image is a child of the given
        // canvas, starting opaque black.
        ScreenFader fader = new GameObject("ScreenFader").AddComponent<ScreenFader>();
        fader.Fader = UI("Fader", canvas).GetComponent<Image>();
        fader.Fader.color = Color.black;
        return fader;
    }

    static void SoundController()
    {
        UIPT_PRO_SoundController sc = new GameObject("UIPT_PRO_SoundController").AddComponent<UIPT_PRO_SoundController>();
        // Each clip is a blank named after the field it fills.
        sc.m_Music = Clip("Music");
        sc.m_ButtonBack = Clip("ButtonBack");
        sc.m_ButtonClick = Clip("ButtonClick");
        sc.m_ButtonDisable = Clip("ButtonDisable");
        sc.m_ButtonNo = Clip("ButtonNo");
        sc.m_ButtonPause = Clip("ButtonPause");
        sc.m_ButtonPlay = Clip("ButtonPlay");
        sc.m_ButtonTab = Clip("ButtonTab");
        sc.m_ButtonYes = Clip("ButtonYes");
    }

    // ---- scene 0 ----

    public static void Loading()
    {
        GameObject canvas = Canvas("Canvas");
        Slider bar = UI("LoadingBar", canvas.transform, 270, 200).AddComponent<Slider>();
        Text text = Label("LoadingText", canvas.transform, "", 270, 260);
        // The popup starts inactive, so its text and the GivePermission button under it stay
        // hidden until something activates it.
        GameObject popup = UI("PermissionPopUp", canvas.transform, 270, 480, false);
        Label("PermissionText", popup.transform, "We use your data to show ads and notifications. OK?");
        Fader(canvas.transform);

        MoveToGameScene mover = new GameObject("MoveToGameScene").AddComponent<MoveToGameScene>();
        // These two fields are private, so they go through SetField; PermissionPopUp is public and
        // is assigned directly.
        SetField(mover, "loadingProgbar", bar);
        SetField(mover, "loadingText", text);
        mover.PermissionPopUp = popup;
        Btn("GivePermission", popup.transform, mover.GivePermission);

        new GameObject("FirebaseHandler").AddComponent<FirebaseHandler>();
        SoundController();
    }

    // ---- scene 1 ----

    public static void Game()
    {
        // GameManager comes first since the objects below are stored in its fields as they are
        // made.
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        GameObject smObject = new GameObject("SoundManager");
        smObject.AddComponent<AudioSource>();
        SoundManager sm = smObject.AddComponent<SoundManager>();
        // GetFields returns only public fields, so every public AudioClip field of SoundManager
        // gets a blank clip named after it; non-public ones stay unset.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sm, Clip(f.Name));
        gm.SM = sm;
        // Each scene builds its own sound controller, as Loading does too.
        SoundController();

        Socials socials = new GameObject("Socials").AddComponent<Socials>();
        gm.S = socials;
        ShopHandler shop = new GameObject("ShopHandler").AddComponent<ShopHandler>();
        ShareHandler share = new GameObject("ShareHandler").AddComponent<ShareHandler>();
        new GameObject("AdsHandler").AddComponent<AdsHandler>();
        new GameObject("VideoAdHandler").AddComponent<VideoAdHandler>();
        new GameObject("vg_interstitial").AddComponent<vg_interstitial>();

        NotificationsHandler notifications = new GameObject("NotificationsHandler").AddComponent<NotificationsHandler>();
        // Every slot of the handler's array, whatever its length, gets empty strings rather than
        // staying null.
        for (int i = 0; i < notifications.Notifications.Length; i++)
            notifications.Notifications[i] = new NotificationClass { Title = "", Body = "", Group = "" };

        // Cameras: the rig that GameManager moves, the main camera in it, and the UI camera.
        Transform camPosMain = Obj("CamPos_Main", null, 0, 10, 16).transform;
        // All three camera poses and the rig are turned to yaw 180, so they look toward -z: from z
        // 16 the rig looks at the machine at z 0.
        Transform camPosAddMoney = Obj("CamPos_AddMoney", null, 6, 9, 10).transform;
        Transform camPosItem = Obj("CamPos_Item", null, 0, 11.5f, 12).transform;
        foreach (Transform t in new[] { camPosMain, camPosAddMoney, camPosItem }) t.eulerAngles = new Vector3(0, 180, 0);
        // The rig starts on CamPos_Main's position and rotation.
        GameObject rig = Obj("CameraRig", null, 0, 10, 16);
        rig.transform.eulerAngles = new Vector3(0, 180, 0);
        GameObject mainCamera = Obj("Main Camera", rig.transform);
        // The MainCamera tag is what Camera.main finds, so Program.Tap projects through this
        // camera.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        // The shaker sits on the child camera and offsets its local pose, so shakes add to
        // wherever the rig has been moved.
        mainCamera.AddComponent<EZCameraShake.CameraShaker>();
        GameObject uiCamera = Obj("UICamera", null);
        uiCamera.layer = LayerMask.NameToLayer("Ignore Raycast");
        uiCamera.AddComponent<Camera>();
        gm.CameraTransform = rig.transform;
        gm.CamPos_Main = camPosMain;
        gm.CamPos_AddMoney = camPosAddMoney;
        gm.CamPos_Item = camPosItem;
        gm.ItemReviewPos = Obj("ItemReviewPos", null, 0, 12, 9).transform;
        gm.RowMask = 1 << RowLayer;
        gm.ItemMask = 1 << ItemLayer;

        // The machine, its skins and display.
        GameObject machine = Obj("VendingMachine", null, 0, 8, 0);
        machine.AddComponent<VendingMachine>();
        gm.VendingMachineRenderer = machine.AddComponent<MeshRenderer>();
        gm.VendingMachineMaterials = new[] { new Material { name = "MachineSkin_1" }, new Material { name = "MachineSkin_2" }, new Material { name = "MachineSkin_3" } };
        gm.MoneyInVendingMachineTxt = Obj("Display", null, 3.6f, 11, 1.6f).AddComponent<TextMesh>();
        // Its length sets how many level buttons are made below, five here.
        gm.Levels = new[] { 1, 1, 2, 2, 3 };

        // Item prefabs: five inventories, one toy a row each.
        GameObject[,] prefabs = new GameObject[5, 4];
        for (int inv = 0; inv < 5; inv++)
            for (int row = 0; row < 4; row++)
            {
                // Each toy carries the Item tag and the item layer, so ItemMask covers it;
                // prefabs[inv, row] holds Toy_(inv+1)_(row+1).
                GameObject toy = new GameObject("Toy_" + (inv + 1) + "_" + (row + 1)) { tag = "Item", layer = ItemLayer };
                Box(toy, 0.5f, 0.25f, 0.5f);
                toy.AddComponent<Rigidbody>();
                toy.AddComponent<VendingItem>();
                toy.AddComponent<ObjectRotater>();
                Resources.Register(toy);
                prefabs[inv, row] = toy;
            }

        // Rows: a price plate to tap, three item positions (the front has the largest z), an arrow.
        gm.VendingRows = new VendingRow[4];
        // Each row's five item lists take that row's toy from each inventory: row 2 gets Toy_1_2
        // in Items through Toy_5_2 in Items_5.
        for (int r = 0; r < 4; r++)
        {
            float x = RowX[r];
            GameObject plate = Obj("Row_" + (r + 1), null, x, 9.3f, 1.2f);
            // The plates are the only objects put on RowLayer, so RowMask hits price plates alone.
            plate.layer = RowLayer;
            Box(plate, 1.2f, 0.4f, 0.1f);
            // The arrow starts inactive; the price text is drawn by a TextMesh on the plate
            // itself.
            GameObject arrow = Obj("Arrow_Row_" + (r + 1), null, x, 10.8f, 0.6f, false);
            arrow.AddComponent<ObjectScaler>();
            // ItemSpawn, at z -1.2, lies behind the back item position at -0.6, with the front one
            // at 0.6 nearest the camera.
            gm.VendingRows[r] = new VendingRow
            {
                Items = new[] { prefabs[0, r] }, Items_2 = new[] { prefabs[1, r] }, Items_3 = new[] { prefabs[2, r] },
                Items_4 = new[] { prefabs[3, r] }, Items_5 = new[] { prefabs[4, r] },
                ItemSpawn = Obj("ItemSpawn_" + (r + 1), null, x, 10, -1.2f).transform,
                ItemPositions = new[] { Obj("ItemPos_" + (r + 1) + "_1", null, x, 10, 0.6f).transform, Obj("ItemPos_" + (r + 1) + "_2", null, x, 10, 0).transform, Obj("ItemPos_" + (r + 1) + "_3", null, x, 10, -0.6f).transform },
                PriceTxt = plate.AddComponent<TextMesh>(),
                Arrow = arrow,
                Price = RowPrices[r],
            };
        }

        // The tray floor below the shelves, and the trigger that removes anything falling past it.
        Box(Obj("Tray", null, 0, 3, 1.6f), 8, 0.5f, 3);
        GameObject destroyItem = Obj("DestroyItem", null, 0, -2, 0);
        // The trigger is 40 by 40 wide at y -2, well below the tray at y 3, which is only 8 wide.
        destroyItem.tag = "DestroyItem";
        Box(destroyItem, 40, 1, 40, true);

        // Keypad on the machine's front.
        string[] keys = { "ClearCash", "NumberButton_1", "NumberButton_2", "NumberButton_3" };
        for (int i = 0; i < keys.Length; i++)
        {
            // Keys form a 2 by 2 grid with 0.4 spacing: i % 2 picks the column and i / 2 the row,
            // so i 3 sits at x 3.8, y 10.4.
            GameObject key = Obj(keys[i], null, 3.4f + 0.4f * (i % 2), 10 + 0.4f * (i / 2), 1.6f);
            // Only the first key is tagged ClearCash, yet every key gets the ClearCash component,
            // which gives each one the push-in motion.
            key.tag = i == 0 ? "ClearCash" : "NumberButton";
            key.layer = ItemLayer;
            Box(key, 0.3f, 0.3f, 0.1f);
            key.AddComponent<ClearCash>();
        }

        // Coin buttons, and the pools of coins that drop into the slot.
        GameObject coins = Obj("CoinsContainer", null, 6, 8.5f, 3);
        foreach (string coin in new[] { "Coin_1d", "Coin_50c", "Coin_10c" })
        {
            // Buttons sit at x -0.7, 0 and 0.7 under the container, and each is tagged with its
            // own name.
            GameObject button = Obj(coin, coins.transform, coin == "Coin_1d" ? -0.7f : coin == "Coin_50c" ? 0 : 0.7f);
            button.tag = coin;
            button.layer = ItemLayer;
            Box(button, 0.5f, 0.5f, 0.1f);
            button.AddComponent<UIScaler>().Size = 0.8f;
        }
        gm.CoinsContainer = coins;
        gm.CoinSpawnPos = Obj("CoinSpawnPos", null, 6, 11, 1.6f).transform;
        // The slot trigger is 1.2 below CoinSpawnPos at the same x and z, so a coin dropped from
        // there falls into it, and InsertCash matches it by the CoinSlot tag.
        GameObject slot = Obj("CoinSlot", null, 6, 9.8f, 1.6f);
        slot.tag = "CoinSlot";
        Box(slot, 1, 1, 1, true);
        // Each pool's cents must match its field: the 1d pool gives 100 and the 10c pool 10, the
        // amount InsertCash passes to AddMoney when a coin enters the slot.
        gm.Pool_Coins_1d = CoinPool("Coin100", 100);
        gm.Pool_Coins_10c = CoinPool("Coin10", 10);
        gm.Pool_Coins_50c = CoinPool("Coin50", 50);

        // Only the two smoke systems loop; the coin remover and the explosion do not.
        gm.CoinRemover = Particles("CoinRemover", false);
        gm.MachineSmoke = Particles("MachineSmoke", true);
        gm.MachineSmoke2 = Particles("MachineSmoke2", true);
        gm.MachineExplosion = Particles("MachineExplosion", false);

        GameObject scenery = Obj("Scenery", null, 0, 0, -10);
        // Trees at x 4 * i - 8 land at -4, 0 and 4 inside the scenery, which sits at z -10.
        for (int i = 1; i <= 3; i++) Obj("Tree_" + i, scenery.transform, 4 * i - 8);
        scenery.AddComponent<RandomRotation>();

        // The HUD canvas and its menus.
        GameObject hud = Canvas("HUD");
        hud.AddComponent<UIPT_PRO_BGFindCanvas>();
        Transform h = hud.transform;
        gm.UI_Gold = Label("Gold", h, "0", 480, 920);
        gm.UI_FreeCoins = Label("FreeCoins", h, "", 400, 880);

        GameObject main = UI("UI_MainMenu", h);
        gm.UI_MainMenu = main;
        // Both buttons call the same StartGame and differ only in the flag: false for Play, true
        // for Endless.
        Btn("Play", main.transform, () => gm.StartGame(false));
        Btn("Endless", main.transform, () => gm.StartGame(true));
        Btn("Levels", main.transform, gm.ShowLevelSelection);
        Btn("ShareText", main.transform, share.ShareText);
        Btn("ShareVideo", main.transform, share.ShareTextAndVIdeo);
        Btn("MoreGames", main.transform, socials.MoreGames).gameObject.AddComponent<HouseAdsScaler>();
        Btn("Rate", main.transform, socials.RateGame);
        Btn("Facebook", main.transform, socials.OpenFacebook);
        Btn("Twitter", main.transform, socials.OpenTwitter);
        Btn("Quit", main.transform, socials.QuitGame);

        GameObject game = UI("UI_InGame", h);
        gm.UI_InGame = game;
        Btn("Pause", game.transform, gm.PauseTheGame);
        gm.AddMoneyBtn = Btn("AddMoney", game.transform, gm.GoToAddMoney).gameObject;
        gm.GrabPresentsBtn = Btn("GrabPresents", game.transform, gm.GoToVending).gameObject;
        Btn("Skins", game.transform, gm.ShowSkinsMenu);
        Btn("Inventory", game.transform, gm.ShowInventoryMenu);
        Btn("CoinShop", game.transform, gm.ShowCoinShop);
        Btn("InstantCash", game.transform, gm.InstantCash);
        gm.ShareButton = Btn("Share", game.transform, share.ShareTextAndImage).gameObject;
        gm.XpSlider = UI("XpSlider", game.transform, 270, 940).AddComponent<Slider>();
        gm.NoMoreCoinsFinger = UI("NoMoreCoinsFinger", game.transform, 100, 100);
        gm.CoinsInMachineFinger = UI("CoinsInMachineFinger", game.transform, 440, 100);
        gm.NewSkinsTextObject = Label("NewSkinsText", game.transform, "New skins!").gameObject;

        gm.UI_RotatingBG = UI("RotatingBackground", h, 270, 480, false);
        // One object fills both fields, so either reference reaches the same background.
        gm.RotatingBackground = gm.UI_RotatingBG;

        GameObject levels = UI("UI_LevelSelection", h, 0, 0, false);
        gm.UI_LevelSelection = levels;
        for (int i = 1; i <= gm.Levels.Length; i++)
        {
            // The level button is made without a listener, its Game_LevelButton added, and then
            // that component's method wired; each also gets a LevelLock label.
            Button level = Btn("Level_" + i, levels.transform, null);
            Game_LevelButton levelButton = level.gameObject.AddComponent<Game_LevelButton>();
            level.onClick.AddListener(levelButton.LevelButtonPressed);
            Label("LevelLock", level.transform, "Locked");
        }
        Btn("MainMenu", levels.transform, gm.BackToMainMenu);

        GameObject pause = UI("UI_PauseMenu", h, 0, 0, false);
        gm.UI_PauseMenu = pause;
        Btn("Resume", pause.transform, gm.PauseTheGame);
        Btn("MainMenu", pause.transform, gm.BackToMainMenu);
        Btn("Replay", pause.transform, gm.ReplayLevel);

        GameObject finished = UI("UI_LevelFinished", h, 0, 0, false);
        gm.UI_LevelFinished = finished;
        // The label is a child of the NextLevel button, and GameManager keeps the label, not the
        // button.
        gm.NextContinueLevelButton = Label("NextContinueLevelButton", Btn("NextLevel", finished.transform, gm.NextLevel).transform, "Next Level");
        Btn("MainMenu", finished.transform, gm.BackToMainMenu);

        GameObject failed = UI("UI_LevelFailed", h, 0, 0, false);
        gm.UI_LevelFailed = failed;
        Btn("Replay", failed.transform, gm.ReplayLevel);
        Btn("MainMenu", failed.transform, gm.BackToMainMenu);

        // Three skin buttons and five inventory buttons, one for each of the five item inventories
        // built above.
        gm.UI_SkinsMenu = SkinMenu("UI_SkinsMenu", "Skin_", 3, false, h, gm);
        gm.UI_InventoryMenu = SkinMenu("UI_InventoryMenu", "Inventory_", 5, true, h, gm);

        GameObject coinShop = UI("UI_CoinShop", h, 0, 0, false);
        gm.UI_CoinShop = coinShop;
        // Each purchase button reports completion through onPurchaseComplete to the matching
        // ShopHandler method.
        Purchase("SpecialOffer", "specialoffer_1", coinShop.transform, shop.BoughtSpecialOffer_1);
        Purchase("GoldPack_1", "goldpack_1", coinShop.transform, shop.BoughtGoldPack_1);
        Purchase("GoldPack_2", "goldpack_2", coinShop.transform, shop.BoughtGoldPack_2);
        Purchase("NoAds", "noads", coinShop.transform, shop.BoughtNoAds);
        Btn("WatchVideo", coinShop.transform, shop.WatchVideoForGold);
        Btn("CloseShop", coinShop.transform, gm.HideCoinShop);

        GameObject stuck = UI("UI_ItemStuck", h, 0, 0, false);
        gm.UI_ItemStuck = stuck;
        Label("ItemStuckText", stuck.transform, "Your item is stuck! Tap to shake it loose.");
        Btn("ReleaseStuckItem", stuck.transform, gm.ReleaseStuckItem);

        TutorialHandler tutorial = new GameObject("TutorialHandler").AddComponent<TutorialHandler>();
        tutorial.TutorialParent = UI("TutorialParent", h);
        // Arrow order follows steps, and the assignments below depend on it: arrows[0] is
        // GoToCoins through arrows[5], CollectPresent.
        GameObject[] arrows = new GameObject[6];
        string[] steps = { "GoToCoins", "AddCoins", "GoToVending", "BuyPresent", "PickUpPresent", "CollectPresent" };
        for (int i = 0; i < steps.Length; i++)
        {
            arrows[i] = UI("Arrow_" + steps[i], tutorial.TutorialParent.transform);
            UIScaler pulse = arrows[i].AddComponent<UIScaler>();
            // Tutorial arrows pulse endlessly at size 1.2, where the coin buttons use a UIScaler
            // of size 0.8 without Endless set.
            pulse.Endless = true;
            pulse.Size = 1.2f;
        }
        tutorial.Arrow_GoToCoins = arrows[0];
        tutorial.Arrow_AddCoins = arrows[1];
        tutorial.Arrow_GoToVending = arrows[2];
        tutorial.Arrow_BuyPresent = arrows[3];
        tutorial.Arrow_PickUpPresent = arrows[4];
        tutorial.Arrow_CollectPresent = arrows[5];

        UIParticleHandler particles = new GameObject("UIParticleHandler").AddComponent<UIParticleHandler>();
        foreach (string sprite in new[] { "Coin", "Diamond", "Star", "Feather", "Puzzle" })
            typeof(UIParticleHandler).GetField(sprite).SetValue(particles, new Sprite { name = sprite });
        particles.Particles = new Particle[15];
        // Fifteen inactive particles are made ahead of use under the HUD; Program.Show counts the
        // Particle objects it finds as coins flying.
        for (int i = 0; i < particles.Particles.Length; i++)
            particles.Particles[i] = UI("Particle_" + (i + 1), h, 0, 0, false).AddComponent<Particle>();

        Fader(h);

        // The settings panel on its own canvas; while it shows, the HUD canvas takes no clicks.
        GameObject settings = Canvas("SettingsPanel");
        // The panel's canvas starts inactive, and the HUD canvas is the only one listed for it to
        // deactivate.
        settings.SetActive(false);
        UIPT_PRO_Demo_GUIPanel panel = settings.AddComponent<UIPT_PRO_Demo_GUIPanel>();
        panel.m_CanvasesToDeactivated = new[] { hud.GetComponent<Canvas>() };
        Slider music = UI("MusicVolume", settings.transform).AddComponent<Slider>();
        // Values are set to 1 before the listeners are added, so this setup does not call
        // SetMusicVolume or SetSoundVolume.
        music.value = 1;
        music.onValueChanged.AddListener(v => UIPT_PRO_SoundController.Instance.SetMusicVolume(v));
        Slider sound = UI("SoundVolume", settings.transform).AddComponent<Slider>();
        sound.value = 1;
        sound.onValueChanged.AddListener(v => UIPT_PRO_SoundController.Instance.SetSoundVolume(v));
        Btn("SettingsBack", settings.transform, () => { UIPT_PRO_SoundController.Instance.Play_SoundBack(); panel.Hide(); });
        // This main-menu button is added last because its lambda uses panel, which must be
        // declared before it.
        Btn("Settings", main.transform, () => { UIPT_PRO_SoundController.Instance.Play_SoundClick(); panel.Show(); });
    }

    static GameObject[] CoinPool(string name, int cents)
    {
        // Five coins a pool, all inactive and placed at the spawn point; InsertCash deactivates a
        // coin when it reaches the slot.
        GameObject[] pool = new GameObject[5];
        for (int i = 0; i < pool.Length; i++)
        {
            GameObject coin = Obj(name + "_" + (i + 1), null, 6, 11, 1.6f, false);
            Box(coin, 0.3f, 0.3f, 0.05f);
            Rigidbody rb = coin.AddComponent<Rigidbody>();
            coin.AddComponent<InsertCash>().Cents = cents;
            coin.AddComponent<WheelRotation>().RB = rb;
            pool[i] = coin;
        }
        return pool;
    }

    static ParticleSystem Particles(string name, bool loop)
    {
        // Every system is placed at (0, 6, 2), whatever its name.
        ParticleSystem ps = Obj(name, null, 0, 6, 2).AddComponent<ParticleSystem>();
        ps.loop = loop;
        return ps;
    }

    static GameObject SkinMenu(string name, string prefix, int count, bool inventory, Transform hud, GameManager gm)
    {
        GameObject menu = UI(name, hud, 0, 0, false);
        for (int i = 1; i <= count; i++)
        {
            // Names run from prefix plus 1 to count, such as Skin_1 to Skin_3; each thumbnail
            // sprite is named after its button with _thumb, and the price label starts at 10.
            Button b = Btn(prefix + i, menu.transform, null);
            VendingMachineSkinButton skin = b.gameObject.AddComponent<VendingMachineSkinButton>();
            skin.IsInventory = inventory;
            skin.SelectUnlockButtonText = Label("SelectUnlock", b.transform, "");
            skin.CamThumb = UI("Thumb", b.transform).GetComponent<Image>();
            skin.ThumbImg = new Sprite { name = prefix + i + "_thumb" };
            skin.PriceGo = Label("Price", b.transform, "10").gameObject;
            // The IsInventory flag and the listener come from the same argument, so inventory
            // buttons call SelectOrUnlockInventory and skin buttons
            // SelectOrUnlockVendingMachineSkin.
            b.onClick.AddListener(inventory ? skin.SelectOrUnlockInventory : skin.SelectOrUnlockVendingMachineSkin);
        }
        Btn("Close", menu.transform, gm.CloseSkinsMenu);
        return menu;
    }

    static void Purchase(string name, string productId, Transform parent, UnityAction bought)
    {
        // The IAPButton sits on a plain button with no click listener; the handler is reached only
        // through onPurchaseComplete.
        IAPButton iap = Btn(name, parent, null).gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        iap.onPurchaseComplete.AddListener(bought);
    }
}
