/*
 * Spawns the saved CurrentCar at this object's pose, found by name among the Cars resources; with
 * no match, i keeps its prior value.
 */
using UnityEngine;

public class MapSpawn : MonoBehaviour {
	
	public int i;
	public GameObject[] cars;
	public GameObject car;
	
	void Start () {
		cars = Resources.LoadAll<GameObject>("Cars");
		for(int c = 0; c < cars.Length; c++){
			if(cars[c].name == PlayerPrefs.GetString("CurrentCar")){
				i = c;
			}
		}
		car = Instantiate(cars[i], transform.position, transform.rotation) as GameObject;
		car.name = cars[i].name;
	}
}
