/*
 * Adds impact effects: a collision faster than 6 spawns the FX/Spark prefab at the first contact,
 * parented here and destroyed after 3 seconds, and plays a random FX/Hits clip.
 */
using UnityEngine;

public class MetalHit : MonoBehaviour {

	GameObject Spark;
	AudioClip[] sounds;
	public AudioSource audio;

	void Start () {
		Spark = Resources.Load<GameObject>("FX/Spark");
		sounds = Resources.LoadAll<AudioClip>("FX/Hits");
	}

	void OnCollisionEnter(Collision col){
		if(col.relativeVelocity.magnitude > 6){
			GameObject spark = Instantiate(Spark, col.contacts[0].point, Quaternion.identity) as GameObject;
			spark.transform.parent = transform;
			audio.clip = sounds[Random.Range(0, sounds.Length)];
			audio.Play();
			Destroy(spark, 3);
		}
	}
	void OnCollisionStay(Collision col){
		
	}
}
