/*
 * Runs a vending machine game from one scene-wide component: menu panels, a pause flag, a gold
 * wallet saved in PlayerPrefs with a timed free-coin refill, tap routing, and a smoothed camera.
 * Update reads the wallet timer every frame, then stops early while PauseGame is set; otherwise it
 * sends each tap through two raycasts to items, buttons, coin slots and rows. The level flow
 * starts at StartGame, which fades in before ShowLevel marks random rows, and LevelFinished or
 * GameOver later fade to a result panel, from which NextLevel or ReplayLevel resume play.
 * CamPos_Target is shared state: it decides which taps count, which hint fingers show and where
 * the camera eases. MoneyInVendingMachine holds cents, and every change should go through AddMoney
 * so the machine display stays in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



/// <summary>
/// Awake stores the component in Instance, and code here reaches the gold label through
/// Instance.UI_Gold when showing particles.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several of these components exist, the last one to wake is the one
    /// kept.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// When true, ShowLevel marks no rows, NextLevel leaves CurrentLevel alone, StartgameIE resets
    /// CurrentLevel to 0 and LevelFinished labels its button "Continue".
    /// </summary>
    public bool EndlessMode;

    public Socials S;
    

    [Header("UI")]
    public GameObject UI_LevelFinished;
    public GameObject UI_LevelFailed;
    public GameObject UI_PauseMenu;
    public GameObject UI_MainMenu;
    public GameObject UI_InGame;
    public GameObject UI_RotatingBG;
    public GameObject UI_LevelSelection;
    public GameObject UI_SkinsMenu;
    public GameObject UI_InventoryMenu;
    public GameObject UI_ItemStuck;
    public GameObject UI_CoinShop;

    public GameObject AddMoneyBtn;
    public GameObject GrabPresentsBtn;
    public GameObject NoMoreCoinsFinger;
    public GameObject CoinsInMachineFinger;
    public GameObject ShareButton;
    public GameObject RotatingBackground;
    public GameObject NewSkinsTextObject;

    public GameObject CoinsContainer;
    public ParticleSystem CoinRemover;

    public ParticleSystem MachineSmoke;
    public ParticleSystem MachineSmoke2;
    public ParticleSystem MachineExplosion;


    public Transform ItemReviewPos;
    public Transform CoinSpawnPos;
    public Transform CamPos_Main;
    public Transform CamPos_Item;
    public Transform CamPos_Target;
    public Transform CamPos_AddMoney;


    public Transform CameraTransform;
    /// <summary>
    /// When true, Update returns after the wallet, Escape and share-hiding steps, so taps, the game
    /// timer and camera easing all stop.
    /// </summary>
    public bool PauseGame;

    /// <summary>
    /// While this is non-null, Update ignores taps; ReleaseStuckItem clears it after enough calls.
    /// </summary>
    public VendingItem ItemStuck;
    /// <summary>
    /// Saved under the "Gold" key and read with a default of 30; the coin buttons spend 1, 2 or 3
    /// of it per tap.
    /// </summary>
    public int Gold;

    //Stats
    public int ItemsBought;

    /// <summary>
    /// Amount in cents; CentsToString formats it for MoneyInVendingMachineTxt.
    /// </summary>
    public int MoneyInVendingMachine;
    public int tutorialint;

    
    ////////////////////

    public int CurrentLevel;//Level Manager.
    public int SelectedMaterial;

    public int LevelXp;

    public Slider XpSlider;


    /// <summary>
    /// Indexed by CurrentLevel; each entry is how many rows ShowLevel marks, drawn without repeats,
    /// so an entry should not exceed VendingRows.Length.
    /// </summary>
    public int[] Levels;

    public MeshRenderer VendingMachineRenderer;


    /// <summary>
    /// Bought item currently under review; tapping another bought item calls RemoveItem(false) on
    /// this one first, so this path reviews one item at a time.
    /// </summary>
    private VendingItem LastReviewedItem;

    public TextMesh MoneyInVendingMachineTxt;
    public Text NextContinueLevelButton;

    /// <summary>
    /// Pre-made coin objects that SpawnCoins reactivates and moves; no coin is created here.
    /// </summary>
    public GameObject[] Pool_Coins_1d, Pool_Coins_10c, Pool_Coins_50c;


    /// <summary>
    /// Entry i is the row whose collider is named "Row_" followed by i+1; the tap dispatch handles
    /// Row_1 through Row_16.
    /// </summary>
    public VendingRow[] VendingRows;

    public Material[] VendingMachineMaterials;

    public LayerMask RowMask;
    public LayerMask ItemMask;

    public SoundManager SM;

    float GameTimer;
    float TutorialTimer;

    /// <summary>
    /// SpawnCan refuses to activate anything once ActiveCans reaches MaxActiveCans (10).
    /// </summary>
    int CoinInPool, CanInPool, MaxActiveCans = 10, ActiveCans, TutorialObjectprice, ReleaseItemTap;

    /// <summary>
    /// Removeitems destroys every non-null entry and then clears the list.
    /// </summary>
    public List<GameObject> DroppedItems = new List<GameObject>();
    public bool RowsFilled;

    public Text DetailModeText;
    public int DetailMode = 1;
    public Text UI_Gold;

    public Text UI_FreeCoins;
    /// <summary>
    /// Throttles the wallet check in Update to roughly once every 0.75 seconds.
    /// </summary>
    float freecoinstimer = 0f;

    public int InventoryID = 1;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Order matters here: applying the saved skin calls CloseSkinsMenu, which unpauses and shows
    /// the in-game panel, so the menu reset and PauseGame = true further down must come after it.
    /// </summary>
    void Start()
    {
        CamPos_Target = CamPos_Main;
        CoinsContainer.SetActive(false);
        GrabPresentsBtn.SetActive(false);
        AddMoneyBtn.SetActive(true);

        // Skin 0 and inventory 0 are marked unlocked so that the default 0 returned by GetInt for
        // a first run takes the select branch instead of the purchase branch.
        PlayerPrefs.SetInt("VendingMachineSkin_0_Unlocked", 1);
        SelectedMaterial = PlayerPrefs.GetInt("SelectedMaterial");

        PlayerPrefs.SetInt("Inventory_0_Unlocked", 1);
        // The field initializer of 1 is replaced here by the stored value, which is 0 when nothing
        // is saved.
        InventoryID = PlayerPrefs.GetInt("InventoryID");

        Debug.Log("SelectedMaterial: "+SelectedMaterial);
        SelectOrUnlockVendingMachineSkin(SelectedMaterial);
        Debug.Log("Selected Inventory: " + InventoryID);
        // An unlocked inventory goes through Emptymachine, which empties the rows and starts a
        // refill after 0.25 s; FillAllRows below then fills the rows right away as well.
        SelectOrUnlockInventory(InventoryID);

        MoneyInVendingMachineTxt.text = CentsToString(MoneyInVendingMachine);
        FillAllRows();
        ItemStuck = null;
        UI_ItemStuck.SetActive(false);
        // Hides whatever panels the skin selection turned on, so the game starts paused on the
        // main menu.
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);
        PauseGame = true;

        Gold = PlayerPrefs.GetInt("Gold",30);
        UI_Gold.text = Gold.ToString();

        // Only on the first run: sets the free-coin deadline 30 minutes ahead, because Update
        // parses this key on every check.
        if(!PlayerPrefs.HasKey("MachineResetTime"))
        {
            DateTime dateTimeToAdd = DateTime.Now.AddMinutes(30); // +30minutes

            PlayerPrefs.SetString("MachineResetTime", dateTimeToAdd.ToBinary().ToString()); //store for 30 minute intervals.
        }
    }

    /// <summary>
    /// The wallet timer runs even while paused. Escape and hiding the share button are also handled
    /// before the pause gate, while everything below the gate needs PauseGame to be false.
    /// </summary>
    void Update()
    {
        ////////////////C O I N S ////////////////////
        freecoinstimer += Time.deltaTime;
        if(freecoinstimer > 0.75f)
        {
            freecoinstimer = 0f;
        
            //Update coin wallet
            TimeSpan TimeDifference = DateTime.Now.Subtract(DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("MachineResetTime"))));

            // Splits the absolute difference for display. For example, 1505 s left gives 25
            // minutes and 5 seconds, shown as "25:05"; hours is counted, but the countdown string
            // uses only minutes and seconds.
            int seconds = (int)Mathf.Abs((float)TimeDifference.TotalSeconds);
            int minutes = 0;
            int hours = 0;

            while(seconds >= 60)
            {
                seconds -= 60;
                minutes += 1;
            }
            while(minutes >= 60)
            {
                minutes -= 60;
                hours += 1;
            }

            // After the deadline, a wallet under 5 gets 10 gold. That lifts Gold to at least 10,
            // so AddGold cancels the notification and leaves the deadline alone; a new 30-minute
            // deadline is only set when a later change leaves Gold at 5 or less.
            if(TimeDifference.TotalSeconds > 0.0)
            {
                //GIVE 10 FREE COINS
                if(Gold < 5)
                {
                    UIParticleHandler.Instance.ShowParticles(
                        UIParticleHandler.sprites.Coin,
                        UnityEngine.Random.Range(10, 15),
                        new Vector2(Screen.width / 2, Screen.height / 2),
                        Instance.UI_Gold.transform
                    );
                    AddGold(10);
                }
            }else{
                //COUNT DOWN TIL 10 COINS APPEAR;
                UI_FreeCoins.text = "Free coins: " + string.Format("{0:00}:{1:00}", minutes, seconds);
            }

            // The countdown label shows only while Gold is below 5. At exactly 5, AddGold has
            // already restarted the deadline, but the label stays hidden.
            if(Gold < 5){
                UI_FreeCoins.gameObject.SetActive(true);
            }else{
                UI_FreeCoins.gameObject.SetActive(false);
            }
        }

        ///////////////////////////////////////////////
        
        if (Input.GetKeyDown(KeyCode.Escape) && !UI_LevelFinished.activeSelf && !UI_LevelFailed.activeSelf && !UI_LevelSelection.activeSelf && !UI_MainMenu.active && !UI_SkinsMenu.activeSelf && !UI_InventoryMenu.activeSelf)
        {
            SM.ClickSound();
            PauseTheGame();
            
        }

        //hide the share button in the main menu and pause menu
        if(UI_MainMenu.activeSelf || UI_PauseMenu.activeSelf)
        {
            if (ShareButton.activeSelf)
            {
                ShareButton.SetActive(false);
            }
        }

        // Pause gate; nothing below runs while paused, including the camera easing at the end.
        if (PauseGame)
            return;



        //SHARE BUTTON
        if(RotatingBackground.activeSelf)
        {
            if (!ShareButton.activeSelf)
            {
                ShareButton.SetActive(true);
            }
        }else{
            if(ShareButton.activeSelf)
            {
                ShareButton.SetActive(false);
            }
        }

        //Finger animations
        if (!TutorialHandler.Instance.Tutorial && CamPos_Target == CamPos_AddMoney)
        {
            if(MoneyInVendingMachine > 0)
            {
                if (!CoinsInMachineFinger.activeSelf)
                {
                    CoinsInMachineFinger.SetActive(true);
                }
            }else{
                if (CoinsInMachineFinger.activeSelf)
                {
                    CoinsInMachineFinger.SetActive(false);
                }
            }
        }

        if(!TutorialHandler.Instance.Tutorial && CamPos_Target == CamPos_Main)
        {
            if (MoneyInVendingMachine <= 200)
            {
                if (!NoMoreCoinsFinger.activeSelf)
                {
                    NoMoreCoinsFinger.SetActive(true);
                }
            }else{
                if(MoneyInVendingMachine > 0)
                {
                    if (NoMoreCoinsFinger.activeSelf)
                    {
                        NoMoreCoinsFinger.SetActive(false);
                    }
                }
            }
        }

        // Turns each finger off whenever the camera is not on that finger's view or the tutorial
        // is running.
        if(CamPos_Target != CamPos_Main || TutorialHandler.Instance.Tutorial)
        {
            if (NoMoreCoinsFinger.activeSelf)
            {
                NoMoreCoinsFinger.SetActive(false);
            }
        }

        if (CamPos_Target != CamPos_AddMoney || TutorialHandler.Instance.Tutorial)
        {
            if (CoinsInMachineFinger.activeSelf)
            {
                CoinsInMachineFinger.SetActive(false);
            }
        }


        // Keypad 8 empties and refills the machine; keypads 1–3 spawn the same coin batches as the
        // coin buttons but take no Gold.
        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            Emptymachine();
        }

        if(Input.GetKeyDown(KeyCode.Keypad1))
        {
            SpawnCoin(1);
        }

        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            SpawnCoin(2);
        }

        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            SpawnCoin(3);
        }

        // Taps are ignored while an item is stuck. The first raycast against ItemMask handles
        // items and the clear-cash button only outside the add-money view, while number and coin
        // buttons work from any view.
        if (Input.GetMouseButtonDown(0))
        {
            if (ItemStuck == null)
            {
                bool tapHandled = false;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 500, ItemMask))
                    {
                        if (CamPos_Target != CamPos_AddMoney)
                        {
                            if (hit.transform.CompareTag("Item"))
                            {
                                tapHandled = true;
                                // An item flagged GoToItemReview is removed on tap; a bought item
                                // is put under review after the previous one is removed.
                                if (hit.transform.GetComponent<VendingItem>().GoToItemReview)
                                {
                                    hit.transform.GetComponent<VendingItem>().RemoveItem(false);
                                }


                                if (hit.transform.GetComponent<VendingItem>().Bought)
                                {
                                    if (LastReviewedItem != null)
                                    {
                                        LastReviewedItem.RemoveItem(false);
                                    }
                                    hit.transform.GetComponent<VendingItem>().ReviewItem();
                                    LastReviewedItem = hit.transform.GetComponent<VendingItem>();
                                }
                            }

                            if (hit.transform.CompareTag("ClearCash"))
                            {
                                SM.ClearCashSound();
                                hit.transform.GetComponent<ClearCash>().Pressed();
                                // Adding the negative of the current total brings it to 0 and
                                // refreshes the display.
                                AddMoney(MoneyInVendingMachine * -1);
                                tapHandled = true;
                            }
                        }
                        if (hit.transform.CompareTag("NumberButton"))
                        {
                            SM.ClickSound();
                            hit.transform.GetComponent<ClearCash>().Pressed();
                            tapHandled = true;
                        }

                        // Coin_1d costs 1 gold for one coin from the 1d pool, Coin_50c costs 2 for
                        // two from the 50c pool, and Coin_10c costs 3 for three from the 10c pool.
                        // Without enough gold, the coin shop opens instead; the button pulses
                        // either way.
                        if (hit.transform.CompareTag("Coin_1d"))
                        {
                            SM.ClickSound();
                            if(Gold >= 1)
                            {
                                AddGold(-1);
                                SpawnCoin(1);
                            }else{
                                ShowCoinShop();
                            }
                            hit.transform.GetComponent<UIScaler>().SinglePulse();
                            tapHandled = true;
                        }

                        if (hit.transform.CompareTag("Coin_50c"))
                        {
                            SM.ClickSound();
                            if(Gold >= 2)
                            {
                                AddGold(-2);
                                SpawnCoin(2);
                            }else{
                                ShowCoinShop();
                            }
                            hit.transform.GetComponent<UIScaler>().SinglePulse();
                            tapHandled = true;
                        }

                        if (hit.transform.CompareTag("Coin_10c"))
                        {
                            SM.ClickSound();
                            if(Gold >= 3)
                            {
                                AddGold(-3);
                                SpawnCoin(3);
                            }else{
                                ShowCoinShop();
                                //open coin shop
                            }
                            hit.transform.GetComponent<UIScaler>().SinglePulse();
                            tapHandled = true;
                        }
                    }

                    // A handled tap returns at once, which also skips the game timer and the
                    // camera easing for that frame.
                    if (tapHandled)
                        return;

                    // Row taps buy from VendingRows[N-1] for a collider named "Row_N" and are
                    // ignored on the add-money view.
                    if (Physics.Raycast(ray, out hit, 500, RowMask))
                    {
                        if (CamPos_Target != CamPos_AddMoney)
                        {
                            if (hit.transform.name == "Row_1")
                            {
                                VendingRows[0].BuyItem();
                            }

                            if (hit.transform.name == "Row_2")
                            {
                                VendingRows[1].BuyItem();
                            }

                            if (hit.transform.name == "Row_3")
                            {
                                VendingRows[2].BuyItem();
                            }

                            if (hit.transform.name == "Row_4")
                            {
                                VendingRows[3].BuyItem();
                            }

                            if (hit.transform.name == "Row_5")
                            {
                                VendingRows[4].BuyItem();
                            }

                            if (hit.transform.name == "Row_6")
                            {
                                VendingRows[5].BuyItem();
                            }

                            if (hit.transform.name == "Row_7")
                            {
                                VendingRows[6].BuyItem();
                            }

                            if (hit.transform.name == "Row_8")
                            {
                                VendingRows[7].BuyItem();
                            }

                            if (hit.transform.name == "Row_9")
                            {
                                VendingRows[8].BuyItem();
                            }

                            if (hit.transform.name == "Row_10")
                            {
                                VendingRows[9].BuyItem();
                            }

                            if (hit.transform.name == "Row_11")
                            {
                                VendingRows[10].BuyItem();
                            }

                            if (hit.transform.name == "Row_12")
                            {
                                VendingRows[11].BuyItem();
                            }

                            if (hit.transform.name == "Row_13")
                            {
                                VendingRows[12].BuyItem();
                            }

                            if (hit.transform.name == "Row_14")
                            {
                                VendingRows[13].BuyItem();
                            }

                            if (hit.transform.name == "Row_15")
                            {
                                VendingRows[14].BuyItem();
                            }

                            if (hit.transform.name == "Row_16")
                            {
                                VendingRows[15].BuyItem();
                            }
                        }
                    }
            }
        }

        GameTimer += Time.deltaTime;

        // Each frame moves deltaTime*3 of the remaining gap; at 60 fps that is about 5% per frame,
        // an easing that slows as it nears the target. LerpAngle per axis takes the short way
        // across the 0/360 wrap.
        CameraTransform.position = Vector3.Lerp(CameraTransform.position, CamPos_Target.position, Time.deltaTime * 3);

        CameraTransform.eulerAngles = new Vector3(
            Mathf.LerpAngle(CameraTransform.eulerAngles.x, CamPos_Target.eulerAngles.x, Time.deltaTime * 3), 
            Mathf.LerpAngle(CameraTransform.eulerAngles.y, CamPos_Target.eulerAngles.y, Time.deltaTime * 3), 
            Mathf.LerpAngle(CameraTransform.eulerAngles.z, CamPos_Target.eulerAngles.z, Time.deltaTime * 3)
        );

    }

    public void NextTutorial()
    {

    }

    /// <summary>
    /// Each call adds one tap, and the 11th call (count above 10) frees the item: physics back on,
    /// the stuck and movement flags cleared, its component disabled and the panel hidden. ItemStuck
    /// must be non-null by that call.
    /// </summary>
    public void ReleaseStuckItem()
    {
        ReleaseItemTap += 1;
        if(ReleaseItemTap > 10)
        {
            ReleaseItemTap = 0;
            ItemStuck.Rb.isKinematic = false;
            ItemStuck.Stuck = false;
            ItemStuck.MovementDisabled = false;

            ItemStuck.enabled = false;
            ItemStuck = null;
            UI_ItemStuck.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the eight main panels but not the coin shop, the item-stuck panel or the rotating
    /// background; callers then turn on the one they need.
    /// </summary>
    void CloseAllMenus_UI()
    {
        UI_LevelFinished.SetActive(false);
        UI_LevelFailed.SetActive(false);
        UI_PauseMenu.SetActive(false);
        UI_MainMenu.SetActive(false);
        UI_InGame.SetActive(false);
        UI_LevelSelection.SetActive(false);
        UI_SkinsMenu.SetActive(false);
        UI_InventoryMenu.SetActive(false);
    }

    /// <summary>
    /// Reset level arrows
    /// </summary>
    public void ResetlevelArrows()
    {
        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].Arrow.SetActive(false);
        }
    }

    /// <summary>
    /// Marks random rows as the items to buy for the current level
    /// </summary>
    public void ShowLevel()
    {
        CamPos_Target = CamPos_Main;
        ResetlevelArrows();
        AddMoney(0);

        if(EndlessMode)
        {
            return;
        }
        int RowsToMark = Levels[CurrentLevel];

        List<VendingRow> Rows = VendingRows.ToList();

        List<VendingRow> RandomRows = new List<VendingRow>();

        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].IsLevelItem = false;
        }

        for (int i = 0; i < RowsToMark; i++)
        {
            int RandomIndex = UnityEngine.Random.Range(0, Rows.Count);
            RandomRows.Add(Rows[RandomIndex]);
            Rows.RemoveAt(RandomIndex);
            // we remove one number so the same number is not taken twice.
        }

        for (int i = 0; i < RandomRows.Count; i++)
        {
            RandomRows[i].Arrow.SetActive(true);
            RandomRows[i].IsLevelItem = true;
            TutorialObjectprice = RandomRows[i].Price;
        }

    }
	
	//Reset variables if game is restarted
    void ResetGameObjects()
    {
        ItemsBought = 0;
    }

    public void FillAllRows()
    {
        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].PlaceItems();
        }
        RowsFilled = true;
    }

    /// <summary>
    /// CurrentLevel is clamped to the last index, so with 10 levels, finishing level 9 replays
    /// level 9's row count.
    /// </summary>
    public void NextLevel()
    {
        PauseGame = false;

        ResetGameObjects();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);

        if(!EndlessMode)
        {
            CurrentLevel++;
            if (CurrentLevel >= Levels.Length)
            {
                CurrentLevel = Levels.Length - 1;
            }
        }
        
        ShowLevel();

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
    }


    /// <summary>
    /// Index 1, 2 or 3 picks both the pool and the batch size; any other value spawns nothing.
    /// </summary>
    void SpawnCoin(int index)
    {
        if(index == 1)
            StartCoroutine(SpawnCoins(1, Pool_Coins_1d));

        if(index == 2)
            StartCoroutine(SpawnCoins(2, Pool_Coins_50c));

        if(index == 3)
            StartCoroutine(SpawnCoins(3, Pool_Coins_10c));
    }

    /// <summary>
    /// Each step reactivates the first inactive coin in the pool and moves it to the spawn point,
    /// 0.1 s apart. When the pool has no inactive coin, that step spawns nothing but still waits.
    /// </summary>
    IEnumerator SpawnCoins(int amount, GameObject[] Arr)
    {
        for (int i = 0; i < amount; i++)
        {
            for(int j = 0;j < Arr.Length;j++)
            {
                if(!Arr[j].activeSelf)
                { //Spawn coin
                    Arr[j].SetActive(true);
                    Arr[j].transform.position = CoinSpawnPos.position;
                    break;
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Returns without counting when the cap is reached or the pool has no inactive object; only a
    /// successful check raises ActiveCans.
    /// </summary>
    void SpawnCan(Vector3 Pos, Vector3 Rot, int ID )
    {
        
        if(ActiveCans >= MaxActiveCans)
           return;

        if(!CheckPoolHasInactiveItem(ID))
            return;
        



        ActiveCans += 1;

        GameObject[] ItemArray = GetCanPool(ID);
        
        for(int j = 0;j < ItemArray.Length;j++)
           {
               if(!ItemArray[j].activeSelf)
               { //Spawn item
                   ItemArray[j].SetActive(true);
                   break;
               }
        }
    
    }

    /// <summary>
    /// Reads, by reflection, the public field named "Pool_Can_" plus ID on the runtime type; for
    /// example, ID 2 reads Pool_Can_2.
    /// </summary>
    GameObject[] GetCanPool(int ID)
    {
        return (GameObject[])   GetType().GetField("Pool_Can_" + ID).GetValue(this);
    }

    bool CheckPoolHasInactiveItem(int ID)
    {
        bool HasInactiveItem = false;
        
        GameObject[] ItemArray = GetCanPool(ID);
        
        for(int j = 0;j < ItemArray.Length;j++)
        {
            if(!ItemArray[j].activeSelf)
            { //has inactive item
                HasInactiveItem = true;
                break;
            }
        }
        return HasInactiveItem;
    }


    /// <summary>
    /// Removes dropped items but leaves the rows as they are; the banner is hidden while on the
    /// menu.
    /// </summary>
    public void BackToMainMenu()
    {
        PauseGame = true;
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);

        ResetGameObjects();

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }

        Removeitems();
    }

    /// <summary>
    /// Blocked during the first-time tutorial and while a result panel is showing. Pausing shows
    /// the pause panel and hides the banner, and resuming shows the in-game panel and the banner.
    /// </summary>
    public void PauseTheGame()
    {
        if(TutorialHandler.Instance.FirstTimeTutorial)
        {
            return;
        }

        if (UI_LevelFailed.activeSelf || UI_LevelFinished.activeSelf)
        {
            return;
        }

        PauseGame = !PauseGame; //invert
        CloseAllMenus_UI();

        if (PauseGame)
        {
            UI_PauseMenu.SetActive(true);
            if(AdsHandler.Instance != null)
            {
                AdsHandler.Instance.HideBanner();
            }
        }

        if (!PauseGame)
        {
            UI_InGame.SetActive(true);
            if(AdsHandler.Instance != null)
            {
                AdsHandler.Instance.ShowBanner();
            }
        }
    }

    public void ShowLevelSelection()
    {
        CloseAllMenus_UI();
        UI_LevelSelection.SetActive(true);
        
    }

    /// <summary>
    /// Pauses play while the menu is open; CloseSkinsMenu resumes it.
    /// </summary>
    public void ShowSkinsMenu()
    {
        if(TutorialHandler.Instance.FirstTimeTutorial)
        {
            return;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }
        PauseGame = true;
        CloseAllMenus_UI();
        UI_SkinsMenu.SetActive(true);
    }

    /// <summary>
    /// Same flow as the skins menu, and it is also blocked during the first-time tutorial.
    /// </summary>
    public void ShowInventoryMenu()
    {
        if(TutorialHandler.Instance.FirstTimeTutorial)
        {
            return;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }
        PauseGame = true;
        CloseAllMenus_UI();
        UI_InventoryMenu.SetActive(true);
    }



    /// <summary>
    /// Also called from skin selection, so choosing a skin always returns to play.
    /// </summary>
    public void CloseSkinsMenu()
    {

        PauseGame = false;
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
    }


    public void StartGame(bool EndlessModeSelected = false)
    {
        StartCoroutine(StartgameIE(EndlessModeSelected));
    }

    /// <summary>
    /// The level is set up only after the fader reports FadingInDone, so the row changes happen
    /// behind the fade. Endless mode restarts at level 0, and the tutorial counters reset for
    /// levels 0–2 or endless mode.
    /// </summary>
    public IEnumerator StartgameIE(bool EndlessModeSelected = false)
    {
        EndlessMode = EndlessModeSelected;

        PauseGame = true;
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while(!Sf.FadingInDone)
        {
            yield return null;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }

        if(EndlessMode){
            CurrentLevel = 0;
        }

        if(CurrentLevel <= 2 || EndlessMode)
        {
            TutorialTimer = 1;
            tutorialint = 0;
        }

        ShowLevel();

        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        PauseGame = false;
        Sf.StartFadeOut();
    }

    public void ReplayLevel()
    {
        StartCoroutine(ReplayIE());
    }

    /// <summary>
    /// Does not call ShowLevel, so the rows marked by the last ShowLevel keep their arrows and
    /// level flags.
    /// </summary>
    public IEnumerator ReplayIE()
    {
        PauseGame = true;

        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while(!Sf.FadingInDone)
        {
            yield return null;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.ShowBanner();
        }
        
        yield return new WaitForSeconds(0.1f);

        PauseGame = false;
        ResetGameObjects();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);
        Sf.StartFadeOut();
        Sf.ShowAdvertisement();

        FirebaseAnalytics.LogEvent(
            "Gameplay",
            new Parameter("Level", "Replay Game")
        );
    }

    /// <summary>
    /// A coroutine, so callers must run it through StartCoroutine; it pauses at once, then shows
    /// the failed panel after the fade.
    /// </summary>
    public IEnumerator GameOver()
    {
        SM.GameOverSound();
        PauseGame = true;
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while(!Sf.FadingInDone)
        {
            yield return null;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }
        
        yield return new WaitForSeconds(0.1f);

        CloseAllMenus_UI();
        UI_LevelFailed.SetActive(true);
        Sf.StartFadeOut();
        Sf.ShowAdvertisement();

        FirebaseAnalytics.LogEvent(
            "Gameplay",
            new Parameter("Level", "Game Over")
        );
    }

    /// <summary>
    /// Analytics is logged before the fade. At CurrentLevel 3, vg_interstitial's loadbanner(0) runs
    /// instead of the ad and rate counter. Otherwise "ShowRateMe" counts up and, on reaching 3
    /// (0→1→2→3), resets to 0 and calls S.RateGame.
    /// </summary>
    public IEnumerator LevelFinished()
    {
        SM.FinishSound();
        PauseGame = true;

        if(EndlessMode)
        {
            FirebaseAnalytics.LogEvent(
                "Gameplay",
                new Parameter("Level", "Finished EndlessMode")
            );        
        }else{
            FirebaseAnalytics.LogEvent(
                "Gameplay",
                new Parameter("Level", "Finished: "+CurrentLevel)
            );    
        }

        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while(!Sf.FadingInDone)
        {
            yield return null;
        }

        if(AdsHandler.Instance != null)
        {
            AdsHandler.Instance.HideBanner();
        }
        
        yield return new WaitForSeconds(0.1f);

        CloseAllMenus_UI();
        UI_LevelFinished.SetActive(true);
        if(EndlessMode){
            NextContinueLevelButton.text = "Continue";
        }else{
            NextContinueLevelButton.text = "Next Level";
        }
        
        Sf.StartFadeOut();

        if(CurrentLevel == 3){
            FindObjectOfType<vg_interstitial>().StartCoroutine(FindObjectOfType<vg_interstitial>().loadbanner(0));
        }else{
            Sf.ShowAdvertisement();
            PlayerPrefs.SetInt("ShowRateMe",PlayerPrefs.GetInt("ShowRateMe")+1);
            if(PlayerPrefs.GetInt("ShowRateMe") >= 3){
                PlayerPrefs.SetInt("ShowRateMe",0);
                S.RateGame();
            }
        }
    }


    /// <summary>
    /// Above 9999 cents the text is pinned to "$: 99,99"; reaching 3 cents or more tries to advance
    /// the tutorial past AddCoins.
    /// </summary>
    public void AddMoney(int Cents)
    {
        MoneyInVendingMachine += Cents;
        MoneyInVendingMachineTxt.text = CentsToString(MoneyInVendingMachine);
        
        if(MoneyInVendingMachine > 9999)
        {
            MoneyInVendingMachineTxt.text = "$: 99,99";
        }
        
        if(MoneyInVendingMachine >= 3)
        {
            TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.AddCoins);
        }
    }

    /// <summary>
    /// Saves at once. Any change that leaves Gold at 5 or less restarts the 30-minute deadline and
    /// replaces notification 0, so each spend at a low balance pushes the free coins further out;
    /// for example, 6 minus 1 gives 5 and a new deadline.
    /// </summary>
    public void AddGold(int Amount)
    {
        Gold += Amount;
        UI_Gold.text = Gold.ToString();
        PlayerPrefs.SetInt("Gold", Gold);

        if(Gold <= 5){
            DateTime dateTimeToAdd = DateTime.Now.AddMinutes(30); // +30minutes

            PlayerPrefs.SetString("MachineResetTime", dateTimeToAdd.ToBinary().ToString()); //store for 30 minute intervals.
            
            //Cancel notification previously scheduled
            NotificationsHandler.Instance.CancelNotification(0);
            //Add new Notification to be released in 30 minutes
            NotificationsHandler.Instance.AddNotification(0,"You received 10 free coins!", "New items are available in the vending machine!", "Group_FreeCoins", dateTimeToAdd);
        }else{
            //Cancel notification previously scheduled
            NotificationsHandler.Instance.CancelNotification(0);
        }
    }

    /// <summary>
    /// Stores reward code 2 under "RewardVideoReward" before showing the video ad.
    /// </summary>
    public void InstantCash()
    {
        PlayerPrefs.SetInt("RewardVideoReward", 2); // Instant Cash
        VideoAdHandler.Instance.ShowAdvertisement();

        FirebaseAnalytics.LogEvent(
            "Ads",
            new Parameter("Reward_video", "Instant cash")
        );                
    }



    /// <summary>
    /// SelectedMaterial takes ID before the lock check, but only the unlocked branch saves it.
    /// Buying spends 10 gold, marks the skin unlocked and calls this method again, so the unlocked
    /// branch applies the material. The materials array is copied, changed and assigned back, as
    /// Unity's renderer materials property needs.
    /// </summary>
    public void SelectOrUnlockVendingMachineSkin(int ID)
    {
        SelectedMaterial = ID;

        if(PlayerPrefs.GetInt("VendingMachineSkin_"+ID+"_Unlocked") == 1)
        {
            Debug.Log("Selected skin: "+ ID);

            PlayerPrefs.SetInt("SelectedMaterial",SelectedMaterial);
            Material[] mats = VendingMachineRenderer.materials ;
            mats[0] = VendingMachineMaterials[SelectedMaterial];
            VendingMachineRenderer.materials = mats;
            
            CloseSkinsMenu();
        }else{
            if(Gold >= 10)
            {
                AddGold(-10);
                PlayerPrefs.SetInt("VendingMachineSkin_"+SelectedMaterial+"_Unlocked", 1);
                SelectOrUnlockVendingMachineSkin(SelectedMaterial);
                CloseSkinsMenu();

                FirebaseAnalytics.LogEvent(
                    "Shop",
                    new Parameter("Gold", "Skin unlocked: "+SelectedMaterial+" with 10 gold")
                );
            }else{

                ShowCoinShop();
            }
        }

        // The "new skins" text hides only when every skin index reads as unlocked.
        bool Allskinsunlocked = true;
        
        for (int i = 0; i < VendingMachineMaterials.Length; i++)
        {
            if (PlayerPrefs.GetInt("VendingMachineSkin_" + i + "_Unlocked") == 0)
            {
                Allskinsunlocked = false;
            }
        }

        if(Allskinsunlocked)
        {
            NewSkinsTextObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlocking costs 10 gold; either branch that selects an inventory saves it and then empties
    /// and refills the machine.
    /// </summary>
    public void SelectOrUnlockInventory(int ID)
    {
        Debug.Log(ID);
        if(PlayerPrefs.GetInt("Inventory_"+ID+"_Unlocked") == 1)
        {
            Debug.Log("Selected Inventory: "+ ID);
            PlayerPrefs.SetInt("InventoryID",ID);
            InventoryID = ID;
            Emptymachine();
        }else{
            if(Gold >= 10)
            {
                AddGold(-10);

                PlayerPrefs.SetInt("Inventory_"+ID+"_Unlocked", 1);
                PlayerPrefs.SetInt("InventoryID",ID);
                InventoryID = ID;
                Emptymachine();

                FirebaseAnalytics.LogEvent(
                    "Shop",
                    new Parameter("Gold", "Inventory unlocked: "+ID +" with 10 gold")
                );
            }else{
                ShowCoinShop();
            }
        }
    }

    /// <summary>
    /// Hides the rotating background, stops both smoke effects and destroys the dropped items.
    /// </summary>
    void Removeitems()
    {
        UI_RotatingBG.SetActive(false);
        MachineSmoke.Stop();
        MachineSmoke2.Stop();

        for(int i = 0;i < DroppedItems.Count;i++)
        {
            if (DroppedItems[i] != null)
            {
                Destroy(DroppedItems[i]);
            }
        }

        DroppedItems.Clear();
    }

    /// <summary>
    /// If paused, PauseTheGame toggles play back on, subject to that method's guards.
    /// </summary>
    public void ClearItems()
    {
        CamPos_Target = CamPos_Main;
        ItemStuck = null;
        UI_ItemStuck.SetActive(false);
        Removeitems();

        if(PauseGame)
        {
            PauseTheGame();
        }
    }

    /// <summary>
    /// Empty machine and reset machine again
    /// </summary>
    public void Emptymachine()
    {
        RowsFilled = false;

        for (int i = 0; i < VendingRows.Length; i++)
        {
            VendingRows[i].EmptyRow();
        }

        Removeitems();
        if (!UI_MainMenu.active)
        {
            if (PauseGame)
            {
                PauseTheGame();
            }
        }

        StartCoroutine(FillAllRowsDelay());
        CamPos_Target = CamPos_Main;
    }

    IEnumerator FillAllRowsDelay()
    {
        yield return new WaitForSeconds(0.25f);
        FillAllRows();
    }

    /// <summary>
    /// Splits cents into dollars and cents, each padded to two digits: 1234 gives "$:12,34", 5
    /// gives "$:00,05" and 250 gives "$:02,50". Dollars of 100 or more show three digits. A
    /// negative input skips the loop and then hits the "&lt;= 0" case, giving "$:00,00".
    /// </summary>
    public string CentsToString(int Cents)
    {
        int RemainingCents = Cents;


        int DollarAmount = 0;

        while (RemainingCents >= 100)
        {
            RemainingCents -= 100;
            DollarAmount += 1;
        }

        string PrettyDollarString = DollarAmount.ToString();
        string PrettyCentString = RemainingCents.ToString();

        if (DollarAmount < 10)
        {
            PrettyDollarString = "0" + DollarAmount.ToString();
        }

        if (DollarAmount <= 0)
        {
            PrettyDollarString = "00";
        }

        if (RemainingCents < 10)
        {
            PrettyCentString = "0" + RemainingCents.ToString();
        }

        if (RemainingCents <= 0)
        {
            PrettyCentString = "00";
        }

        return "$:" + PrettyDollarString + "," + PrettyCentString;
    }

    public void SwitchDetailMode()
    {
    }

    /// <summary>
    /// During the tutorial, the view can only move here at the GoToCoins stage.
    /// </summary>
    public void GoToAddMoney()
    {

        if(TutorialHandler.Instance.Tutorial && TutorialHandler.Instance.TutorialState != TutorialHandler.TutorialStates.GoToCoins)
        {
            return;
        }

        CamPos_Target = CamPos_AddMoney;
        CoinsContainer.SetActive(true);
        GrabPresentsBtn.SetActive(true);
        AddMoneyBtn.SetActive(false);
        TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.GoToCoins);
    }

    /// <summary>
    /// During the tutorial, leaving the coin view is blocked while the AddCoins stage is active.
    /// </summary>
    public void GoToVending()
    {
        if(TutorialHandler.Instance.Tutorial && TutorialHandler.Instance.TutorialState == TutorialHandler.TutorialStates.AddCoins)
        {
            return;
        }

        CamPos_Target = CamPos_Main;
        CoinsContainer.SetActive(false);
        GrabPresentsBtn.SetActive(false);
        AddMoneyBtn.SetActive(true);

        TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.GoToVending);
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so each call adds 4 to 6. Reaching 100
    /// resets to 0 and drops the excess (98 + 5 gives 0), and the slider shows LevelXp as a 0–1
    /// fraction.
    /// </summary>
    public void AddLevelXp()
    {
        LevelXp += UnityEngine.Random.Range(4,7);

        if(LevelXp >= 100)
        {
            LevelXp = 0;
        }

        XpSlider.value = LevelXp / 100f;
    }

    /// <summary>
    /// Opened by the coin buttons and by purchases when Gold is too low; it is not closed by
    /// CloseAllMenus_UI.
    /// </summary>
    public void ShowCoinShop()
    {
        UI_CoinShop.SetActive(true);
    }

    public void HideCoinShop()
    {
        UI_CoinShop.SetActive(false);
    }
}
