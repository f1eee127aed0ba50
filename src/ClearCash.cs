using UnityEngine;

/// <summary>
/// A keypad button on the machine: Pressed pushes it in and it slides back to rest.
/// Clearing the money is done by GameManager.
/// </summary>
public class ClearCash : MonoBehaviour
{
	public float Depth = 0.05f;
	public float ReturnTime = 0.2f;

	Vector3 RestPos;

	private void Awake()
	{
		RestPos = transform.localPosition;
		// Stays idle until pressed.
		enabled = false;
	}

	private void Update()
	{
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, RestPos, Depth / ReturnTime * Time.deltaTime);

		// Back at rest, so go idle again.
		if (Vector3.Distance(transform.localPosition, RestPos) < 0.0001f)
		{
			transform.localPosition = RestPos;
			enabled = false;
		}
	}

	public void Pressed()
	{
		// The button faces +z toward the camera, so it is pushed in along -z.
		transform.localPosition = RestPos + Vector3.back * Depth;
		enabled = true;
	}
}
