/*
 * Continues the play-through tests on the same harness, covering pause, ads, skins, inventory,
 * shop, rewards, tutorial, sharing, notifications, visual effects and camera shake, then the rules
 * for unlocking, tutorial guards, costs, free coins and paid purchases. Play starts a level under
 * a fixed seed and funds the machine. Take buys one row and taps the dropped toy twice to review
 * and collect it. Finish repeats Take for every arrowed row until NextLevel appears. Some checks
 * read static state directly, such as the scheduled notifications, the quit flag and the
 * replaceable IAP store.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Area730.Notifications;
using EZCameraShake;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using DateTime = System.DateTime;
using Obj = UnityEngine.Object;

/// <summary>
/// Reports every purchase as paid. Without it, the CoinShop test expects "Purchase failed".
/// </summary>
public class PayingStore : IStore { public bool Purchase(string productId) { return true; } }

public class JobTests2 : GameTest
{
    /// <summary>
    /// First transform with this exact name; First throws InvalidOperationException when there is
    /// none.
    /// </summary>
    static Transform T(string n) { return Obj.FindObjectsOfType<Transform>().First(t => t.name == n); }
    /// <summary>
    /// Distinct six-character name prefixes of the vending items, such as "Toy_2_", showing which
    /// inventory's toys are loaded.
    /// </summary>
    static string[] Toys() { return Obj.FindObjectsOfType<VendingItem>().Select(v => v.name.Substring(0, 6)).Distinct().ToArray(); }
    int Count(string s) { return Regex.Matches(Log.ToString(), Regex.Escape(s)).Count; }
    /// <summary>
    /// Tutorial step from the first arrow line that is not a row arrow, excluded by the negative
    /// lookahead. The result is empty when no such arrow is shown.
    /// </summary>
    string Step() { return Regex.Match(Show(), @"arrow: Arrow_(?!Row)(\w+)").Groups[1].Value; }
    /// <summary>
    /// Take asserts that no item sticks, which the tests expect under seed 4. The cents go straight
    /// into the machine.
    /// </summary>
    void Play(int cents = 0) { Random.InitState(4); Run("click Play", "wait 1.5"); GM.AddMoney(cents); }
    void Take(int row)
    {
        // Toy names count inventories from 1 while InventoryID counts from 0, so inventory 1 on
        // row 3 gives Toy_2_3(Clone).
        string toy = "tap Toy_" + (GM.InventoryID + 1) + "_" + row + "(Clone)";
        Run("tap Row_" + row, "wait 2");
        Assert.Null(GM.ItemStuck);
        Run(toy, "wait 1.5", toy, "wait 1");
    }
    void Finish()
    {
        // Each arrowed row is bought and collected, so the caller must have added enough cents
        // first, hence Play(5000).
        foreach (Match m in Regex.Matches(Show(), @"arrow: Arrow_Row_(\d)")) Take(int.Parse(m.Groups[1].Value));
        Run("wait 1");
        Assert.Contains("button: NextLevel", Show());
    }

    [Fact] // job 14
    public void PauseResumeMainMenuReplay()
    {
        Launch();
        Play(100);
        // Escape pauses like the Pause button and hides the play HUD. Resume and Replay both clear
        // PauseGame, Replay is reported to analytics, and MainMenu leaves no dropped items.
        Run("tap Row_1", "wait 2", "key Escape");
        string s = Show();
        Assert.Contains("button: Resume", s);
        Assert.DoesNotContain("button: AddMoney", s);
        Run("click Resume");
        Assert.Contains("button: AddMoney", Show());
        Assert.False(GM.PauseGame);
        Run("click Pause", "click Replay", "wait 1");
        Assert.Contains("button: AddMoney", Show());
        Assert.False(GM.PauseGame);
        Assert.Contains("Analytics: Gameplay Level=Replay Game", Log.ToString());
        Run("click Pause", "click MainMenu");
        s = Show();
        Assert.Contains("button: Play", s);
        Assert.DoesNotContain("dropped:", s);
        Assert.Empty(GM.DroppedItems);
    }

    [Fact] // job 15
    public void AfterLevelAdsAndRateMe()
    {
        Launch();
        Play(5000);
        Finish();
        // Expected counts: one interstitial load for each of the first three finished levels and
        // none for the fourth. Rate-me shows once in that span.
        Assert.Equal(1, Count("Ads: interstitial loaded"));
        Run("click NextLevel");
        Finish();
        Run("click NextLevel");
        Finish();
        Assert.Equal(3, Count("Ads: interstitial loaded"));
        Assert.Equal(1, Count("Rate me: shown"));
        Run("click NextLevel");
        Finish();
        Assert.Equal(3, Count("Ads: interstitial loaded"));
        Assert.Contains("Ads: interstitial banner 0 shown", Log.ToString());
    }

    [Fact] // job 16
    public void Skins()
    {
        Launch();
        Play();
        Run("click Skins");
        string s = Show();
        // From 30 gold, unlocking Skin_2 and then Skin_3 costs 10 each, while reselecting the
        // owned Skin_1 is free. Choosing a skin closes the panel, and NewSkinsText is expected
        // after the first unlock but not the second.
        Assert.Contains("text: Skin_1/SelectUnlock = Select", s);
        Assert.Contains("text: Skin_2/SelectUnlock = Unlock", s);
        Run("click Skin_2");
        s = Show();
        Assert.Contains("material: MachineSkin_2", s);
        Assert.Contains("text: HUD/Gold = 20", s);
        Assert.Contains("NewSkinsText", s);
        Assert.DoesNotContain("button: Skin_1", s);
        Run("click Skins");
        Assert.Contains("text: Skin_2/SelectUnlock = Select", Show());
        Run("click Skin_3");
        s = Show();
        Assert.Contains("material: MachineSkin_3", s);
        Assert.Contains("text: HUD/Gold = 10", s);
        Assert.DoesNotContain("NewSkinsText", s);
        Run("click Skins", "click Skin_1", "click Skins", "click Close");
        s = Show();
        Assert.Contains("material: MachineSkin_1", s);
        Assert.Contains("text: HUD/Gold = 10", s);
        Assert.Contains("button: AddMoney", s);
    }

    [Fact] // job 17
    public void Inventory()
    {
        Launch();
        Play();
        Run("click Inventory");
        string s = Show();
        Assert.Contains("text: Inventory_1/SelectUnlock = Select", s);
        Assert.Contains("text: Inventory_2/SelectUnlock = Unlock", s);
        // Switching inventory refills the machine with twelve toys of the chosen set. Going back
        // to the owned Inventory_1 costs nothing.
        Run("click Inventory_2", "wait 0.5");
        Assert.Contains("text: HUD/Gold = 20", Show());
        Assert.Equal(new[] { "Toy_2_" }, Toys());
        Assert.Equal(12, Obj.FindObjectsOfType<VendingItem>().Length);
        Run("click Inventory");
        Assert.Contains("text: Inventory_2/SelectUnlock = Select", Show());
        Run("click Inventory_1", "wait 0.5");
        Assert.Contains("text: HUD/Gold = 20", Show());
        Assert.Equal(new[] { "Toy_1_" }, Toys());
        Assert.Equal(12, Obj.FindObjectsOfType<VendingItem>().Length);
    }

    [Fact] // job 18
    public void CoinShop()
    {
        Launch();
        Play();
        Run("click CoinShop");
        string s = Show();
        Assert.Contains("button: GoldPack_1", s);
        Assert.Contains("button: NoAds", s);
        // With the default store the gold pack fails and gold stays 30. A rewarded video adds 10
        // gold and starts the coin flight.
        Run("click GoldPack_1");
        Assert.Contains("Purchase failed: goldpack_1", Log.ToString());
        Assert.Contains("text: HUD/Gold = 30", Show());
        Run("click WatchVideo");
        Assert.Contains("Ads: rewarded video watched", Log.ToString());
        s = Show();
        Assert.Contains("text: HUD/Gold = 40", s);
        Assert.Contains("coins flying: ", s);
        Run("click CloseShop");
        Assert.DoesNotContain("button: GoldPack_1", Show());
    }

    [Fact] // job 19
    public void InstantCash()
    {
        Launch();
        Play();
        // After 1 s the reward video must have played and been reported, with gold and the machine
        // amount unchanged.
        Run("click InstantCash", "wait 1");
        Assert.Contains("Ads: rewarded video watched", Log.ToString());
        Assert.Contains("Analytics: Ads Reward_video=Instant cash", Log.ToString());
        string s = Show();
        Assert.Contains("text: HUD/Gold = 30", s);
        Assert.Contains("textmesh: Display = $:00,00", s);
    }

    [Fact] // job 20
    public void FreeCoins()
    {
        // Below 5 gold a 30-minute timer runs, so 1 s in it reads 29:5x; only the prefix is
        // matched. MachineResetTime a minute in the past, in DateTime.ToBinary form, makes the
        // next check grant 10 gold: 3 becomes 13.
        PlayerPrefs.SetInt("Gold", 3);
        Launch();
        Run("wait 1");
        Assert.Contains("text: HUD/FreeCoins = Free coins: 29:5", Show());
        PlayerPrefs.SetString("MachineResetTime", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Run("wait 1");
        string s = Show();
        Assert.Contains("text: HUD/Gold = 13", s);
        Assert.DoesNotContain("FreeCoins", s);
        Assert.Contains("coins flying: ", s);
    }

    [Fact] // job 21
    public void Tutorial()
    {
        Launch(tutorialDone: false);
        // Each Step call checks the arrow for the next tutorial step after the action that should
        // advance it. An empty step means the run is over, and both prefs then read 1.
        Assert.Equal("GoToCoins", Step());
        Play();
        Run("click AddMoney");
        Assert.Equal("AddCoins", Step());
        Run("wait 1", "tap Coin_50c", "wait 1");
        Assert.Equal("GoToVending", Step());
        Run("click GrabPresents");
        Assert.Equal("BuyPresent", Step());
        Run("tap Row_1", "wait 2");
        Assert.Equal("PickUpPresent", Step());
        Run("tap Toy_1_1(Clone)", "wait 1.5");
        Assert.Equal("CollectPresent", Step());
        Run("tap Toy_1_1(Clone)", "wait 1");
        Assert.Equal("", Step());
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialFinished"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialAmount"));
    }

    [Fact] // job 22
    public void Share()
    {
        Launch();
        // The video share copies a file into the data folder and shares it by path. The later
        // screenshot share is checked by the file's first eight bytes.
        Run("click ShareText", "click ShareVideo", "wait 0.5");
        string dir = Application.persistentDataPath;
        Assert.Contains("Share: \"Vending machine timeless fun!\" \"Join the fun! https://links.example/vendingmachine\"", Log.ToString());
        Assert.Contains(dir + "/small_1_1.mp4 (video/mp4)", Log.ToString());
        Assert.True(File.Exists(dir + "/small_1_1.mp4"));
        Play(100);
        Run("tap Row_1", "wait 2", "tap Toy_1_1(Clone)", "wait 1.5", "click Share", "wait 0.1");
        Assert.Contains(dir + "/screenshot+0.png (image/*)", Log.ToString());
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(dir + "/screenshot+0.png").Take(8));
    }

    [Fact] // job 23
    public void Socials()
    {
        Launch();
        // These actions only log: the two publisher calls log their popups, the social links log
        // Open URL, and Quit sets Application.quitRequested.
        Run("click MoreGames", "click Rate", "click Facebook", "click Twitter");
        string log = Log.ToString();
        Assert.Contains("More games: shown", log);
        Assert.Contains("Rate me: shown", log);
        Assert.Contains("Open URL: https://facebook.example/studio-page", log);
        Assert.Contains("Open URL: https://twitter.example/studio-page", log);
        Assert.False(Application.quitRequested);
        Run("click Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact] // job 24
    public void Notifications()
    {
        Launch();
        // Gold drops from 30 to 6 before the first pause. Ids and delays come from the static
        // Scheduled map: id 12 after 24 h, and id 0 after 30 min once the coin tap and Space key
        // are done. Focus clears the map, and the next pause schedules both again.
        GM.AddGold(-24);
        Run("pause true");
        var n = AndroidNotifications.Scheduled;
        Assert.Equal(new[] { 12 }, n.Keys);
        Assert.InRange(n[12].delay.TotalHours, 23.99, 24.0);
        Play();
        Run("click AddMoney", "wait 1", "tap Coin_1d", "key Space");
        Assert.Equal(new[] { 0, 12 }, n.Keys.OrderBy(k => k));
        Assert.InRange(n[0].delay.TotalMinutes, 29.5, 30.0);
        Run("focus true");
        Assert.Empty(n);
        Run("pause true");
        Assert.Equal(new[] { 0, 12 }, n.Keys.OrderBy(k => k));
    }

    [Fact] // job 25
    public void UIEffects()
    {
        Launch();
        // Each effect is proved by comparing a value before and after a short wait: the button's
        // pulsing scale, the fader, arrow scaling, coin press and tilt, the reviewed toy's spin,
        // and coin particles heading to the gold counter.
        Transform more = T("MoreGames");
        float scale = more.localScale.x;
        Run("wait 0.3");
        Assert.NotEqual(scale, more.localScale.x);
        // Exactly one Tree_ object must be in the scene.
        Assert.Single(Obj.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Tree_"));
        ScreenFader fader = Obj.FindObjectOfType<ScreenFader>();
        Random.InitState(4);
        Run("click Play", "wait 0.3");
        Assert.True(fader.Fader.color.a > 0.2f);
        Run("wait 1.2");
        Assert.False(fader.Fader.enabled);
        Transform arrow = Obj.FindObjectOfType<ObjectScaler>().transform;
        scale = arrow.localScale.x;
        Run("click AddMoney", "wait 1", "tap Coin_1d", "wait 0.1");
        Assert.NotEqual(scale, arrow.localScale.x);
        Assert.NotEqual(Vector3.one, T("Coin_1d").localScale);
        Assert.NotEqual(0f, T("Coin100_1").localEulerAngles.x);
        Run("wait 1");
        Assert.Equal(Vector3.one, T("Coin_1d").localScale);
        Run("click GrabPresents", "tap Row_1", "wait 2", "tap Toy_1_1(Clone)", "wait 1.5");
        Transform toy = GM.DroppedItems[0].transform;
        float y = toy.eulerAngles.y;
        Run("wait 0.1");
        Assert.NotEqual(y, toy.eulerAngles.y);
        Run("click CoinShop", "click WatchVideo", "wait 1.5");
        Vector3 gold = GM.UI_Gold.transform.position;
        Particle[] ps = Obj.FindObjectsOfType<Particle>();
        Assert.NotEmpty(ps);
        Assert.All(ps, p => Assert.True(Vector3.Distance(p.transform.position, gold) < 400));
        Run("wait 2");
        Assert.DoesNotContain("coins flying", Show());
    }

    [Fact] // job 26
    public void CanvasCameraAndSettingsPanel()
    {
        Launch();
        Run("wait 1.5");
        // The HUD canvas renders through the UI camera. Settings disables its raycaster, so Play
        // cannot be clicked until SettingsBack enables it again.
        Canvas hud = T("HUD").GetComponent<Canvas>();
        Assert.Equal("UICamera", hud.worldCamera.name);
        Run("click Settings");
        Assert.Contains("Sound: ButtonClick", Log.ToString());
        Assert.Contains("button: SettingsBack", Show());
        Assert.False(hud.GetComponent<GraphicRaycaster>().enabled);
        Run("click Play");
        Assert.Contains("No clickable button named Play", Log.ToString());
        Run("click SettingsBack");
        Assert.Contains("Sound: ButtonBack", Log.ToString());
        Assert.DoesNotContain("button: SettingsBack", Show());
        Assert.True(hud.GetComponent<GraphicRaycaster>().enabled);
    }

    /// <summary>
    /// Tagged test player at x = 100, away from the level, with a box collider and a kinematic
    /// Rigidbody, which Unity requires on one side of a trigger contact.
    /// </summary>
    GameObject Player(float z)
    {
        GameObject p = new GameObject("Player") { tag = "Player" };
        p.transform.position = new Vector3(100, 0, z);
        p.AddComponent<BoxCollider>();
        p.AddComponent<Rigidbody>().isKinematic = true;
        return p;
    }

    /// <summary>
    /// Samples the main camera every 0.03 s and returns the largest position length plus absolute x
    /// tilt. DeltaAngle turns 350 degrees into -10, so 0 means the camera never moved.
    /// </summary>
    float Shake(int frames)
    {
        float max = 0;
        for (int i = 0; i < frames; i++)
        {
            Run("wait 0.03");
            Transform c = Camera.main.transform;
            max = System.Math.Max(max, c.localPosition.magnitude + Mathf.Abs(Mathf.DeltaAngle(0, c.localEulerAngles.x)));
        }
        return max;
    }

    [Fact] // job 27
    public void ShakeOnTriggerFadesWithPlayer()
    {
        Launch();
        GameObject zone = new GameObject("Zone");
        zone.transform.position = new Vector3(100, 0, 0);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<ShakeOnTrigger>();
        GameObject p = Player(10);
        // At z 10, outside the trigger, the camera stays still. Inside it shakes by more than
        // 0.05. After leaving, the shake lasts a while and is gone 2.2 s later.
        Assert.Equal(0f, Shake(15));
        p.transform.position = new Vector3(100, 0, 0);
        Run("wait 1");
        Assert.True(Shake(15) > 0.05f);
        p.transform.position = new Vector3(100, 0, 10);
        Assert.True(Shake(30) > 0);
        Run("wait 2.2");
        Assert.Equal(0f, Shake(15));
    }

    [Fact] // job 27
    public void ShakeScalesWithDistance()
    {
        Launch();
        GameObject p = Player(20);
        GameObject quake = new GameObject("Quake");
        quake.transform.position = new Vector3(100, 0, 0);
        quake.AddComponent<ShakeByDistance>().Player = p;
        Run("wait 0.1");
        // At distance 20 there is no shake. The shake at distance 8 must be 1% to 40% of the shake
        // at distance 0.
        Assert.Equal(0f, Shake(15));
        p.transform.position = new Vector3(100, 0, 8);
        Run("wait 0.1");
        float far = Shake(60);
        p.transform.position = new Vector3(100, 0, 0);
        Run("wait 0.1");
        float near = Shake(60);
        Assert.InRange(far, 0.01f * near, 0.4f * near);
    }

    [Fact] // rule: level unlocking
    public void LevelUnlocking()
    {
        // The count rises only when the highest unlocked level is finished: level 1 gives 2,
        // locked Level_3 leaves the chooser open, then levels 2 and 3 give 3 and 4, and replaying
        // level 1 keeps 4.
        Launch();
        Play(5000);
        Finish();
        Assert.Equal(2, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Run("click MainMenu", "click Levels", "click Level_3", "wait 1.5");
        Assert.Contains("button: Level_1", Show());
        Run("click Level_2", "wait 1.5");
        Finish();
        Assert.Equal(3, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Run("click MainMenu", "click Levels", "click Level_3", "wait 1.5");
        Assert.Equal(2, GM.CurrentLevel);
        Finish();
        Assert.Equal(4, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Run("click MainMenu", "click Levels", "click Level_1", "wait 1.5");
        Finish();
        Assert.Equal(4, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
    }

    [Fact] // rule: tutorial order and guards
    public void TutorialGuards()
    {
        // During the tutorial, Escape, Pause, Skins and Inventory do nothing. GrabPresents is
        // refused before coins are inserted, AddMoney is refused after, and the camera target
        // stays at the main position.
        Launch(tutorialDone: false);
        Play();
        Run("key Escape", "click Pause", "click Skins", "click Inventory");
        string s = Show();
        Assert.DoesNotContain("button: Resume", s);
        Assert.DoesNotContain("button: Skin_1", s);
        Assert.DoesNotContain("button: Inventory_1", s);
        Assert.False(GM.PauseGame);
        Run("click AddMoney", "click GrabPresents");
        Assert.Equal("AddCoins", Step());
        Assert.Contains("button: GrabPresents", Show());
        Run("wait 1", "tap Coin_1d", "wait 1", "click GrabPresents", "click AddMoney");
        Assert.Equal("BuyPresent", Step());
        Assert.Same(GM.CamPos_Main, GM.CamPos_Target);
        Take(1);
        // After one completed run the tutorial starts again from GoToCoins, but Pause now opens.
        Launch(tutorialDone: false);
        Assert.Equal("GoToCoins", Step());
        Play();
        Run("click Pause");
        Assert.Contains("button: Resume", Show());
    }

    [Fact] // rule: skin and inventory unlock cost
    public void UnlockCostsTenGold()
    {
        // 9 gold is one short of the 10-gold unlock, so Skin_2 and Inventory_2 open the gold shop
        // and change nothing. With 10 gold the inventory unlocks and leaves 0.
        PlayerPrefs.SetInt("Gold", 9);
        Launch();
        Play();
        Run("click Skins", "click Skin_2");
        string s = Show();
        Assert.Contains("button: GoldPack_1", s);
        Assert.Contains("material: MachineSkin_1", s);
        Assert.Contains("text: HUD/Gold = 9", s);
        Run("click CloseShop", "click Close", "click Inventory", "click Inventory_2", "wait 0.5");
        s = Show();
        Assert.Contains("button: GoldPack_1", s);
        Assert.Contains("text: HUD/Gold = 9", s);
        Assert.Equal(new[] { "Toy_1_" }, Toys());
        Run("click CloseShop");
        GM.AddGold(1);
        Run("click Inventory_2", "wait 0.5");
        Assert.Contains("text: HUD/Gold = 0", Show());
        Assert.Equal(new[] { "Toy_2_" }, Toys());
        Assert.Equal(0, PlayerPrefs.GetInt("VendingMachineSkin_1_Unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("Inventory_1_Unlocked"));
    }

    [Fact] // rule: free-coin timer
    public void FreeCoinsOnlyUnderFiveGold()
    {
        // At exactly 5 gold an expired timer grants nothing and no timer shows. Spending one gold
        // to reach 4 starts a fresh 30-minute countdown.
        PlayerPrefs.SetInt("Gold", 5);
        PlayerPrefs.SetString("MachineResetTime", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Launch();
        Run("wait 1");
        string s = Show();
        Assert.Contains("text: HUD/Gold = 5", s);
        Assert.DoesNotContain("FreeCoins", s);
        Play();
        Run("click AddMoney", "wait 1", "tap Coin_1d", "wait 1");
        s = Show();
        Assert.Contains("text: HUD/Gold = 4", s);
        Assert.Contains("text: HUD/FreeCoins = Free coins: 29:5", s);
    }

    [Fact] // rule: paid purchases
    public void PaidPurchasesGrantGoldAndNoAds()
    {
        Launch();
        // With the paying store, GoldPack_1 adds 100 gold, 30 to 130. NoAds stores iap_item_noads
        // 1, after which a finished level loads no interstitial.
        IAPButton.Store = new PayingStore();
        Play(5000);
        Run("click CoinShop", "click GoldPack_1");
        Assert.Contains("text: HUD/Gold = 130", Show());
        Run("click NoAds", "click CloseShop");
        Assert.Equal(1, PlayerPrefs.GetInt("iap_item_noads"));
        Finish();
        Assert.DoesNotContain("Ads: interstitial loaded", Log.ToString());
    }
}
