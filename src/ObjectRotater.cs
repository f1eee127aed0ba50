/*
 * Spins the object about each checked local axis at Speed degrees per second; with
 * DeactivateOnStart set, it disables itself at Start and spins only once it is enabled again.
 */
using UnityEngine;

public class ObjectRotater : MonoBehaviour {

		public bool Xaxis;
		public bool Yaxis = true;
		public bool Zaxis;
		public float Speed = 350;
		Transform Tr;
		public bool DeactivateOnStart = true;

		// Use this for initialization
		void Start () {
				Tr = transform;
				if (DeactivateOnStart) {
						enabled = false;
				}
		}
	
		// Update is called once per frame
		void Update () {
		
				if (Yaxis) {
						Tr.Rotate (0, Speed * Time.deltaTime, 0);
				}

				if (Xaxis) {
						Tr.Rotate (Speed * Time.deltaTime, 0, 0);
				}

				if (Zaxis) {
						Tr.Rotate (0, 0, Speed * Time.deltaTime);
				}
		}
}
