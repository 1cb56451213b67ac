/*
 * When a Player-tagged collider enters this trigger, shows the loading object and starts loading
 * the named scene asynchronously. The checkpoint turns by 0.5 degrees about its up axis each
 * physics step.
 */
using UnityEngine;

public class checkpoint : MonoBehaviour {

    public string scene;
    public GameObject loading;

	void Start () {
	
	}

	void FixedUpdate(){
		this.transform.Rotate (0, 0.5f, 0);
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            loading.SetActive(true);
            Application.LoadLevelAsync(scene);
        }
    }
}
