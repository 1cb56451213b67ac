/*
 * Whenever the AudioSource stops, starts a random clip from songs, which may repeat the last one;
 * songs must not be empty.
 */
using UnityEngine;

public class random_clip : MonoBehaviour {

    public AudioClip[] songs;

	void FixedUpdate () {

        if (this.GetComponent<AudioSource>().isPlaying == false)
        {
            this.GetComponent<AudioSource>().clip = songs[Random.Range(0,songs.Length)];
            this.GetComponent<AudioSource>().Play();
        }
		
	}
}
