/*
 * Pulses the object's scale every frame between its Start scale and that scale plus 0.1 on each
 * axis, with one full cycle taking 1.2 seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour {

	Image IMG;
	Transform TR;
	Vector3 ls;
	bool S;

	void Start() {
		TR = transform;
		IMG = GetComponent<Image>();
		ls = transform.localScale;
	}

	void Update() {
		TR.localScale = new Vector3(Mathf.PingPong(Time.time / 6.0f, 0.1f) + ls.x, Mathf.PingPong(Time.time / 6.0f, 0.1f) + ls.y, Mathf.PingPong(Time.time / 6.0f, 0.1f) + ls.z);
	}
}
