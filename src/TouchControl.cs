/*
 * Relays on-screen button states to the Car component of the object tagged Player: the setters
 * store gas, brake and e-brake flags, and Update copies them onto the car every frame. Releasing
 * gas plays the blow-off sound at the turbo whistle's volume when the car has a turbo and the
 * whistle is above 0.5. The component also toggles the pause menu, switches cameras and loads the
 * Garage scene.
 */
using UnityEngine;
using System.Collections;

public class TouchControl : MonoBehaviour {

	public GameObject car;
	
	public bool gas;
	public bool brake;
	public bool ebrake;

	public GameObject PauseMenu;
	public GameObject LoadingMenu;

	/// <summary>
	/// The lookup waits 0.1 seconds, and Update skips copying while car is still null.
	/// </summary>
	IEnumerator Start () {
		yield return new WaitForSeconds(0.1f);
		car = GameObject.FindGameObjectWithTag("Player");
	}
	public void SetGas(bool Gas){
		gas = Gas;
		if(!Gas){
			if(car.GetComponent<Car>().Turbo && car.GetComponent<Car>().TurboWhistle.volume > 0.5f){
				car.GetComponent<Car>().BOV.volume = car.GetComponent<Car>().TurboWhistle.volume;
				car.GetComponent<Car>().BOV.Play();
			}
		}
	}
	public void SetPause(){
		PauseMenu.SetActive(!PauseMenu.activeSelf);
	}
	public void BackToGarage(){
		LoadingMenu.SetActive(true);
		Application.LoadLevelAsync("Garage");
	}
	public void ChangeCam(){
		car.GetComponent<Car>().ChangeCam();
	}
	public void SetBrake(bool Brake){
		brake = Brake;
	}
	public void SetEbrake(bool Ebrake){
		ebrake = Ebrake;
	}
	void Update () {
		if(car != null){
			car.GetComponent<Car>().GasBool = gas;
			car.GetComponent<Car>().BrakeBool = brake;
			car.GetComponent<Car>().EBrakeBool = ebrake;
		}
	}
}
