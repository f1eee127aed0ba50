/*
 * Shows one random child and hides the others, then gives the object a random yaw and moves it up
 * to 1 unit on x and z from its start position.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {

		public Transform[] TreeList;

		Vector3 StartPos;

		void Awake() {
				StartPos = transform.localPosition;
				TreeList = GetComponentsInChildren<Transform>();
				Rot();
		}

		public void Rot() {
				// Index 0 is this object itself, so both the hiding loop and the random pick start
				// at 1.
				for (int i = 1; i < TreeList.Length; i++) {
						TreeList[i].gameObject.SetActive(false);
				}

				TreeList[Random.Range(1, TreeList.Length)].gameObject.SetActive(true);

				transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);
				transform.localPosition = new Vector3(StartPos.x + Random.Range(-1f, 1f), StartPos.y, StartPos.z + Random.Range(-1f, 1f));
		}
}
