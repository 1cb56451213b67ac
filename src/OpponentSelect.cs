/*
 * Declares a component whose Start and Update methods are both empty.
 */
using UnityEngine;

public class OpponentSelect : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
