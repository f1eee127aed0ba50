using UnityEngine;

/// <summary>
/// Component with no behaviour of its own; its callbacks are empty.
/// </summary>
public class VendingMachine : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
