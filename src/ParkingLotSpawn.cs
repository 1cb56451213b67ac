/*
 * One time in ten, places a random car from Cars here as scenery, with its CAM child and Car
 * component disabled.
 */
using UnityEngine;

public class ParkingLotSpawn: MonoBehaviour {
	 
	public int i;
	public GameObject[] cars;
	public GameObject car;
	
	void Start () {
		// The int overload excludes the upper bound, so 0 to 9 are drawn and only 1 spawns a car.
		if(Random.Range(0, 10) == 1){
			cars = Resources.LoadAll<GameObject>("Cars");
			i = Random.Range(0, cars.Length);
			car = Instantiate(cars[i], transform.position, transform.rotation) as GameObject;
			car.name = cars[i].name;
			car.transform.Find("CAM").gameObject.SetActive(false);
			car.GetComponent<Car>().enabled = false;
		}
	}
}
