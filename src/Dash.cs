/*
 * Animates a dashboard for the Player-tagged car, which Start looks up after a 0.05 s delay. Each
 * fixed step it eases the rpm needle toward the engine sound pitch, lights a shift LED and moves a
 * boost needle. It also prints the speed padded to three digits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Dash : MonoBehaviour {

	public Car car;

	public float rpm;
	public RectTransform rpm_pointer;
	public GameObject rpm_led;

	public Text speedText;

	public float boost;
	public float boost_spool;
	public RectTransform boost_pointer;

	IEnumerator Start () {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.targetFrameRate = 60;
		}
		else
		{
			Application.targetFrameRate = 300;
		}

		yield return new WaitForSeconds(0.05f);

		car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
	}
	
	void FixedUpdate () {
		if (car != null)
		{
			rpm = Mathf.Lerp(rpm, car.EngineSound.pitch, 0.2f);
			rpm_pointer.localEulerAngles = new Vector3(0, 0, 126 - rpm * 252);   //0 = 126 deg, 1 = -126 deg (252)

			rpm_led.SetActive(car.EngineSound.pitch >= 0.98f);


			if (car.GasBool && car.Clutch == false)
			{
				boost_spool = 2;
				boost = Mathf.Lerp(boost, 90 - car.TurboWhistle.pitch * 180, 0.2f);
			}
			else
			{
				// Without gas, or with Clutch set, boost_spool falls from 2 by 0.2 per step, so
				// the target angle drops from 270 to 90 over ten steps.
				if (boost_spool > 0)
				{
					boost_spool -= 0.2f;
				}

				boost = Mathf.Lerp(boost, 90 * (1 + boost_spool), 0.2f);
			}


			// For example, 5 shows "005" and 42 shows "042"; from 999 up the text is left
			// unchanged.
			if (Mathf.RoundToInt(car.Speed) < 10)
			{
				speedText.text = "00" + car.Speed.ToString("F0");
			}
			else if (Mathf.RoundToInt(car.Speed) < 100)
			{
				speedText.text = "0" + car.Speed.ToString("F0");
			}
			else if (Mathf.RoundToInt(car.Speed) < 999)
			{
				speedText.text = car.Speed.ToString("F0");
			}

			boost_pointer.localEulerAngles = new Vector3(0, 0, boost);
		}
	}
}
