/*
 * Tracks drift score. Drifting adds points times combo and keeps the drift alive for 3 more
 * seconds, while each FixedUpdate refreshes the labels and counts the timer down. When no drift is
 * active, the pending score is banked into Cash at one unit per 100 points.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scoring : MonoBehaviour {

	public RectTransform DriftingTab;

	public int score;
	public int nowScore;
	public int combo;
	float timer;
	float comboTimer;
	public Text ScoreText;
	public Text NowScoreText;
	public Text ComboText;
	public bool drifting;

	public AudioSource PointSound;
	
	void Start () {
	
	}
	void Fail(){
		nowScore = 0;
		drifting = false;
	}
	void Drifting(int points){
		drifting = true;
		timer = 3f;
		nowScore += points * combo;
		PointSound.Play();
		// comboTimer grows by 0.02 per award, so after about 150 awards it reaches 3 and combo
		// rises by one.
		if(comboTimer < 3){
			comboTimer += 0.02f;
		}else{
			combo ++;
			comboTimer = 0;
		}
	}
	void FixedUpdate () {
		ScoreText.text = "BANK: " + PlayerPrefs.GetInt("Cash") + "$";
		ComboText.text = "x" + combo;
		NowScoreText.text = nowScore + " p";
		NowScoreText.gameObject.SetActive(drifting);
		ComboText.gameObject.SetActive(drifting);
		DriftingTab.gameObject.SetActive(drifting);
		if(drifting){
			if(timer > 0){
				timer -= 0.02f;
			}else{
				drifting = false;
			}
		}else{
			comboTimer = 1;
			if(comboTimer == 1){
				// Integer division drops the remainder; 1250 points, for example, adds 12 cash.
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + nowScore/100);
				nowScore = 0;
				comboTimer = 0;
			}
			combo = 1;
			timer = 3f;
			comboTimer = 0;
		}
	}
}
