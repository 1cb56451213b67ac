/*
 * Runs the garage scene. It spawns a car from the Cars resources onto Spawn and lets the player
 * browse, buy and select cars, step engine parts through upgrade stages, and cycle body and rim
 * shades, saving all of this in PlayerPrefs. The button handlers set the menu flags mainmenu,
 * carsmenu, tuningmenu, enginemenu and enginestages, and FixedUpdate reads them on every physics
 * step to slide each panel, the back button and the camera toward a target. SpawnCar swaps the car
 * instance and ResetStats refreshes the bank, name and power labels. While a swap runs,
 * carChanging blocks browsing and Back. Stage keys are the car name followed by the part type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class Garage : MonoBehaviour {
	public GameObject LoadingMenu;
	public GameObject[] hints;
	public Material BodyColor;
	public Material RimsColor;
	public Text Bank;
	public Text CarName;
	public Text HP;
	public GameObject[] cars;
	public CarSpecs carSpecs;
	/// <summary>
	/// Index into cars of the car on Spawn; SpawnCar always instantiates cars[i].
	/// </summary>
	public int i;
	/// <summary>
	/// True for the 0.8 seconds that a replaced car is still sliding out; NextCar, PrevCar and Back
	/// ignore input while it is set.
	/// </summary>
	bool carChanging;
	public GameObject car;
	/// <summary>
	/// The outgoing instance, which FixedUpdate slides toward local z 20 until SpawnCar destroys
	/// it.
	/// </summary>
	GameObject prev_car;
	public Transform Spawn;
	public AudioSource click1;
	public AudioSource click2;

	public RectTransform MenuBar;
	public RectTransform Stats;
	public bool mainmenu;

	public RectTransform CarsBar;
	public bool carsmenu;
	public Text carPrice;
	/// <summary>
	/// Start fills this with 125 shades; currColor and rimscurrColor index into it and wrap at both
	/// ends.
	/// </summary>
	public Color[] FactoryColors;
	public Image colorIcon;
	public int currColor;
	public Image rimscolorIcon;
	public int rimscurrColor;

	public RectTransform EngineStages;
	public bool enginestages;
	/// <summary>
	/// Part key suffix chosen by GoStages and reused by NextStage, PrevStage and ResetStages.
	/// </summary>
	public string enginePart;
	public int stage;
	public Text stagePrice;
	public Transform stagesParent;

	public RectTransform EngineMenu;
	public bool enginemenu;

	public RectTransform TuningMenu;
	public bool tuningmenu;

	public RectTransform BackButton;
	public Text BuyText;
	/// <summary>
	/// Cost of the next stage of enginePart, computed by GoStages and charged by NextStage.
	/// </summary>
	public int price;

	void Start () {
		// Mobile builds cap at 60 frames per second, others at 300.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			Application.targetFrameRate = 60;
		}else{
			Application.targetFrameRate = 300;
		}
		// Runs on the first launch only: it seeds 6000 cash and sets NewGame so that later
		// launches keep the saved balance.
		if(PlayerPrefs.GetInt("NewGame") != 1){
			PlayerPrefs.SetInt("Cash", 6000);
			PlayerPrefs.SetInt("NewGame", 1);
		}
		FactoryColors = new Color[125];
		// Index 123 decodes as r=4, g=4, b=3, giving (0.8, 0.8, 0.6) as the starting shade for
		// both body and rims.
		currColor = FactoryColors.Length-2;
		rimscurrColor = FactoryColors.Length-2;
		int j = 0;
		// Index j equals r*25 + g*5 + b, and each channel takes 0, 0.2, 0.4, 0.6 or 0.8, so a full
		// 1.0 channel is never produced.
		for(int r = 0; r < 5; r++){
			for(int g = 0; g < 5; g++){
				for(int b = 0; b < 5; b++){
					FactoryColors[j] = new Color(r/5f, g/5f, b/5f);
					j ++;
				}
			}
		}
		cars = Resources.LoadAll<GameObject>("Cars");
		// The last car whose name matches the saved CurrentCar wins; with no match, i keeps its
		// prior value.
		for(int c = 0; c < cars.Length; c++){
			if(cars[c].name == PlayerPrefs.GetString("CurrentCar")){
				i = c;
			}
		}
		// A saved car spawns in place under the main menu. Otherwise this is a first run, so car 0
		// slides in from z -20 and the cars menu opens with the first hint.
		if(PlayerPrefs.GetString("CurrentCar").Length > 0){
			StartCoroutine(SpawnCar(0));
			mainmenu = true;
		}else{
			i = 0;
			carSpecs.visible = true;
			carSpecs.GraphUpdated = false;
			StartCoroutine(SpawnCar(-20f));
			// GoCars reads car.name, which is already set: SpawnCar runs synchronously until its
			// first yield, and its no-car branch finishes without yielding.
			GoCars();
			hints[0].SetActive(true);
		}
	}

	void Click(){
		click1.Play();
	}
	void Click2(){
		click2.Play();
	}
	/// <summary>
	/// Hides every hint panel, including hints[1], the panel shown when cash is short.
	/// </summary>
	public void HintOK(){
		for(int i = 0; i < hints.Length; i++){
			hints[i].SetActive(false);
		}
		Click();
	}
	public void BuyNowCar(){
		// Ownership is an int flag of 1 saved under the car's own name.
		if(PlayerPrefs.GetInt(car.name) != 1){
			// A purchase stores the car as current, marks it owned, deducts its price and calls
			// Back, which returns to the main menu; with too little cash, only hints[1] appears.
			if(PlayerPrefs.GetInt("Cash") >= car.GetComponent<Car>().price){
				PlayerPrefs.SetString("CurrentCar", car.name);
				PlayerPrefs.SetInt(car.name, 1);
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - car.GetComponent<Car>().price);
				Click2();
				Back();
			}else{
				hints[1].SetActive(true);
				Click();
			}
		}else{
			PlayerPrefs.SetString("CurrentCar", car.name);
			Click2();
			Back();
		}
	}
	/// <summary>
	/// Moves to the following car unless a swap is running or this is the last car. By the time the
	/// label is set, car already refers to the new instance, because SpawnCar instantiates before
	/// its first yield.
	/// </summary>
	public void NextCar(){
		if(!carChanging && i < cars.Length-1){
			i ++;
			StartCoroutine(SpawnCar(-20f));
			if(PlayerPrefs.GetInt(car.name) == 1){
				BuyText.text = "SELECT";
				carPrice.transform.parent.gameObject.SetActive(false);
			}else{
				BuyText.text = "BUY";
				carPrice.transform.parent.gameObject.SetActive(true);
				carPrice.text = car.GetComponent<Car>().price + "$";
			}
			Click();
		}
	}
	/// <summary>
	/// Mirror of NextCar that stops at index 0.
	/// </summary>
	public void PrevCar(){
		if(!carChanging && i > 0){
			i --;
			StartCoroutine(SpawnCar(-20f));
			if(PlayerPrefs.GetInt(car.name) == 1){
				BuyText.text = "SELECT";
				carPrice.transform.parent.gameObject.SetActive(false);
			}else{
				BuyText.text = "BUY";
				carPrice.transform.parent.gameObject.SetActive(true);
				carPrice.text = car.GetComponent<Car>().price + "$";
			}
			Click();
		}
	}
	/// <summary>
	/// Instantiates cars[i] offset by posZ along z, turned to 307 degrees of yaw, and parents it to
	/// Spawn so FixedUpdate can ease its local position to zero. When a car already exists, the old
	/// one becomes prev_car, slides away and is destroyed after 0.8 seconds, with carChanging set
	/// in the meantime.
	/// </summary>
	public IEnumerator SpawnCar(float posZ){
		if(car != null){
			carChanging = true;
			prev_car = car;
			car = Instantiate(cars[i], Spawn.transform.position + new Vector3(0, 0, posZ), Quaternion.Euler(0, 307, 0)) as GameObject;
			// Setting the parent keeps the world position, so the car starts offset from Spawn and
			// then eases in.
			car.transform.parent = Spawn;
			car.name = cars[i].name;
			StartCoroutine(ResetStats());
			yield return new WaitForSeconds(0.8f);
			Destroy(prev_car);
			carChanging = false;
		}else{
			car = Instantiate(cars[i], Spawn.transform.position + new Vector3(0, 0, posZ), Quaternion.Euler(0, 307, 0)) as GameObject;
			car.transform.parent = Spawn;
			car.name = cars[i].name;
			StartCoroutine(ResetStats());
		}
	}

	/// <summary>
	/// Clears all three labels, then fills in bank, car name and power 0.2 seconds apart. Power
	/// comes from the Car component of the current instance.
	/// </summary>
	private IEnumerator ResetStats(){
		Bank.text = string.Empty;
		CarName.text = string.Empty;
		HP.text = string.Empty;
		Bank.text = "BANK: " + PlayerPrefs.GetInt("Cash") + "$";
		yield return new WaitForSeconds(0.2f);
		CarName.text = "CAR: " + car.name;
		yield return new WaitForSeconds(0.2f);
		HP.text = "POWER: " + car.GetComponent<Car>().EnginePower + " HP";
	}
	/// <summary>
	/// On every physics step each panel moves 10% of the remaining distance toward its open or
	/// closed y. For example, TuningMenu opening from -260 reaches -234 after one step and -210.6
	/// after two.
	/// </summary>
	void FixedUpdate(){
		if(tuningmenu){
			TuningMenu.anchoredPosition = Vector2.Lerp(TuningMenu.anchoredPosition, new Vector2(TuningMenu.anchoredPosition.x, 0), 0.1f);
		}else{
			TuningMenu.anchoredPosition = Vector2.Lerp(TuningMenu.anchoredPosition, new Vector2(TuningMenu.anchoredPosition.x, -260), 0.1f);
		}
		if(enginestages){
			EngineStages.anchoredPosition = Vector2.Lerp(EngineStages.anchoredPosition, new Vector2(EngineStages.anchoredPosition.x, -140), 0.1f);
		}else{
			EngineStages.anchoredPosition = Vector2.Lerp(EngineStages.anchoredPosition, new Vector2(EngineStages.anchoredPosition.x, -250), 0.1f);
		}
		if(enginemenu){
			EngineMenu.anchoredPosition = Vector2.Lerp(EngineMenu.anchoredPosition, new Vector2(EngineMenu.anchoredPosition.x, 0), 0.1f);
		}else{
			EngineMenu.anchoredPosition = Vector2.Lerp(EngineMenu.anchoredPosition, new Vector2(EngineMenu.anchoredPosition.x, -260), 0.1f);
		}
		if(carsmenu){
			CarsBar.anchoredPosition = Vector2.Lerp(CarsBar.anchoredPosition, new Vector2(CarsBar.anchoredPosition.x, -140), 0.1f);
		}else{
			CarsBar.anchoredPosition = Vector2.Lerp(CarsBar.anchoredPosition, new Vector2(CarsBar.anchoredPosition.x, -270), 0.1f);
		}
		if(mainmenu){
			MenuBar.anchoredPosition = Vector2.Lerp(MenuBar.anchoredPosition, new Vector2(MenuBar.anchoredPosition.x, -140), 0.1f);
		}else{
			MenuBar.anchoredPosition = Vector2.Lerp(MenuBar.anchoredPosition, new Vector2(MenuBar.anchoredPosition.x, -205), 0.1f);
		}
		// The back button drops into view at y -20 whenever any submenu is open.
		if(carsmenu || enginestages || tuningmenu || enginemenu){
			BackButton.anchoredPosition = Vector2.Lerp(BackButton.anchoredPosition, new Vector2(BackButton.anchoredPosition.x, -20), 0.1f);
		}else{
			BackButton.anchoredPosition = Vector2.Lerp(BackButton.anchoredPosition, new Vector2(BackButton.anchoredPosition.x, 20), 0.1f);
		}
		// The camera moves in to local z 0 for the car list and stage screens, and back to -2
		// otherwise.
		if(carsmenu || enginestages){
			Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, 0, 0), 0.1f);
		}else{
			Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, 0, -2), 0.1f);
		}
		if(car != null){
			car.transform.localPosition = Vector3.Lerp(car.transform.localPosition, new Vector3(0, 0, 0), 0.06f);
			// Only a touch in the middle half of the screen height turns the car; an 80-pixel drag
			// to the right turns it by -10 degrees. With no touch, or a touch anywhere else, the
			// car spins 0.3 degrees per step.
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).position.y > Screen.height/4f && Input.GetTouch(0).position.y < Screen.height - Screen.height/4f){
					car.transform.Rotate(0, -Input.GetTouch(0).deltaPosition.x/8, 0);
				}else{
					car.transform.Rotate(0, 0.3f, 0);
				}
			}else{
				car.transform.Rotate(0, 0.3f, 0);
			}
		}
		if(prev_car != null){
			prev_car.transform.localPosition = Vector3.Lerp(prev_car.transform.localPosition, new Vector3(0, 0, 20), 0.06f);
		}
	}

	/// <summary>
	/// Does nothing until a current car is saved, so a first-time player cannot leave the cars menu
	/// before buying one. Each check moves up one level to a menu tested earlier in the sequence,
	/// so a single call never climbs two levels.
	/// </summary>
	public void Back(){
		if(PlayerPrefs.GetString("CurrentCar").Length > 0){
			if(carsmenu && !carChanging){
				mainmenu = true;
				carsmenu = false;
				// If the player browsed away from the owned car, the saved car is looked up and
				// respawned.
				if(car.name != PlayerPrefs.GetString("CurrentCar")){
					for(int j = 0; j < cars.Length; j++){
						if(cars[j].name == PlayerPrefs.GetString("CurrentCar")){
							i = j;
						}
					}
					StartCoroutine(SpawnCar(-20f));
				}
				carSpecs.visible = false;
				Click();
			}
			if(tuningmenu){
				mainmenu = true;
				tuningmenu = false;
				Click();
			}
			if(enginemenu){
				tuningmenu = true;
				enginemenu = false;
				Click();
			}
			if(enginestages){
				enginemenu = true;
				enginestages = false;
				carSpecs.visible = false;
				Click();
			}
		}
	}
	/// <summary>
	/// Opens the car list for the car on show, labelled SELECT if owned or BUY with its price. The
	/// icons are darkened by dividing every channel, alpha included, by 1.15, so 0.8 becomes about
	/// 0.70.
	/// </summary>
	public void GoCars(){
		if(PlayerPrefs.GetInt(car.name) == 1){
			BuyText.text = "SELECT";
			carPrice.transform.parent.gameObject.SetActive(false);
		}else{
			BuyText.text = "BUY";
			carPrice.transform.parent.gameObject.SetActive(true);
			carPrice.text = car.GetComponent<Car>().price + "$";
		}
		colorIcon.color = BodyColor.color / 1.15f;
		rimscolorIcon.color = RimsColor.color / 1.15f;
		carsmenu = true;
		mainmenu = false;
		carSpecs.GraphUpdated = false;
		carSpecs.visible = true;
		Click();
	}
	public void GoTuning(){
		tuningmenu = true;
		mainmenu = false;
		Click();
	}
	public void GoEngine(){
		enginemenu = true;
		tuningmenu = false;
		Click();
	}
	/// <summary>
	/// Shows the first N stage markers under stagesParent and hides the rest, where N is the saved
	/// stage of enginePart for this car; stage 2, for example, shows children 0 and 1.
	/// </summary>
	public void ResetStages(){
		for(int i = 0; i < stagesParent.childCount; i++){
			if(i < PlayerPrefs.GetInt(car.name + enginePart)){
				stagesParent.GetChild(i).gameObject.SetActive(true);
			}else{
				stagesParent.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Opens the stage screen for one part. Below stage 5, price is (stage + 1) times the part's
	/// base, so TurboStage at stage 2 costs 3 * 450 = 1350, and CreateGraph receives that part's
	/// own argument. At stage 5, price keeps its previous value, CreateGraph receives 0 and the
	/// price tag is hidden.
	/// </summary>
	public void GoStages(string type){
		carSpecs.visible = true;
		if(type == "TurboStage" && PlayerPrefs.GetInt(car.name + "TurboStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(50));
			price = (PlayerPrefs.GetInt(car.name + "TurboStage") + 1) * 450;
		}
		if(type == "ExhaustStage" && PlayerPrefs.GetInt(car.name + "ExhaustStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(2));
			price = (PlayerPrefs.GetInt(car.name + "ExhaustStage") + 1) * 80;
		}
		if(type == "BlockStage" && PlayerPrefs.GetInt(car.name + "BlockStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(3));
			price = (PlayerPrefs.GetInt(car.name + "BlockStage") + 1) * 110;
		}
		if(type == "HeadStage" && PlayerPrefs.GetInt(car.name + "HeadStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(3));
			price = (PlayerPrefs.GetInt(car.name + "HeadStage") + 1) * 100;
		}
		if(type == "PistonsStage" && PlayerPrefs.GetInt(car.name + "PistonsStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(2));
			price = (PlayerPrefs.GetInt(car.name + "PistonsStage") + 1) * 120;
		}
		if(type == "ECUStage" && PlayerPrefs.GetInt(car.name + "ECUStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(5));
			price = (PlayerPrefs.GetInt(car.name + "ECUStage") + 1) * 200;
		}
		if(type == "IntakeStage" && PlayerPrefs.GetInt(car.name + "IntakeStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(2));
			price = (PlayerPrefs.GetInt(car.name + "IntakeStage") + 1) * 70;
		}
		if(type == "NOSStage" && PlayerPrefs.GetInt(car.name + "NOSStage") < 5){
			StartCoroutine(carSpecs.CreateGraph(40));
			price = (PlayerPrefs.GetInt(car.name + "NOSStage") + 1) * 240;
		}
		// A type with no saved key reads as stage 0, and a type matching none of the checks leaves
		// price unchanged.
		stage = PlayerPrefs.GetInt(car.name + type);
		enginePart = type;
		ResetStages();
		enginestages = true;
		enginemenu = false;
		stagePrice.text = price + "$";
		if(PlayerPrefs.GetInt(car.name + type) >= 5){
			StartCoroutine(carSpecs.CreateGraph(0));
			stagePrice.transform.parent.gameObject.SetActive(false);
		}else{
			stagePrice.transform.parent.gameObject.SetActive(true);
		}
		// NextStage and PrevStage both end here, so SetPower runs after every stage change.
		car.GetComponent<Car>().SetPower();
		Click();
	}
	/// <summary>
	/// Charges price and raises the stage by one, up to 5, after which GoStages recomputes price
	/// for the new stage; with too little cash, only hints[1] is shown.
	/// </summary>
	public void NextStage(){
		if(PlayerPrefs.GetInt(car.name + enginePart) < 5){
			if(PlayerPrefs.GetInt("Cash") >= price){
				PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") - price);
				PlayerPrefs.SetInt(car.name + enginePart, PlayerPrefs.GetInt(car.name + enginePart) + 1);
				ResetStages();
				StartCoroutine(ResetStats());
				stagePrice.text = price + "$";
				Click2();
				GoStages(enginePart);
			}else{
				hints[1].SetActive(true);
			}
		}
	}
	/// <summary>
	/// Lowers the stage by one, down to 0, and returns no cash.
	/// </summary>
	public void PrevStage(){
		if(PlayerPrefs.GetInt(car.name + enginePart) > 0){
			PlayerPrefs.SetInt(car.name + enginePart, PlayerPrefs.GetInt(car.name + enginePart) - 1);
			ResetStages();
			stagePrice.text = price + "$";
			Click();
			GoStages(enginePart);
		}
	}
	/// <summary>
	/// Shows the loading panel and loads the Japan_City scene asynchronously.
	/// </summary>
	public void GoRace(){
		LoadingMenu.SetActive(true);
		Application.LoadLevelAsync("Japan_City");
	}
	/// <summary>
	/// Steps the body shade forward, wrapping from 124 to 0, applies it to the BodyColor material
	/// and the darkened icon, and saves r, g and b under the car name followed by BodyColorR,
	/// BodyColorG and BodyColorB.
	/// </summary>
	public void nextBodyFactoryColor(){
		if(currColor < FactoryColors.Length-1){
			currColor ++;
			BodyColor.color = FactoryColors[currColor];
			colorIcon.color = BodyColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "BodyColorR", BodyColor.color.r);
			PlayerPrefs.SetFloat(car.name + "BodyColorG", BodyColor.color.g);
			PlayerPrefs.SetFloat(car.name + "BodyColorB", BodyColor.color.b);
			Click();
		}else{
			currColor = 0;
			BodyColor.color = FactoryColors[currColor];
			colorIcon.color = BodyColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "BodyColorR", BodyColor.color.r);
			PlayerPrefs.SetFloat(car.name + "BodyColorG", BodyColor.color.g);
			PlayerPrefs.SetFloat(car.name + "BodyColorB", BodyColor.color.b);
			Click();
		}
	}
	/// <summary>
	/// Rim counterpart of nextBodyFactoryColor, using rimscurrColor, RimsColor and the RimsColor
	/// keys.
	/// </summary>
	public void nextRimsFactoryColor(){
		if(rimscurrColor < FactoryColors.Length-1){
			rimscurrColor ++;
			RimsColor.color = FactoryColors[rimscurrColor];
			rimscolorIcon.color = RimsColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "RimsColorR", RimsColor.color.r);
			PlayerPrefs.SetFloat(car.name + "RimsColorG", RimsColor.color.g);
			PlayerPrefs.SetFloat(car.name + "RimsColorB", RimsColor.color.b);
			Click();
		}else{
			rimscurrColor = 0;
			RimsColor.color = FactoryColors[rimscurrColor];
			rimscolorIcon.color = RimsColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "RimsColorR", RimsColor.color.r);
			PlayerPrefs.SetFloat(car.name + "RimsColorG", RimsColor.color.g);
			PlayerPrefs.SetFloat(car.name + "RimsColorB", RimsColor.color.b);
			Click();
		}
	}
	/// <summary>
	/// Steps the body shade backward, wrapping from 0 to 124.
	/// </summary>
	public void prevBodyFactoryColor(){
		if(currColor > 0){
			currColor --;
			BodyColor.color = FactoryColors[currColor];
			colorIcon.color = BodyColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "BodyColorR", BodyColor.color.r);
			PlayerPrefs.SetFloat(car.name + "BodyColorG", BodyColor.color.g);
			PlayerPrefs.SetFloat(car.name + "BodyColorB", BodyColor.color.b);
			Click();
		}else{
			currColor = FactoryColors.Length-1;
			BodyColor.color = FactoryColors[currColor];
			colorIcon.color = BodyColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "BodyColorR", BodyColor.color.r);
			PlayerPrefs.SetFloat(car.name + "BodyColorG", BodyColor.color.g);
			PlayerPrefs.SetFloat(car.name + "BodyColorB", BodyColor.color.b);
			Click();
		}
	}
	/// <summary>
	/// Rim counterpart of prevBodyFactoryColor.
	/// </summary>
	public void prevRimsFactoryColor(){
		if(rimscurrColor > 0){
			rimscurrColor --;
			RimsColor.color = FactoryColors[rimscurrColor];
			rimscolorIcon.color = RimsColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "RimsColorR", RimsColor.color.r);
			PlayerPrefs.SetFloat(car.name + "RimsColorG", RimsColor.color.g);
			PlayerPrefs.SetFloat(car.name + "RimsColorB", RimsColor.color.b);
			Click();
		}else{
			rimscurrColor = FactoryColors.Length-1;
			RimsColor.color = FactoryColors[rimscurrColor];
			rimscolorIcon.color = RimsColor.color / 1.15f;
			PlayerPrefs.SetFloat(car.name + "RimsColorR", RimsColor.color.r);
			PlayerPrefs.SetFloat(car.name + "RimsColorG", RimsColor.color.g);
			PlayerPrefs.SetFloat(car.name + "RimsColorB", RimsColor.color.b);
			Click();
		}
	}
}
