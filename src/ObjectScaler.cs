/*
 * Pulses the scale every frame between the Start scale and that scale plus 0.2 per axis, over a
 * 0.4 second cycle.
 */
using UnityEngine;

public class ObjectScaler : MonoBehaviour {

	Transform Tr;
	Vector3 ls;

	void Start() {
		Tr = transform;
		ls = Tr.localScale;
	}
	
	void Update() {
		Tr.localScale = new Vector3(Mathf.PingPong(Time.time, 0.2f) + ls.x, Mathf.PingPong(Time.time, 0.2f) + ls.y, Mathf.PingPong(Time.time, 0.2f) + ls.z);
	}
}
