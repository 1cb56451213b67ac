/*
 * Each physics step spins the wings and turns the helicopter slowly toward a point ahead of and
 * above the player's CAM child. It then moves the helicopter along its horizontal forward, faster
 * when the player's Car is faster.
 */
using UnityEngine;
using System.Collections;

public class heli : MonoBehaviour {

    public GameObject car;
    public GameObject wings;
	IEnumerator Start ()
	{
        yield return new WaitForSeconds(0.05f);
        this.car = GameObject.FindGameObjectWithTag("Player");
	}
	
	void FixedUpdate () {
        wings.transform.localEulerAngles += new Vector3(0, 50, 0);
        if (this.car != null)
        {
            // The aim point is the car position plus 130 units along CAM forward and 25 units
            // along CAM up.
            Quaternion targetRotation = Quaternion.LookRotation(car.transform.position + (car.transform.Find("CAM").forward * 130) + (car.transform.Find("CAM").up*25) - this.transform.position);
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, 0.01f);
            // Height never changes; at Speed 100 the step is 1.5 times forward per update.
            this.transform.position += new Vector3(this.transform.forward.x * (1 + this.car.GetComponent<Car>().Speed / 200), 0, this.transform.forward.z * (1 + this.car.GetComponent<Car>().Speed / 200));
        }
	}
}
