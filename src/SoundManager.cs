/*
 * Plays the game's sound effects through the AudioSource fetched in Awake, with one method per
 * clip for other scripts to call through Instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	AudioSource AS;

	public AudioClip Crash;
	public AudioClip Click;
	public AudioClip Finish;
	public AudioClip Failed;
	public AudioClip ClearCash;
	public AudioClip InsertCash;
	public AudioClip PushItem;
	public AudioClip ReviewItem;
	public AudioClip RemoveItem;
	public AudioClip Buyitem;
	public AudioClip Collision;
	public AudioClip MachineExplosion;
	public AudioClip MissionComplete;

	/// <summary>
	/// Instance and AS are both set here, so nothing can play before this object has awoken.
	/// </summary>
	void Awake() {
		Instance = this;
		AS = GetComponent<AudioSource>();
	}

	public void MachineExplosionSound() {
		// PlayOneShot lets clips overlap instead of cutting off the one already playing.
		AS.PlayOneShot(MachineExplosion);
	}

	public void CrashSound() {
		AS.PlayOneShot(Crash);
	}

	public void ClickSound() {
		AS.PlayOneShot(Click);
	}

	public void FinishSound() {
		AS.PlayOneShot(Finish);
	}

	/// <summary>
	/// Plays the Failed clip.
	/// </summary>
	public void GameOverSound() {
		AS.PlayOneShot(Failed);
	}

	public void ClearCashSound() {
		AS.PlayOneShot(ClearCash);
	}

	public void InsertCashSound() {
		AS.PlayOneShot(InsertCash);
	}

	public void PushItemSound() {
		AS.PlayOneShot(PushItem);
	}

	public void ReviewItemSound() {
		AS.PlayOneShot(ReviewItem);
	}

	public void RemoveItemSound() {
		AS.PlayOneShot(RemoveItem);
	}

	public void BuyitemSound() {
		AS.PlayOneShot(Buyitem);
	}

	public void CollisionSound() {
		AS.PlayOneShot(Collision);
	}

	public void MissionCompleteSound() {
		AS.PlayOneShot(MissionComplete);
	}
}
