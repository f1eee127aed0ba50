using UnityEngine;
using EZCameraShake;

public class ShakeByDistance : MonoBehaviour {

    public GameObject Player;

    public float Distance = 10f;

    private CameraShakeInstance _shakeInstance;

	// Use this for initialization
	void Start () {
        _shakeInstance = CameraShaker.Instance.StartShake(2f, 14f, 0);
	}
	
	// Update is called once per frame
	void Update () {
        float d = Vector3.Distance(Player.transform.position, transform.position);

        // Full shake at zero distance, none at Distance or beyond; at half of Distance the
        // magnitude is 0.5.
        _shakeInstance.ScaleMagnitude = 1f - Mathf.Clamp01(d/Distance);
	}
}
