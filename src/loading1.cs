/*
 * A component with no behaviour: both Start and Update are empty.
 */
using UnityEngine;

public class loading1 : MonoBehaviour {

    void Start() { }

    void Update() { }
}
