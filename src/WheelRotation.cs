using UnityEngine;

public class WheelRotation : MonoBehaviour {

	public Rigidbody RB;
	Transform Tr;

	// Use this for initialization
	void Start () {
		Tr = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (RB.velocity.magnitude > 0.1f)
		{
			// Turns 8 degrees per frame, so the spin rate follows frame rate, not speed.
			Tr.Rotate(8, 0, 0);
		}
	}
}
