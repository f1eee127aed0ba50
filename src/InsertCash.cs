using UnityEngine;

/// <summary>
/// A pooled coin: dropping it into the coin slot adds its value and puts it back in the pool.
/// </summary>
public class InsertCash : MonoBehaviour
{
	public int Cents;

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("CoinSlot"))
		{
			GameManager.Instance.AddMoney(Cents);
			GameManager.Instance.SM.InsertCashSound();
			// Inactive coins are reused by GameManager.SpawnCoins.
			gameObject.SetActive(false);
		}
	}
}
