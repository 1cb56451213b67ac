/*
 * Drives a prize strip under Canvas/prizes. About every eleven physics steps a new prizeBox
 * appears at the right. Every step, all children of prizes slide left by half of spinSpeed. Each
 * new box lowers spinSpeed by one, so the strip slows down and stops once spinSpeed is no longer
 * positive.
 */
using UnityEngine;

public class spinner : MonoBehaviour {

    public GameObject prizeBox;
    public Transform prizes;
    public float spinSpeed;
    public float timer = 0f;

    void Start () {

        // For example, a start of 75 gives 75 new boxes before the strip stops.
        spinSpeed = Random.Range(50f, 100f);

    }

    public void NextPrizeBox()
    {
        GameObject prize = Instantiate(prizeBox,Vector3.zero,Quaternion.identity) as GameObject;
        prize.transform.SetParent(GameObject.Find("Canvas/prizes").transform);
        prize.GetComponent<RectTransform>().anchoredPosition = new Vector2(400, -7.6f);
        spinSpeed -= 1;
    }
	
	void FixedUpdate () {

        if (spinSpeed>0)
        {
            if(timer<0.2f){
                // The timer adds 0.02 per step until it reaches 0.2, then resets when a box is
                // spawned.
                timer += 0.02f;
            }else{
                NextPrizeBox();
                timer = 0f;
            }

            for (int i = 0; i < prizes.childCount; i++)
            {
                prizes.GetChild(i).GetComponent<RectTransform>().anchoredPosition += new Vector2(-spinSpeed/2, 0);
            }       
        }
        	
	}
}
