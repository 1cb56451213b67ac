/*
 * Runs the Garage scene by sending its button messages and checks texts, PlayerPrefs, menu
 * positions and the car on show. Each test starts from Load with empty PlayerPrefs, so a new game
 * opens on the car list at Kumo with 6000 cash; Bought moves a test past that first purchase. Car
 * changes and menu moves take time, so most presses are followed by Wait before results are read.
 */
using UnityEngine;
using Xunit;
using static Play;

public class GarageTests
{
	// A new game whose first car is bought, back on the main menu with the cash given.
	static void Bought(int cash)
	{
		// Buying Kumo takes 5000 of the 6000 start. The cash is then overwritten with the
		// argument, so later purchases see exactly that amount.
		Load("Garage");
		Wait(1);
		Press("BuyNowCar");
		PlayerPrefs.SetInt("Cash", cash);
		Wait(2);
	}

	[Fact]
	public void NewGameGivesCashAndOpensTheCarListOnTheFirstCar()
	{
		Load("Garage");
		Wait(1);
		Assert.Equal(("BANK: 6000$", "CAR: Kumo", "BUY", "5000$"), (Text("Bank"), Text("CarName"), Text("BuyText"), Text("PriceTag/carPrice")));
		Assert.True(GarageScript.carsmenu);
		Assert.NotNull(Find("Canvas/Hint0"));
		Press("HintOK");
		Assert.Null(Find("Canvas/Hint0"));
	}

	[Fact]
	public void NextAndPrevCarBringInTheNeighbourAndDestroyTheOldOne()
	{
		Load("Garage");
		Wait(1);
		Press("NextCar");
		Wait(1);
		Assert.Equal(("CAR: Raiden", "POWER: 280 HP", "BUY", "9000$"), (Text("CarName"), Text("HP"), Text("BuyText"), Text("PriceTag/carPrice")));
		// Only one car is left under Spawn, so the previous one has been destroyed.
		Assert.Equal(1, Find("Spawn").transform.childCount);
		Press("PrevCar");
		Wait(1);
		Assert.Equal("CAR: Kumo", Text("CarName"));
	}

	[Fact]
	public void CarChangesStopAtTheEndsAndWhileACarIsChanging()
	{
		Load("Garage");
		Wait(1);
		Press("PrevCar");
		// PrevCar at the first car leaves i at 0. Next then Prev with no wait leaves i at 1, so
		// the second press is ignored while the change runs. After 1 s, NextCar at Raiden changes
		// nothing.
		Assert.Equal(0, GarageScript.i);
		Press("NextCar");
		Press("PrevCar");
		Assert.Equal(1, GarageScript.i);
		Wait(1);
		Press("NextCar");
		Assert.Equal(1, GarageScript.i);
		Assert.Equal("Raiden", GarageScript.car.name);
	}

	[Fact]
	public void BuyingTakesTheCashAndAnOwnedCarIsJustSelected()
	{
		Load("Garage");
		Wait(1);
		Press("BuyNowCar");
		// 6000 - 5000 leaves 1000. Buying also marks Kumo owned with 1, makes it the current car
		// and returns to the main menu.
		Assert.Equal((1000, 1, "Kumo"), (Cash, PlayerPrefs.GetInt("Kumo"), PlayerPrefs.GetString("CurrentCar")));
		Assert.True(GarageScript.mainmenu);
		// Marking Raiden owned by hand turns its button into SELECT. Pressing it changes the
		// current car without taking any cash.
		PlayerPrefs.SetInt("Raiden", 1);
		Press("GoCars");
		Press("NextCar");
		Wait(1);
		Assert.Equal("SELECT", Text("BuyText"));
		Press("BuyNowCar");
		Assert.Equal((1000, "Raiden"), (Cash, PlayerPrefs.GetString("CurrentCar")));
	}

	[Fact]
	public void BuyingWithTooLittleCashShowsHintOneAndChangesNothing()
	{
		Load("Garage");
		Wait(1);
		Press("NextCar");
		Wait(1);
		Press("BuyNowCar");
		Assert.NotNull(Find("Canvas/Hint1"));
		// Raiden's 9000 is above the 6000 bank, so Hint1 appears and the cash, ownership and the
		// empty current car stay as they were.
		Assert.Equal((6000, 0, ""), (Cash, PlayerPrefs.GetInt("Raiden"), PlayerPrefs.GetString("CurrentCar")));
	}

