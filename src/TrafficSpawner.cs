/*
 * Each spawner is a child of a waypoint route and now and then spawns a random car from Resources
 * "Traffic" at its own position. A spawn needs the player at 800 to 1050 units away and nothing
 * just above the spawner. The new trafficCar gets the parent route, this spawner's sibling index
 * as its first waypoint, and step as its direction. The spawned flag blocks further spawns until
 * Delay clears it three seconds later.
 */
using UnityEngine;
using System.Collections;

public class TrafficSpawner : MonoBehaviour {

    public GameObject[] cars;
    public GameObject car;
    public GameObject player;
    public int target;
    public bool spawned;
    public float y_offset;
    public int step;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.01f);
        this.spawned = false;
        player = GameObject.FindGameObjectWithTag("Player");
        // Finds this spawner's index among its siblings; spawned cars use it as the waypoint to
        // head for first.
        for (int i = 0; i < this.transform.parent.childCount; i++)
        {
            if (this.transform.parent.GetChild(i) == this.transform)
            {
                this.target = i;
            }
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(3);
        this.spawned = false;
    }

    void LateUpdate () {
        if (!this.spawned && player != null)
        {
            // One chance in 1400 per frame.
            if (Random.Range(0, 1400) == 600)
            {
                if (Physics.Linecast(this.transform.position, this.transform.position + this.transform.up * 1f) == false)
                {
                    // For example, a player 900 units away allows a spawn, but 700 or 1100 does
                    // not; trafficCar destroys itself beyond 1100, so new cars start inside that
                    // limit.
                    if (Vector3.Distance(this.transform.position, player.transform.position) < 1050 && Vector3.Distance(this.transform.position, player.transform.position) > 800  )
                    {
                        this.cars = Resources.LoadAll<GameObject>("Traffic");
                        this.car = Instantiate(this.cars[Random.Range(0, this.cars.Length)], this.transform.position, Quaternion.Euler(0, this.transform.rotation.eulerAngles.y + 180+y_offset, 0)) as GameObject;
                        this.car.GetComponent<trafficCar>().Way = this.transform.parent;
                        this.car.GetComponent<trafficCar>().c = target;
                        this.car.GetComponent<trafficCar>().step = step;
                        this.spawned = true;
                        StartCoroutine(Delay());
                    }
                }
            }
        }
    }
}
