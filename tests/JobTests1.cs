/*
 * Drives the vending-machine game with the harness's typed commands and checks three things: whole
 * lines of the `show` dump, text added to the captured log, and objects or fields read straight
 * from the scene and GameManager. Most tests record the log length before an action and then read
 * only the text after it through Since, so output from an earlier step cannot satisfy a later
 * check. Coins is the shared route from the play view to a funded machine. Tests that buy items
 * seed Random first, because their expected rows, drops and stuck items depend on repeatable
 * random outcomes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests1 : GameTest
{
    /// <summary>
    /// Returns every transform with exactly this name, so clones must be named in full with
    /// "(Clone)" and the array length counts the copies.
    /// </summary>
    static Transform[] Named(string name) { return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray(); }
    /// <summary>
    /// Splits on newlines and trims a trailing '\r', so the line must match in full: "particles:
    /// MachineSmoke" does not match a "particles: MachineSmoke2" line, unlike Contains.
    /// </summary>
    static bool Has(string screen, string line) { return screen.Split('\n').Select(l => l.TrimEnd('\r')).Contains(line); }
    /// <summary>
    /// Counts non-overlapping literal matches; Regex.Escape stops characters such as '(' or '.' in
    /// the searched text from acting as pattern syntax.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }
    /// <summary>
    /// Log text written after a length taken earlier from the log's StringBuilder; take that length
    /// before the commands whose output you want.
    /// </summary>
    string Since(int from) { return Log.ToString().Substring(from); }
    /// <summary>
    /// Assumes a level is already being played: opens the coin view, taps each named coin, then
    /// returns to the rows. Coins("Coin_1d") leaves 100 cents in the machine, as
    /// BuyNeedsEnoughMoneyAndARowAtRest checks.
    /// </summary>
    void Coins(params string[] coins)
    {
        Run("click AddMoney", "wait 1");
        foreach (string c in coins) Run("tap " + c);
        Run("wait 1.5", "click GrabPresents", "wait 1");
    }

    [Fact] // job 1
    public void LoadingScreenWaitsForPermissionThenOpensGame()
    {
        // Without the permission pref the game stays on the loading scene, and Launch adds no 2 s
        // wait.
        Launch(returning: false);
        // At 0.3 s no camera exists yet to route a tap, and `message` with no arguments prints its
        // usage. Both are checked against the whole log.
        Run("wait 0.3", "tap LoadingBar", "message");
        Assert.True(Has(Log.ToString(), "No camera to tap through") && Has(Log.ToString(), "Usage: message <key> <value>"));
        string s = Show();
        Assert.True(Has(s, "scene: Loading") && Has(s, "text: Canvas/LoadingText = LOADING..."));
        // The bar must be partly filled, not at either end, 0.3 s into loading.
        Assert.InRange(Object.FindObjectOfType<Slider>().value, 0.05f, 0.85f);
        Run("wait 3");
        s = Show();
        // After 3 more seconds loading is complete, and the permission button must be shown only
        // once the fade-in has finished.
        Assert.True(Has(s, "text: Canvas/LoadingText = READY!!") && Has(s, "slider: LoadingBar = 1.00") && Has(s, "button: GivePermission"));
        Assert.True(Object.FindObjectOfType<ScreenFader>().FadingInDone);
        Run("click GivePermission", "wait 0.2");
        Assert.True(Has(Show(), "scene: Game"));
        // Restarts in the same data folder, so the permission given above is kept and the second
        // start opens the game scene.
        Program.Start();
        Run("wait 2");
        s = Show();
        Assert.True(Has(s, "scene: Game") && Has(s, "button: Play"));
    }

    [Fact] // job 2
    public void RemoteConfigTokenAndPushMessage()
    {
        Launch();
        // Remote Config finishes asynchronously, so the log is polled up to 20 times at 100 ms,
        // about 2 s, before asserting.
        for (int i = 0; i < 20 && !Log.ToString().Contains("Remote Config: fetched values activated"); i++) Thread.Sleep(100);
        string log = Log.ToString();
        Assert.Contains("Remote Config: fetched values activated", log);
        Assert.Contains("Remote Config: installedwithlink = 0", log);
        // Only the token's form is checked: one or more word characters after the prefix.
        Assert.Matches("WWWReceived Registration Token: \\w+", log);
        int from = Log.GetStringBuilder().Length;
        // A push message is typed as key and value. The data line joins them without a space,
        // while analytics gets them separated.
        Run("message pushnot_freegold 10");
        Assert.Contains("Data: pushnot_freegold10", Since(from));
        Assert.Contains("Analytics: notification_gifts key_value=pushnot_freegold 10", Since(from));
    }

    [Fact] // job 3
    public void MusicPlaysOnceAndSettingsButtonsSound()
    {
        Launch();
        Run("click Settings");
        // Counted in the whole log after a scene change and a menu opening, so the music must have
        // started exactly once.
        Assert.Equal(1, Count(Log.ToString(), "Sound: Music (loop)"));
        Assert.Single(Object.FindObjectsOfType<UIPT_PRO_SoundController>());
        Assert.True(UIPT_PRO_SoundController.Instance.IsMusicPlaying());
        // The first Settings click must make no sound. After the 1.5 s wait, both Back and the
        // reopening Settings click must be heard.
        Assert.DoesNotContain("Sound: ButtonClick", Log.ToString());
        int from = Log.GetStringBuilder().Length;
        Run("wait 1.5", "click SettingsBack", "click Settings");
        Assert.True(Since(from).Contains("Sound: ButtonBack") && Since(from).Contains("Sound: ButtonClick"));
        // Sound volume 0 must silence effects through AudioListener.volume. The music is found as
        // the single source that ignores listener volume, so it keeps playing at 0.2.
        Run("slide MusicVolume 0.2", "slide SoundVolume 0");
        from = Log.GetStringBuilder().Length;
        Run("click SettingsBack");
        Assert.DoesNotContain("Sound:", Since(from));
        AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(a => a.ignoreListenerVolume);
        Assert.Equal(0.2f, music.volume, 3);
        Assert.True(music.isPlaying);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact] // job 4
    public void MainMenuShowsFilledRowsPricesGoldSkinAndDisplay()
    {
        // The saved prefs hold zero-based indices: skin 2 and inventory 2 show in the dump as
        // MachineSkin_3 and Toy_3_ clones.
        PlayerPrefs.SetInt("SelectedMaterial", 2);
        PlayerPrefs.SetInt("VendingMachineSkin_2_Unlocked", 1);
        PlayerPrefs.SetInt("InventoryID", 2);
        PlayerPrefs.SetInt("Inventory_2_Unlocked", 1);
        Launch();
        string s = Show();
        // Gold 30 is the amount expected for a fresh data folder with no Gold pref.
        Assert.True(Has(s, "button: Play") && Has(s, "text: HUD/Gold = 30") && Has(s, "textmesh: Display = $:00,00") && Has(s, "material: MachineSkin_3"));
        Assert.True(Has(s, "textmesh: Row_1 = $:00,20") && Has(s, "textmesh: Row_2 = $:01,00") && Has(s, "textmesh: Row_3 = $:01,50") && Has(s, "textmesh: Row_4 = $:02,00"));
        // Each of the four rows holds three clones of the selected toy, and no toy from the first
        // inventory remains.
        for (int r = 1; r <= 4; r++) Assert.Equal(3, Named("Toy_3_" + r + "(Clone)").Length);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Toy_1_"));
    }

    [Fact] // job 5
    public void PlayFadesToHudWithArrowsAndBanner()
    {
        Launch();
        int from = Log.GetStringBuilder().Length;
        Run("click Play");
        // The fader must already be running right after the click. The HUD swap is checked only
        // after 1.5 s.
        Assert.True(Object.FindObjectOfType<ScreenFader>().FadingIn);
        Run("wait 1.5");
        string s = Show();
        Assert.True(Has(s, "button: Pause") && !Has(s, "button: Play"));
        Assert.Equal(1, Count(s, "arrow: Arrow_Row_"));
        Assert.Contains("Ads: banner shown", Since(from));
    }

    [Fact] // job 6
    public void LockedLevelDoesNothingUnlockedLevelStarts()
    {
        // Unlocked count 3 opens levels 1 to 3. Locked Level_4 leaves the chooser open, while
        // Level_3 starts with CurrentLevel 2, a zero-based index.
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 3);
        Launch();
        Run("click Levels");
        string s = Show();
        Assert.True(Has(s, "text: Level_4/LevelLock = Locked") && !Has(s, "text: Level_3/LevelLock = Locked"));
        Run("click Level_4", "wait 1.5");
        Assert.True(Has(Show(), "button: Level_4"));
        Run("click Level_3", "wait 1.5");
        s = Show();
        Assert.True(Has(s, "button: Pause") && GM.CurrentLevel == 2);
        Assert.Equal(2, Count(s, "arrow: Arrow_Row_"));
    }

    [Fact] // job 7
    public void CoinTapsSpendGoldAndFillTheMachine()
    {
        // The expected values trace as 6 gold minus 1 gives 5 with $1.00, minus 2 gives 3 with
        // $2.00, and minus 3 gives 0 with $2.30. The six InsertCash sounds match one per gold
        // spent.
        PlayerPrefs.SetInt("Gold", 6);
        Launch();
        Run("click Play", "wait 1.5", "click AddMoney", "wait 1.5");
        // The camera must have reached the coin view, within 0.2 units, before the first coin is
        // tapped.
        Assert.True(Vector3.Distance(GM.CameraTransform.position, GM.CamPos_AddMoney.position) < 0.2f);
        Run("tap Coin_1d", "wait 1.5");
        string s = Show();
        Assert.True(Has(s, "text: HUD/Gold = 5") && Has(s, "textmesh: Display = $:01,00"));
        Run("tap Coin_50c", "wait 1.5");
        s = Show();
        Assert.True(Has(s, "text: HUD/Gold = 3") && Has(s, "textmesh: Display = $:02,00"));
        Run("tap Coin_10c", "wait 1.5");
        s = Show();
        Assert.True(Has(s, "text: HUD/Gold = 0") && Has(s, "textmesh: Display = $:02,30"));
        Assert.Equal(6, Count(Log.ToString(), "Sound: InsertCash"));
        // With 0 gold a further tap inserts nothing and offers the video button instead.
        Run("tap Coin_10c", "wait 1.5");
        s = Show();
        Assert.True(Has(s, "button: WatchVideo") && Has(s, "text: HUD/Gold = 0") && Has(s, "textmesh: Display = $:02,30"));
    }

    [Fact] // job 8
    public void KeypadButtonsPushInAndClearCashEmptiesTheMachine()
    {
        Launch();
        Run("click Play", "wait 1.5");
        Coins("Coin_1d");
        Transform key = Named("NumberButton_2")[0], clear = Named("ClearCash")[0];
        int from = Log.GetStringBuilder().Length;
        // A pressed key moves in below z 1.58 and makes a click, but a number key leaves the
        // amount unchanged.
        Run("tap NumberButton_2");
        Assert.True(key.localPosition.z < 1.58f && Since(from).Contains("Sound: Click"));
        Assert.True(Has(Show(), "textmesh: Display = $:01,00"));
        // The 0.5 s waits give each key time to return to its rest depth of 1.6. ClearCash empties
        // the machine to 0.
        Run("wait 0.5", "tap ClearCash");
        Assert.Equal(1.6f, key.localPosition.z, 4);
        Assert.True(clear.localPosition.z < 1.58f && Since(from).Contains("Sound: ClearCash"));
        Assert.True(Has(Show(), "textmesh: Display = $:00,00") && GM.MoneyInVendingMachine == 0);
        Run("wait 0.5");
        Assert.Equal(1.6f, clear.localPosition.z, 4);
    }

    [Fact] // job 9
    public void BuyTakesThePriceDropsTheFrontItemAndRefillsTheRow()
    {
        Random.InitState(1);
        Launch();
        Run("click Play", "wait 1.5");
        Coins("Coin_1d");
        // Row_2 costs $1.00, so the single dollar buys it exactly and leaves $0.00.
        Run("tap Row_2", "wait 2");
        string s = Show();
        Assert.True(Has(s, "textmesh: Display = $:00,00") && Has(s, "dropped: Toy_1_2(Clone)"));
        Transform dropped = GM.DroppedItems[0].transform;
        // A toy that does not stick falls to the tray height, 3.2 to 4.
        Assert.InRange(dropped.position.y, 3.2f, 4f);
        // The three toys left in the row must have moved forward into the slots at z of about
        // -0.6, 0 and 0.6, each within 0.11.
        float[] row = Named("Toy_1_2(Clone)").Where(t => t != dropped).Select(t => t.position.z).OrderBy(z => z).ToArray();
        Assert.Equal(3, row.Length);
        Assert.True(System.Math.Abs(row[0] + 0.6f) < 0.11f && System.Math.Abs(row[1]) < 0.11f && System.Math.Abs(row[2] - 0.6f) < 0.11f);
    }

    [Fact] // job 10
    public void ReviewThenCollectFinishesTheLevelAndNextLevelPlays()
    {
        Random.InitState(1);
        Launch();
        Run("click Play", "wait 1.5");
        // Reads which row carries the level's arrow, so the test buys the toy the level asks for.
        string n = Regex.Match(Show(), "arrow: Arrow_Row_(\\d)").Groups[1].Value;
        Coins("Coin_1d", "Coin_1d");
        Run("tap Row_" + n, "wait 2", "tap Toy_1_" + n + "(Clone)", "wait 1.5");
        string s = Show();
        Assert.True(Has(s, "dropped: Toy_1_" + n + "(Clone) (review)") && Has(s, "button: Share"));
        Assert.True(GM.UI_RotatingBG.activeSelf && GM.XpSlider.value > 0);
        Assert.True(GM.DroppedItems[0].GetComponent<ObjectRotater>().enabled);
        // The first tap on the dropped toy opens the review, with rotating background, XP and
        // spinning toy. This second tap collects it.
        Run("tap Toy_1_" + n + "(Clone)");
        s = Show();
        Assert.True(Has(s, "particles: CoinRemover") && !s.Contains("dropped:"));
        Run("wait 1.5");
        s = Show();
        Assert.True(Has(s, "button: NextLevel") && Has(s, "text: NextLevel/NextContinueLevelButton = Next Level"));
        // Finishing level 1 raises the unlocked count to 2, and NextLevel then plays CurrentLevel
        // 1.
        Assert.Equal(2, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Run("click NextLevel");
        s = Show();
        Assert.True(Has(s, "button: Pause") && GM.CurrentLevel == 1 && Count(s, "arrow: Arrow_Row_") == 1);
    }

    [Fact] // job 11
    public void EndlessHasNoArrowsAndFinishesAfterFourCollected()
    {
        // Endless shows no arrows. Each loop buys from Row_1 at $0.20, so the $2.00 inserted
        // covers all four buys, and NextLevel, labelled Continue, must appear only after the
        // fourth toy is collected.
        Random.InitState(3);
        Launch();
        Run("click Endless", "wait 1.5");
        Assert.DoesNotContain("arrow: Arrow_Row_", Show());
        Coins("Coin_1d", "Coin_1d");
        for (int i = 0; i < 4; i++)
        {
            Assert.False(Has(Show(), "button: NextLevel"));
            Run("tap Row_1", "wait 2", "tap Toy_1_1(Clone)", "wait 1.5", "tap Toy_1_1(Clone)", "wait 1.5");
        }
        string s = Show();
        Assert.True(Has(s, "button: NextLevel") && Has(s, "text: NextLevel/NextContinueLevelButton = Continue"));
    }

    [Fact] // job 12, and the release count: 10 clicks leave it stuck, the 11th frees it
    public void StuckItemShowsNoticeAndElevenClicksFreeIt()
    {
        // Under seed 3 the first Row_1 drop is expected to stick high, at y 7.5 to 8.3, instead of
        // reaching the tray.
        Random.InitState(3);
        Launch();
        Run("click Play", "wait 1.5");
        Coins("Coin_1d");
        Run("tap Row_1", "wait 2");
        Transform item = GM.DroppedItems[0].transform;
        Assert.True(Has(Show(), "button: ReleaseStuckItem") && GM.ItemStuck != null);
        Assert.InRange(item.position.y, 7.5f, 8.3f);
        // Ten clicks must leave the item stuck. The eleventh below releases it, and it falls to
        // the tray.
        for (int i = 0; i < 10; i++) Run("click ReleaseStuckItem");
        Run("wait 1");
        Assert.True(Has(Show(), "button: ReleaseStuckItem") && GM.ItemStuck != null);
        Assert.InRange(item.position.y, 7.5f, 8.3f);
        Run("click ReleaseStuckItem", "wait 1.5");
        Assert.False(Has(Show(), "button: ReleaseStuckItem") || GM.ItemStuck != null);
        Assert.InRange(item.position.y, 3.2f, 4f);
    }

    [Fact] // job 13: more than 20 smoke, more than 35 smoke2, more than 65 explosion and the tray cleared
    public void OverloadedMachineSmokesThenExplodesAndClearsTheTray()
    {
        Random.InitState(1);
        Launch();
        Run("click Play", "wait 1.5");
        // Cents are added straight into the machine rather than through coin taps.
        GM.AddMoney(10000);
        string s;
        BuyUpTo(20);
        Assert.DoesNotContain("particles: MachineSmoke", Show());
        BuyUpTo(21);
        s = Show();
        Assert.True(Has(s, "particles: MachineSmoke") && !Has(s, "particles: MachineSmoke2"));
        BuyUpTo(35);
        Assert.False(Has(Show(), "particles: MachineSmoke2"));
        BuyUpTo(36);
        Assert.True(Has(Show(), "particles: MachineSmoke2"));
        BuyUpTo(65);
        Assert.False(Has(Show(), "particles: MachineExplosion"));
        int from = Log.GetStringBuilder().Length;
        // The wait lets the rows settle, so the next tap is not refused because a row is still
        // moving.
        Run("wait 1", "tap Row_1");
        s = Show();
        Assert.True(Has(s, "particles: MachineExplosion") && Since(from).Contains("Sound: MachineExplosion"));
        Assert.True(!s.Contains("dropped:") && GM.DroppedItems.Count == 0 && !Has(s, "particles: MachineSmoke"));
    }

    /// <summary>
    /// Taps rows 1 to 4 in turn, 0.2 s apart, until n items have dropped. A tap refused on a moving
    /// row simply passes to the next row. Any stuck item gets the eleven clicks that release it.
    /// The guard fails the test after 2n+20 taps, 60 for n = 20, instead of looping forever.
    /// </summary>
    void BuyUpTo(int n)
    {
        for (int r = 0; GM.DroppedItems.Count < n; r++)
        {
            Assert.True(r < 2 * n + 20, "buying stopped at " + GM.DroppedItems.Count + " dropped items");
            Run("tap Row_" + (r % 4 + 1), "wait 0.2");
            if (GM.UI_ItemStuck.activeSelf) for (int i = 0; i < 11; i++) Run("click ReleaseStuckItem");
        }
    }

    [Fact] // BuyItem: too little money buys nothing, exact money buys, a moving row (CanBuy false) buys nothing
    public void BuyNeedsEnoughMoneyAndARowAtRest()
    {
        Random.InitState(1);
        Launch();
        Run("click Play", "wait 1.5");
        Coins("Coin_1d");
        // Row_4 costs $2.00, more than the $1.00 inserted, so nothing drops. Row_2 at exactly
        // $1.00 then buys.
        Run("tap Row_4", "wait 0.5");
        Assert.True(GM.MoneyInVendingMachine == 100 && GM.DroppedItems.Count == 0);
        Run("tap Row_2", "wait 1");
        Assert.True(GM.MoneyInVendingMachine == 0 && GM.DroppedItems.Count == 1);
        Coins("Coin_1d");
        // Two immediate Row_1 taps buy once: 100 - 20 = 80, because the row is still moving for
        // the second tap. After a 1 s wait another buy leaves 60.
        Run("tap Row_1", "tap Row_1");
        Assert.True(GM.MoneyInVendingMachine == 80 && GM.DroppedItems.Count == 2);
        Run("wait 1", "tap Row_1");
        Assert.True(GM.MoneyInVendingMachine == 60 && GM.DroppedItems.Count == 3);
    }

    [Fact] // CentsToString, and the display's cap above 9999 cents
    public void CentsAreWrittenAsDollarsAndCents()
    {
        Launch();
        // Dollars and cents are each padded to two digits: 150 gives $:01,50. Above 9999 cents the
        // display is expected to show the capped "$: 99,99", which has a space.
        Assert.Equal("$:00,00", GM.CentsToString(0));
        Assert.Equal("$:00,05", GM.CentsToString(5));
        Assert.Equal("$:01,50", GM.CentsToString(150));
        Assert.Equal("$:12,34", GM.CentsToString(1234));
        GM.AddMoney(10000);
        Assert.True(Has(Show(), "textmesh: Display = $: 99,99"));
    }

}