	[Fact]
	public void MenusSlideAndBackFromTheCarListPutsTheCurrentCarBack()
	{
		Bought(0);
		// Positions are rounded to whole units before comparing, so a sliding menu only has to be
		// within half a unit of its target after the wait.
		Assert.Equal((-140, 20, -2), (Mathf.RoundToInt(GarageScript.MenuBar.anchoredPosition.y), Mathf.RoundToInt(GarageScript.BackButton.anchoredPosition.y), Mathf.RoundToInt(Camera.main.transform.localPosition.z)));
		Press("GoTuning");
		Wait(2);
		Assert.Equal((-205, 0, -20), (Mathf.RoundToInt(GarageScript.MenuBar.anchoredPosition.y), Mathf.RoundToInt(GarageScript.TuningMenu.anchoredPosition.y), Mathf.RoundToInt(GarageScript.BackButton.anchoredPosition.y)));
		Press("GoEngine");
		Wait(2);
		Assert.Equal((-260, 0), (Mathf.RoundToInt(GarageScript.TuningMenu.anchoredPosition.y), Mathf.RoundToInt(GarageScript.EngineMenu.anchoredPosition.y)));
		// Two Backs return from the engine menu to the main menu. After GoCars, NextCar and Back,
		// the shown car must be Kumo, the current car, again.
		Press("Back");
		Press("Back");
		Press("GoCars");
		Press("NextCar");
		Wait(2);
		Assert.Equal((-140, 0), (Mathf.RoundToInt(GarageScript.CarsBar.anchoredPosition.y), Mathf.RoundToInt(Camera.main.transform.localPosition.z)));
		Press("Back");
		Wait(1);
		Assert.True(GarageScript.mainmenu);
		Assert.Equal("Kumo", GarageScript.car.name);
	}

	[Fact]
	public void NextStageBuysAStageAndRaisesThePower()
	{
		Bought(2000);
		Press("GoStages", "TurboStage");
		Assert.Equal("450$", Text("StagePriceTag/stagePrice"));
		Press("NextStage");
		Wait(1);
		// 2000 - 450 leaves 1550. Turbo stage 1 adds 50 to Kumo's 130 HP, giving 180, and the next
		// stage costs 900.
		Assert.Equal((1550, 1, "900$", "POWER: 180 HP"), (Cash, PlayerPrefs.GetInt("KumoTurboStage"), Text("StagePriceTag/stagePrice"), Text("HP")));
		Assert.True(GarageScript.car.GetComponent<Car>().Turbo);
		Assert.NotNull(Find("Canvas/Stages/Stage1"));
		// PrevStage lowers the saved stage back to 0 and removes the Stage1 marker.
		Press("PrevStage");
		Assert.Equal(0, PlayerPrefs.GetInt("KumoTurboStage"));
		Assert.Null(Find("Canvas/Stages/Stage1"));
	}

	[Theory]
	[InlineData("NextStage", 5, 9999, false)]
	[InlineData("NextStage", 0, 100, true)]
	[InlineData("PrevStage", 0, 9999, false)]
	public void StagesStayBetweenZeroAndFiveAndCostCash(string method, int stage, int cash, bool hint)
	{
		Bought(cash);
		PlayerPrefs.SetInt("KumoECUStage", stage);
		Press("GoStages", "ECUStage");
		Press(method);
		// Every row expects stage and cash unchanged. NextStage at 5 stays at 5, NextStage with
		// only 100 cash shows Hint1, and PrevStage at 0 stays at 0.
		Assert.Equal((stage, cash, hint), (PlayerPrefs.GetInt("KumoECUStage"), Cash, Find("Canvas/Hint1") != null));
	}

