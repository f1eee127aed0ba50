/*
 * Moves one vending machine item through its life. After Awake it is kinematic and idle. From
 * there it slides to a row slot (MoveToPosition), drops toward z 1.6 with physics on once bought
 * (MoveToDrop), or flies to the review point and starts spinning (ReviewItem). Update runs only
 * while a move is active and turns itself off on arrival. RemoveItem updates purchase counts,
 * level unlocks and effects, then destroys the item.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VendingItem : MonoBehaviour
{
	public int ItemPositionIndex;
	public bool GoToItemReview;
	public bool Bought;

	public Vector3 TargetPosition;

	Transform Tr;

	[HideInInspector]
	public VendingRow VR;

	GameManager GM;

	bool Removed;

	[HideInInspector]
	public Rigidbody Rb;

	public bool Stuck;
	public bool MovementDisabled;

	private void Awake()
	{
		Rb = GetComponent<Rigidbody>();
		Tr = GetComponent<Transform>();
		GM = FindObjectOfType<GameManager>();
		enabled = false;
		Rb.isKinematic = true;
	}

	private void Update()
	{
		if (Tr == null)
			Tr = GetComponent<Transform>();

		if (Stuck)
		{
			// A stuck item is frozen once it falls below y 8.3 with physics on, and the stuck
			// message is shown. Setting kinematic makes the check fail afterwards, so this happens
			// once.
			if (Tr.position.y < 8.3f && !Rb.isKinematic)
			{
				Rb.isKinematic = true;
				GameManager.Instance.UI_ItemStuck.SetActive(true);
			}
		}

		if (MovementDisabled)
			return;

		if (GoToItemReview)
		{
			Tr.position = Vector3.MoveTowards(Tr.position, GM.ItemReviewPos.position, 20 * Time.deltaTime);
			Tr.eulerAngles = new Vector3(Mathf.MoveTowardsAngle(Tr.eulerAngles.x, 0, 300.0f * Time.deltaTime), Mathf.MoveTowardsAngle(Tr.eulerAngles.y, 0, 300.0f * Time.deltaTime), Mathf.MoveTowardsAngle(Tr.eulerAngles.z, 0, 300.0f * Time.deltaTime));

			if (Vector3.Distance(Tr.position, GM.ItemReviewPos.position) < 0.25f)
			{
				GetComponent<ObjectRotater>().enabled = true;
				GM.UI_RotatingBG.SetActive(true);
				enabled = false;
			}

		}
		else
		{
			Tr.position = Vector3.MoveTowards(Tr.position, TargetPosition, 2 * Time.deltaTime);

			// Arrival is judged on z alone. A drop target at z 1.6 counts as reached once z passes
			// 1.5, whatever x and y are.
			if (Tr.position.z > TargetPosition.z - 0.1f)
			{
				VR.CanBuy = true;
				enabled = false;

				// A stuck item keeps Update running with movement off, so the stuck check above
				// can still freeze it as it falls.
				if (Stuck)
				{
					enabled = true;
					MovementDisabled = true;
				}
			}
		}
	}

	public void ReviewItem()
	{
		if (GoToItemReview)
			return;

		GetComponent<Rigidbody>().isKinematic = true;

		GM.SM.ReviewItemSound();
		GoToItemReview = true;

		GM.tutorialint = 2;
		GM.NextTutorial();

		GM.AddLevelXp();

		TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.PickUpPresent);

		enabled = true;
	}

	public void MoveToPosition()
	{
		if (ItemPositionIndex == -1)
			return;

		TargetPosition = VR.ItemPositions[ItemPositionIndex].position;

		enabled = true;
	}

	public void MoveToDrop()
	{
		if (Tr == null)
			Tr = GetComponent<Transform>();

		TargetPosition = new Vector3(Tr.position.x, Tr.position.y, 1.6f);

		Bought = true;

		Rb.isKinematic = false;

		// Range(0, 10) yields 0 to 9, so about one bought item in ten gets stuck, and only while
		// no other item is stuck.
		if (Random.Range(0, 10) == 1 && GameManager.Instance.ItemStuck == null)
		{
			GameManager.Instance.ItemStuck = this;
			Stuck = true;
		}

		enabled = true;
	}

	public void RemoveItem(bool ChangeInventory = false)
	{
		if (Removed)
			return;

		Removed = true;
		
		if (GoToItemReview)
		{
			GM.UI_RotatingBG.SetActive(false);

			TutorialHandler.Instance.NextTutorialStage(TutorialHandler.TutorialStates.CollectPresent);
		}

		GM.ItemsBought++;

		if (GM.EndlessMode)
		{
			if (GM.ItemsBought > 3)
				GM.StartCoroutine(GM.LevelFinished());
		}

		VR.IsLevelItem = false;
		VR.Arrow.SetActive(false);

		bool NoLevelItemsLeft = true;

		for (int i = 0; i < GM.VendingRows.Length; i++)
		{
			if (GM.VendingRows[i].IsLevelItem)
				NoLevelItemsLeft = false;
		}

		if (NoLevelItemsLeft && !GM.EndlessMode)
		{
			// Unlocks the next level. For example, finishing level index 2 raises a stored count
			// of 3 or less to 4.
			if (GM.CurrentLevel + 1 >= PlayerPrefs.GetInt("Game_LevelsUnlocked"))
				PlayerPrefs.SetInt("Game_LevelsUnlocked", GM.CurrentLevel + 2);

			GM.StartCoroutine(GM.LevelFinished());
		}

		GM.CoinRemover.transform.position = transform.position;
		GM.CoinRemover.Play();

		GM.CamPos_Target = GM.CamPos_Main;
		GM.SM.RemoveItemSound();

		DestroyItemNow();
	}

	public void DestroyItemNow()
	{
		TutorialHandler.Instance.FinishTutorial();

		Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("DestroyItem"))
			DestroyItemNow();
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Only impacts with a relative speed above 9 play the collision sound.
		if (collision.relativeVelocity.magnitude > 9)
		{
			GM.SM.CollisionSound();
		}
	}
}
