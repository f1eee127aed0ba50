/*
 * Manages one vending machine row: a queue of spawned VendingItem objects placed on fixed slot
 * transforms, plus its price label. PlaceItems fills the empty slots in one go, and AddItem spawns
 * a single item at ItemSpawn. Both then call SetVariables, which gives each item the slot matching
 * its list index and moves it there. BuyItem charges the price, drops the front item, and tracks
 * the dropped count for smoke and explosion effects. It then removes the front item and refills.
 * SpawnItemIndex persists across calls, so prefabs cycle round-robin until EmptyRow resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Serializable]
public class VendingRow
{
    /// <summary>
    /// Found lazily on first use.
    /// </summary>
    private GameManager GM;

    /// <summary>
    /// The prefab set is chosen by GameManager.InventoryID: 0 to 3 select Items to Items_4, and any
    /// other value selects Items_5.
    /// </summary>
    public GameObject[] Items;
    public GameObject[] Items_2;
    public GameObject[] Items_3;
    public GameObject[] Items_4;
    public GameObject[] Items_5;
    public Transform ItemSpawn;
    public Transform[] ItemPositions;

    public TextMesh PriceTxt;

    public GameObject Arrow;

    public bool IsLevelItem;

    /// <summary>
    /// Index 0 is the front item, the next one to drop when bought.
    /// </summary>
    private List<VendingItem> ItemsInRow = new List<VendingItem>();
    private int SpawnItemIndex;
    /// <summary>
    /// Price is in cents and is shown through CentsToString.
    /// </summary>
    public int Price = 1;

    [HideInInspector]
    public bool CanBuy = true;

    public void SetVariables()
    {
        for (int i = 0; i < ItemsInRow.Count; i++)
        {
            // The list index becomes the slot index, so removing the front item and calling this
            // again moves every item one slot forward.
            ItemsInRow[i].ItemPositionIndex = i;
            ItemsInRow[i].VR = this;
            ItemsInRow[i].MoveToPosition();
        }
        if (GM == null)
        {
            GM = GameObject.FindObjectOfType<GameManager>();
        }
        PriceTxt.text = GM.CentsToString(Price);
    }

    public void PlaceItems()
    {
        for (int i = 0; i < ItemPositions.Length; i++)
        {
            // Stops once every slot is occupied, so calling PlaceItems again does not overfill the
            // row.
            if (ItemsInRow.Count >= ItemPositions.Length)
            {
                break;
            }

            if (GM == null)
            {
                GM = GameObject.FindObjectOfType<GameManager>();
            }

            GameObject[] itemList;
            if (GM.InventoryID == 0)
            {
                itemList = Items;
            }
            else if (GM.InventoryID == 1)
            {
                itemList = Items_2;
            }
            else if (GM.InventoryID == 2)
            {
                itemList = Items_3;
            }
            else if (GM.InventoryID == 3)
            {
                itemList = Items_4;
            }
            else
            {
                itemList = Items_5;
            }

            // Loads by the prefab's name, so a prefab with the same name must exist under a
            // Resources folder.
            GameObject GO = GameObject.Instantiate(Resources.Load(itemList[SpawnItemIndex].name)) as GameObject;
            GO.transform.position = ItemPositions[i].position;
            GO.transform.eulerAngles = ItemPositions[i].eulerAngles;
            ItemsInRow.Add(GO.GetComponent<VendingItem>());

            // Wraps around the list. With three prefabs, successive spawns use 0, 1, 2, 0.
            SpawnItemIndex += 1;
            if (SpawnItemIndex >= itemList.Length)
            {
                SpawnItemIndex = 0;
            }
        }
        SetVariables();
    }

    public void AddItem()
    {
        if (ItemsInRow.Count >= ItemPositions.Length)
        {
            return;
        }

        if (GM == null)
        {
            GM = GameObject.FindObjectOfType<GameManager>();
        }

        GameObject[] itemList;
        if (GM.InventoryID == 0)
        {
            itemList = Items;
        }
        else if (GM.InventoryID == 1)
        {
            itemList = Items_2;
        }
        else if (GM.InventoryID == 2)
        {
            itemList = Items_3;
        }
        else if (GM.InventoryID == 3)
        {
            itemList = Items_4;
        }
        else
        {
            itemList = Items_5;
        }

        GameObject GO = GameObject.Instantiate(Resources.Load(itemList[SpawnItemIndex].name)) as GameObject;
        // New items appear at ItemSpawn, and SetVariables then moves them into the last slot.
        GO.transform.position = ItemSpawn.position;
        GO.transform.eulerAngles = ItemSpawn.eulerAngles;
        ItemsInRow.Add(GO.GetComponent<VendingItem>());

        SpawnItemIndex += 1;
        if (SpawnItemIndex >= itemList.Length)
        {
            SpawnItemIndex = 0;
        }
        SetVariables();
    }

    public void BuyItem()
    {
        if (!GM.RowsFilled)
        {
            return;
        }

        if (GM == null)
        {
            GM = GameObject.FindObjectOfType<GameManager>();
        }

        // Both enough inserted money and the CanBuy flag are required. CanBuy is cleared below to
        // block repeat purchases.
        if (GM.MoneyInVendingMachine < Price || !CanBuy)
        {
            return;
        }

        else
        {
            CanBuy = false;

            GM.SM.BuyitemSound();
            GM.SM.PushItemSound();

            GM.AddMoney(-Price);
            ItemsInRow[0].MoveToDrop();
            GM.DroppedItems.Add(ItemsInRow[0].gameObject);

            // Thresholds are checked after each purchase: the 21st dropped item starts the first
            // smoke, the 36th the second, and the 66th plays the explosion and clears the items.
            if (GM.DroppedItems.Count > 20)
            {
                GM.MachineSmoke.Play();
            }
            else
            {
                GM.MachineSmoke.Stop();
            }
            if (GM.DroppedItems.Count > 35)
            {
                GM.MachineSmoke2.Play();
            }
            else
            {
                GM.MachineSmoke2.Stop();
            }
            if (GM.DroppedItems.Count > 65)
            {
                GM.MachineExplosion.Play();
                GM.SM.MachineExplosionSound();
                GM.ClearItems();
            }

            // Removed only after the drop has been started, so the freed slot is refilled by
            // AddItem right away.
            ItemsInRow.RemoveAt(0);

            AddItem();

            GM.tutorialint = 1;
            GM.NextTutorial();
            TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.BuyPresent);
        }
    }

    public void EmptyRow()
    {
        // Resetting the index makes the next fill start again from the first prefab.
        SpawnItemIndex = 0; 
        for (int i = 0; i < ItemsInRow.Count; i++)
        {
            ItemsInRow[i].DestroyItemNow(); 
        }

        ItemsInRow.Clear();
    }
}