	[Fact]
	public void PaintIsSavedForTheCarAndShowsWhenItSpawnsAgain()
	{
		Bought(0);
		Assert.Equal(new Color(1, 1, 1), GarageScript.RimsColor.color);
		Press("nextBodyFactoryColor");
		Press("prevRimsFactoryColor");
		// One step along each factory list makes the body 0.8 on every channel and gives the rims
		// a blue of 0.4. Both are saved under Kumo-prefixed keys.
		Assert.Equal((0.8f, 0.8f, 0.4f), (PlayerPrefs.GetFloat("KumoBodyColorR"), GarageScript.BodyColor.color.b, PlayerPrefs.GetFloat("KumoRimsColorB")));
		// The garage colours are set to black before the city loads, so matching values on the
		// spawned car must come from the saved PlayerPrefs.
		GarageScript.RimsColor.color = GarageScript.BodyColor.color = new Color(0, 0, 0);
		Application.LoadLevelAsync("Japan_City");
		Wait(0.2f);
		Assert.Equal((new Color(0.8f, 0.8f, 0.8f), new Color(0.8f, 0.8f, 0.4f)), (Player.BodyColor.color, Player.RimsColor.color));
	}

	[Theory]
	[InlineData("nextBodyFactoryColor", 124, 0)]
	[InlineData("prevBodyFactoryColor", 0, 124)]
	[InlineData("nextRimsFactoryColor", 124, 0)]
	[InlineData("prevRimsFactoryColor", 0, 124)]
	public void FactoryColoursWrapAtBothEnds(string method, int from, int to)
	{
		Bought(0);
		// Both indices are set, so whichever list the method steps starts at the given end. 124 is
		// the last factory colour, and stepping past either end wraps to the other.
		GarageScript.currColor = GarageScript.rimscurrColor = from;
		Press(method);
		Assert.Equal(to, method.Contains("Rims") ? GarageScript.rimscurrColor : GarageScript.currColor);
	}

	[Fact]
	public void SpecsShowTheCarAndDrawItsCurves()
	{
		Load("Garage");
		Wait(2);
		Assert.Equal(("Kumo", "1987", "Engine: K16 1.6 I4", "130hp", "156Nm"), (Text("CarSpecs/SpecName"), Text("CarSpecs/SpecYear"), Text("CarSpecs/SpecEngine"), Text("CarSpecs/SpecPower"), Text("CarSpecs/SpecTorque")));
		var graph = Find("Canvas/CarSpecs/Graph").transform;
		// The graph starts with 174 children, and after TurboStage it holds 348, twice as many.
		Assert.Equal(174, graph.childCount);
		Press("GoStages", "TurboStage");
		Wait(2);
		Assert.Equal(("+50", "+60", 348), (Text("CarSpecs/PowerUp"), Text("CarSpecs/TorqueUp"), graph.childCount));
	}

	[Fact]
	public void TheCarTurnsOnItsOwnAndFollowsADragInTheMiddle()
	{
		Load("Garage");
		Wait(1);
		var car = GarageScript.car.transform;
		float yaw = car.localEulerAngles.y;
		Wait(1);
		// With no touch, the car turns by 15 degrees in 1 s, wrapped into 0 to 360.
		Assert.Equal((yaw + 15) % 360, car.localEulerAngles.y, 1);
		// A 16-pixel drag on x at y 300 is expected to turn the car back 100 degrees over the next
		// second, on top of its own 15.
		Input.touches = new[] { new Touch { position = new Vector2(0, 300), deltaPosition = new Vector2(16, 0) } };
		Wait(1);
		Assert.Equal((yaw + 15 - 100 + 360) % 360, car.localEulerAngles.y, 1);
	}

	[Fact]
	public void GoRaceShowsLoadingAndPutsTheCurrentCarIntoTheCity()
	{
		// The before action runs after PlayerPrefs are cleared, so Raiden is the current car
		// without being bought.
		Load("Garage", before: () => PlayerPrefs.SetString("CurrentCar", "Raiden"));
		Wait(1);
		Press("GoRace");
		Assert.NotNull(Find("Canvas/Loading"));
		// Loading is shown straight after GoRace, and 0.2 s later the city runs with the player
		// car named Raiden.
		Wait(0.2f);
		Assert.Equal(("Japan_City", "Raiden"), (Application.loadedLevelName, Player.name));
	}
}
