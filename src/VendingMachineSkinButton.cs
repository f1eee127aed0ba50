/*
 * Sets up a shop button for either an inventory item or a vending machine skin. On each enable it
 * reads the number in the object's name and looks up the matching unlocked flag in PlayerPrefs. It
 * then shows either Select with the thumbnail or Unlock with the price. Both click handlers pass
 * that number minus one to the GameManager as the index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VendingMachineSkinButton : MonoBehaviour
{
	public Text SelectUnlockButtonText;

	int Num;
	GameManager GM;

	public Image CamThumb;
	public Sprite CamImg;
	public Sprite ThumbImg;

	public GameObject PriceGo;

	bool Unlocked;

	public bool IsInventory;

	private void OnEnable()
	{
		GM = FindObjectOfType<GameManager>();

		// Splitting on runs of non-digits and keeping the last value that parses means a name like
		// "Skin (3)" gives Num 3, stored under index 2.
		string[] arr = System.Text.RegularExpressions.Regex.Split(transform.name, @"\D+");
		foreach (string value in arr)
		{
			int i;
			if (int.TryParse(value, out i))
			{
				Num = i;
			}
		}

		if (IsInventory)
		{
			if (PlayerPrefs.GetInt("Inventory_" + (Num - 1) + "_Unlocked") == 1)
			{
				Unlocked = true;
				SelectUnlockButtonText.text = "Select";
				CamThumb.sprite = ThumbImg;
				CamThumb.enabled = true;

				PriceGo.SetActive(false);
			}
			else
			{
				Unlocked = false;
				SelectUnlockButtonText.text = "Unlock";
				CamThumb.sprite = null;
				CamThumb.enabled = false;

				PriceGo.SetActive(true);
			}
		}
		else
		{
			if (PlayerPrefs.GetInt("VendingMachineSkin_" + (Num - 1) + "_Unlocked") == 1)
			{
				Unlocked = true;
				SelectUnlockButtonText.text = "Select";
				CamThumb.sprite = ThumbImg;
				CamThumb.enabled = true;

				PriceGo.SetActive(false);
			}
			else
			{
				Unlocked = false;
				SelectUnlockButtonText.text = "Unlock";
				CamThumb.sprite = null;
				CamThumb.enabled = false;

				PriceGo.SetActive(true);
			}
		}
	}

	public void SelectOrUnlockVendingMachineSkin()
	{
		GM.SelectOrUnlockVendingMachineSkin(Num - 1);
	}

	public void SelectOrUnlockInventory()
	{
		GM.SelectOrUnlockInventory(Num - 1);
	}
}
