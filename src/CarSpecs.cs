/*
 * Drives a car-spec side panel. Each fixed step it slides the panel in or out, fills the text
 * labels from the current Car and starts the CreateGraph coroutine once per car. When car is null
 * it takes the car from garageScript.car and clears GraphUpdated, so the next car gets a fresh
 * graph. CreateGraph clears the old Graph children and plots power and torque points, plus a green
 * upgraded overlay when plusHP is positive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CarSpecs : MonoBehaviour {

	public bool visible;

	public AnimationCurve EngineCurve;
	public AnimationCurve TorqueCurve;

	public GameObject Graph;
	public GameObject graph_point;

	public bool GraphUpdated;

	public Text CarName;
	public Text CarYear;
	public Text CarPower;
	public Text CarTorque;

	public Text CarPowerUp;
	public Text CarTorqueUp;

	public Text CarEngine;

	public Garage garageScript;

	public Car car;

	void Start()
	{
	}

	public IEnumerator CreateGraph(int plusHP)
	{
		// Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
		// runs and every old point is removed.
		if (Graph.transform.childCount > 0)
        {
            for (int i = 0; i < Graph.transform.childCount; i++)
            {
                Destroy(Graph.transform.GetChild(i).gameObject);
            }   
        }

        EngineCurve = car.EnginePowerCurve;
        TorqueCurve = car.EngineTorqueCurve;

        // One column per x pixel; i / 87 maps it onto the curve's 0..1 range, reaching about 0.989
        // at i = 86.
        for (int i = 0; i < 87; i++)   //from rpm in %
        {
        	GameObject point = Instantiate(graph_point, Vector3.zero, Quaternion.identity) as GameObject;
        	point.transform.SetParent(Graph.transform);
        	point.GetComponent<Image>().color = new Color(0.5f, 0.6f, 1.0f);

            if (!car.Turbo)
            {
                // Torque is drawn as 1.2 times power, so 200 hp gives a height of 24 times the
                // curve value.
                point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, TorqueCurve.Evaluate(i / 87.0f) * (car.EnginePower * 1.2f / 10.0f));
            }
            else
            {
                // The turbo factor ramps with rpm: at i = 0 the clamp is 0 and the factor is 0.5,
                // and at i = 86 it is about 0.5 + 0.789 * 0.6 ≈ 0.97, all divided by 12.
                point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, TorqueCurve.Evaluate(i / 87.0f) * ((car.EnginePower * (0.5f + Mathf.Clamp((i / 87.0f) - 0.2f, 0, 1.0f) * 0.6f)) / 12.0f));
            }                   

        	point = Instantiate(graph_point, Vector3.zero, Quaternion.identity) as GameObject;
        	point.transform.SetParent(Graph.transform);

            if (!car.Turbo)
            {
                point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, EngineCurve.Evaluate(i / 87.0f) * (car.EnginePower / 10.0f));
            }
            else
            {
                // The power ramp starts at 40% of the range and adds only about 0.29 by the last
                // column.
                point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, EngineCurve.Evaluate(i / 87.0f) * (car.EnginePower * (0.5f + Mathf.Clamp(((i / 87.0f) - 0.4f), 0, 1.0f) * 0.5f) / 12.0f));
            }

            // With plusHP 50 the labels read "+50" and "+60".
            if (plusHP > 0)
            {
            	CarPowerUp.text = "+" + plusHP.ToString("F0");
            	CarTorqueUp.text = "+" + (plusHP * 1.2f).ToString("F0");

            	point = Instantiate(graph_point, Vector3.zero, Quaternion.identity) as GameObject;
        		point.transform.SetParent(Graph.transform);
        		point.GetComponent<Image>().color = new Color(0.2f, 1f, 0.3f);

                if (!car.Turbo)
                {
                    point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, EngineCurve.Evaluate(i / 87.0f) * ((car.EnginePower + plusHP) / 10.0f));
                }
                else
                {
                    point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, EngineCurve.Evaluate(i / 87.0f) * ((car.EnginePower + plusHP) * (0.5f + Mathf.Clamp(((i / 87.0f) - 0.4f), 0, 1.0f) * 0.5f) / 12.0f));
                }

        		point = Instantiate(graph_point, Vector3.zero, Quaternion.identity) as GameObject;
        		point.transform.SetParent(Graph.transform);
        		point.GetComponent<Image>().color = new Color(0.0f, 0.7f, 0.1f);

                if (!car.Turbo)
                {
                    point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, TorqueCurve.Evaluate(i / 87.0f) * ((car.EnginePower + plusHP) * 1.2f / 10.0f));
                }
                else
                {
                    point.GetComponent<RectTransform>().anchoredPosition = new Vector2(i, TorqueCurve.Evaluate(i / 87.0f) * (((car.EnginePower + plusHP) * (0.5f + Mathf.Clamp((i / 87.0f) - 0.2f, 0, 1.0f) * 0.6f)) / 12.0f));
                }

            }
            else
            {
            	CarPowerUp.text = string.Empty;
            	CarTorqueUp.text = string.Empty;
            }



        	// Yielding after each column spreads the drawing over several frames.
        	yield return new WaitForSeconds(0.001f);
        }

	}

	void FixedUpdate()
	{
		if (visible)
		{
			// Moves the panel 10% of the remaining distance toward x = 48 each step; the hidden
			// branch eases toward x = -130 instead.
			GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(GetComponent<RectTransform>().anchoredPosition, new Vector2(48, GetComponent<RectTransform>().anchoredPosition.y), 0.1f);
		}
		else
		{
			CarPowerUp.text = string.Empty;
			CarTorqueUp.text = string.Empty;
			GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(GetComponent<RectTransform>().anchoredPosition, new Vector2(-130, GetComponent<RectTransform>().anchoredPosition.y), 0.1f);
		}

		if (car != null)
		{	
			// Without this flag a new coroutine would start on every fixed step.
			if (!GraphUpdated)
			{
				StartCoroutine(CreateGraph(0));
				GraphUpdated = true;
			}

			CarName.text = car.name;
			CarYear.text = car.year.ToString();
			CarEngine.text = "Engine: " + car.enginename;
			CarPower.text = car.EnginePower.ToString() + "hp";
			// For example, 200 hp shows as "240Nm".
			CarTorque.text = (car.EnginePower * 1.2f).ToString("F0") + "Nm";
		}
		else
		{
			if (garageScript.car != null)
			{
				car = garageScript.car.GetComponent<Car>();
			}

			GraphUpdated = false;
		}
	}
}
