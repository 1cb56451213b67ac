/*
 * Plays the city and prize scenes frame by frame through the Play helpers. The tests assert on
 * shown text, components and PlayerPrefs to check the player car, dash, scoring, cameras, traffic,
 * spawners and scenery. Most tests start with City, which wipes PlayerPrefs, clears input and runs
 * the scene for 0.2 s. Slide sets the car's velocity directly rather than driving it up to speed,
 * and Wait advances time at 50 frames a second. Traffic builds a car on a route of its own, so
 * steering and waypoint rules can be tested apart from the scene's Route.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class CityTests
{
	/// <summary>
	/// Wait turns 0.2 s into 10 frames. The before action runs after PlayerPrefs are cleared and
	/// before the scene loads, so any stage it saves is already there when the car spawns.
	/// </summary>
	static void City(System.Action before = null)
	{
		Load("Japan_City", before: before);
		Wait(0.2f);
	}

	/// <summary>
	/// Velocity is given in the car's own frame, x sideways and z along its heading, and turned
	/// into world space by its rotation. With an identity rotation, Slide(25, 30) gives a world
	/// velocity of (25, 0, 30). The speeds checked on the dash read 1.6 times this size, which is
	/// why several tests divide by 1.6.
	/// </summary>
	static void Slide(float x, float z) => Player.GetComponent<Rigidbody>().velocity = Player.transform.rotation * new Vector3(x, 0, z);
	/// <summary>
	/// Looked up again on every use, so it always refers to the scoring object of the scene loaded
	/// at that moment.
	/// </summary>
	static Scoring Scoring => Get<Scoring>("Canvas/Scoring");

	[Fact]
	public void KeysDriveShiftBrakeAndReverse()
	{
		City();
		var car = Player;
		Assert.True(car.HeadLights.activeSelf);
		Input.SetKey(KeyCode.LeftShift, true);
		Wait(0.32f);
		Assert.Equal(1, car.G);
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetKey(KeyCode.UpArrow, true);
		Input.SetAxis("Horizontal", 1);
		Wait(4);
		Assert.True(car.Speed > 30 && car.G > 0 && car.RL.motorTorque > 0 && car.FL.steerAngle > 0);
		Input.SetKey(KeyCode.UpArrow, false);
		Input.SetKey(KeyCode.DownArrow, true);
		Wait(0.1f);
		Assert.True(car.BrakeLight.activeSelf && car.FL.brakeTorque > 0 && car.RL.brakeTorque > 0);
		// After a further 2 s of DownArrow the car is expected to roll backwards, with negative
		// localVel.z, R set and the brake light off again.
		Wait(2);
		Assert.True(car.R && car.localVel.z < 0 && !car.BrakeLight.activeSelf);
	}

	[Theory]
	[InlineData("TurboStage", 50, true)]
	[InlineData("ExhaustStage", 2, false)]
	[InlineData("BlockStage", 3, false)]
	[InlineData("HeadStage", 3, false)]
	[InlineData("PistonsStage", 2, false)]
	[InlineData("ECUStage", 5, false)]
	[InlineData("IntakeStage", 2, false)]
	[InlineData("NOSStage", 0, false)]
	public void EachStageAddsItsPowerAndTheGearsFollowThePower(string part, int gain, bool turbo)
	{
		// The stage is saved at level 2, so each row's gain counts twice. TurboStage's 50 gives
		// 130 + 100 = 230 and turns Turbo on, while NOSStage's 0 leaves 130.
		City(() => PlayerPrefs.SetInt("Kumo" + part, 2));
		float power = 130 + 2 * gain;
		Assert.Equal((power, turbo), (Player.EnginePower, Player.Turbo));
		// Expected Gears[4] for power 130 is (90 + 43.333) * 1.15 + 20 = 173.333, and for 230 it
		// is (90 + 76.667) * 1.15 + 20 = 211.667, compared to three decimals.
		Assert.Equal((90 + power / 3) * (0.23f * 5) + 20, Player.Gears[4], 3);
	}

	[Theory]
	[InlineData(0, 1 / 1.39f, 1)]
	[InlineData(1, 1 / 1.41f, 1)]
	[InlineData(1, 1 / 2.59f, 1)]
	[InlineData(1, 1 / 2.61f, 0)]
	public void GearsShiftUpAtAFifthOver1Point4AndDownAt2Point6(int gear, float share, int after)
	{
		City();
		Player.G = gear;
		// Dividing by 1.6 makes the shown speed Gears[gear] * share. Row (0, 1/1.39) is just above
		// Gears[0]/1.4 and expects 1. The gear-1 rows keep 1 down to Gears[1]/2.59 and expect 0 at
		// Gears[1]/2.61, just below Gears[1]/2.6.
		Slide(0, Player.Gears[gear] * share / 1.6f);
		Wait(0.4f);
		Assert.Equal(after, Player.G);
	}

	[Fact]
	public void TurboWhistlesBlowsOffAndBackfiresAtTheLimiter()
	{
		City(() => PlayerPrefs.SetInt("KumoTurboStage", 1));
		var car = Player;
		(car.G, car.transform.position) = (4, new Vector3(0, 0, 300));
		// Setting G to 4 and pushing the car forward at 100 puts it at high revs at once, so 2 s
		// of throttle is enough for the backfire and turbo checks.
		Slide(0, 100);
		Input.SetKey(KeyCode.UpArrow, true);
		Wait(2);
		Assert.True(car.BackFireSound.isPlaying && car.TurboWhistle.volume > 0.5f && car.TurboWhistle.pitch > 0.3f);
		// Stopped by hand, so the isPlaying check after the throttle is released passes only if
		// lifting off starts BOV again within two frames.
		car.BOV.Stop();
		Input.SetKey(KeyCode.UpArrow, false);
		Wait(0.04f);
		Assert.True(car.BOV.isPlaying);
	}

	[Fact]
	public void TouchButtonsDriveAndPauseAndGoBackToTheGarage()
	{
		City();
		// T stays held for the rest of the test, and by the first assertion TouchControls is
		// expected to be true.
		Input.SetKey(KeyCode.T, true);
		Press("SetGas", "true", "Canvas/Touch");
		// A device tilt of 0.5 on x, with gas held through the touch panel, is expected to give a
		// positive Angle and full engine volume after 1 s.
		Input.acceleration = new Vector3(0.5f, 0, 0);
		Wait(1);
		Assert.True(Player.TouchControls && Player.Speed > 0 && Player.Angle > 0 && Player.EngineSound.volume == 1);
		// NotEqual with precision 1 passes as long as boost, rounded to one decimal, is not 90.0.
		Assert.NotEqual(90, Get<Dash>("Canvas/Dash").boost, 1);
		Press("SetEbrake", "true", "Canvas/Touch");
		Wait(0.1f);
		Assert.Equal(30000, Player.RL.brakeTorque);
		Press("SetPause", null, "Canvas/Touch");
		Assert.NotNull(Find("Canvas/PauseMenu"));
		Press("SetPause", null, "Canvas/Touch");
		Assert.Null(Find("Canvas/PauseMenu"));
		Press("BackToGarage", null, "Canvas/Touch");
		Assert.NotNull(Find("Canvas/Loading"));
		// BackToGarage first shows only the Loading object, and the Garage scene is expected after
		// one more frame.
		Application.Frame();
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void CamerasSwitchSwingWithTheSlideLookBackAndShake()
	{
		City();
		var car = Player;
		var chase = Camera.main.gameObject;
		Input.SetKey(KeyCode.V, true);
		// One frame with V held is expected to switch from the chase camera to CameraFPS's first
		// child. The ChangeCam press that follows brings the chase camera back without any frame
		// passing.
		Application.Frame();
		Assert.True(!chase.activeSelf && car.CameraFPS.GetChild(0).gameObject.activeSelf);
		Press("ChangeCam", null, "Canvas/Touch");
		Assert.True(chase.activeSelf);
		Slide(5, 10);
		Wait(0.1f);
		// Expected yaw is computed from the velocity at the moment of the check. Were it still (5,
		// 0, 10), that is 5 / 11 * 30 ≈ 13.64 degrees.
		Assert.Equal(car.localVel.x / (1 + car.localVel.z) * 30, car.Cam.transform.localEulerAngles.y, 2);
		Assert.NotEqual(0, car.Interior.transform.Find("SteeringWheel").localEulerAngles.z);
		Slide(0, -5);
		Wait(0.04f);
		// Moving backwards at 5 is expected to turn the camera to look behind, at a yaw of 180.
		Assert.Equal(180, car.Cam.transform.localEulerAngles.y, 2);
		var angles = chase.transform.localEulerAngles;
		// No frame passes after ShakeCam, so the chase camera's angles must change inside the
		// SendMessage call itself.
		car.gameObject.SendMessage("ShakeCam", 5);
		Assert.NotEqual(angles, chase.transform.localEulerAngles);
	}

	[Fact]
	public void DashFollowsRevsAndLightsAtTheLimiter()
	{
		City();
		var dash = Get<Dash>("Canvas/Dash");
		Assert.Equal("000", Text("Dash/Speed"));
		Player.G = 4;
		// G at 4, a forward slide of 100 and throttle are expected to bring the revs above 0.9
		// within 0.5 s, lighting the LED and putting brake torque on RL.
		Slide(0, 100);
		Input.SetKey(KeyCode.UpArrow, true);
		Wait(0.5f);
		Assert.True(dash.rpm > 0.9f && dash.rpm_led.activeSelf && Player.RL.brakeTorque > 0);
		// Needle angle falls linearly over 252 degrees from 126. For example, rpm 0.9 gives (360 +
		// 126 - 226.8) % 360 = 259.2, and rpm 1 gives 234.
		Assert.Equal((360 + 126 - dash.rpm * 252) % 360, dash.rpm_pointer.localEulerAngles.z, 1);
	}

	[Theory]
	[InlineData(7, "007")]
	[InlineData(42, "042")]
	[InlineData(123, "123")]
	public void DashShowsTheSpeedAsThreeDigits(float speed, string shown)
	{
		City();
		// Dividing by 1.6 makes the displayed value equal speed, and the text is zero-padded to
		// three digits, so 7 shows as 007.
		Slide(0, speed / 1.6f);
		Wait(0.04f);
		Assert.Equal(shown, Text("Dash/Speed"));
	}

	[Fact]
	public void DriftPointsGoToTheBankThreeSecondsLaterAndACrashLosesThem()
	{
		City();
		// The slide is about √1525 ≈ 39.05 in size, or about 62.5 shown speed, and after 1 s at
		// least 100 drift points are expected.
		Slide(25, 30);
		Wait(1);
		int points = Scoring.nowScore;
		Assert.True(points >= 100 && Scoring.drifting);
		Assert.Equal($"{points} p", Text("NowScore"));
		// Runs up to 500 frames (10 s) for the drift to end; the points are not yet banked on that
		// frame.
		for (int i = 0; i < 500 && Scoring.drifting; i++) Application.Frame();
		Assert.Equal(0, Cash);
		Application.Frame();
		// One frame later Cash equals points / 100 in integer division, so 250 points give 2, and
		// the live score is back to 0.
		Assert.Equal((points / 100, 0), (Cash, Scoring.nowScore));
		(Player.transform.position, Player.transform.rotation) = (new Vector3(-7, 0, 50), Quaternion.identity);
		// The car is placed at x -7 facing +z, so Slide(-25, 30) drifts it left into the object
		// named rail.
		Slide(-25, 30);
		// Reads the score before each frame until a child (one spark, as the rail test expects)
		// appears under rail, for at most 50 frames. Points therefore holds the score from just
		// before the hit.
		for (int i = 0; i < 50 && Find("rail").transform.childCount == 0; i++, Application.Frame()) points = Scoring.nowScore;
		Assert.True(points > 0 && Scoring.nowScore == 0);
	}

	[Theory]
	[InlineData(140, 1)]
	[InlineData(155, 2)]
	public void TheComboGrowsAfter150DriftingSteps(int steps, int combo)
	{
		City();
		for (int i = 0; i < steps; i++)
		{
			// Sends Drifting with 10 each frame. After 140 such steps combo is expected to be 1,
			// and after 155 it is 2.
			Scoring.gameObject.SendMessage("Drifting", 10);
			Application.Frame();
		}
		Assert.Equal(combo, Scoring.combo);
	}

	[Theory]
	[InlineData(12, 25, true, true)]
	[InlineData(8, 15, true, false)]
	[InlineData(12, 25, false, false)]
	public void DriftPointsNeedSpeed30AndBothRearWheelsDown(float side, float along, bool grounded, bool scores)
	{
		City();
		// Raising RL's collider one unit in its parent's frame lifts that rear wheel off the
		// ground, so no points are expected even at drift speed.
		if (!grounded) Player.transform.Find("RL/Collider").localPosition = new Vector3(0, 1, 0);
		// Shown speed is the slide's size times 1.6. (12, 25) gives √769 ≈ 27.73, about 44.4 and
		// above 30, while (8, 15) gives 17, which is 27.2 and below 30.
		Slide(side, along);
		Wait(0.1f);
		Assert.Equal(scores, Scoring.nowScore > 0);
	}

	[Theory]
	[InlineData(0, 3.8f / 1.2f, 1f, "skid")]
	[InlineData(-20, 2.8f / 1.6f, 0.4f, "grass")]
	[InlineData(20, 2.8f / 1.6f, 0.9f, "grass")]
	public void SurfacesGiveGripSmokeColourAndSound(float x, float grip, float red, string clip)
	{
		City();
		// x picks the surface. x 0 is expected to give the skid clip, a grip of 3.8/1.2 ≈ 3.17 and
		// a red of 1, while x -20 and 20 give grass, a grip of 1.75 and reds of 0.4 and 0.9.
		Player.transform.position = new Vector3(x, 0, 0);
		Wait(0.04f);
		var smoke = Player.transform.Find("RL/Collider/Smoke");
		Assert.Equal((grip, red, clip, 0), (Player.RL.sidewaysFriction.stiffness, smoke.GetComponent<ParticleSystem>().startColor.r, smoke.GetComponent<AudioSource>().clip.name, smoke.GetComponent<ParticleSystem>().particleCount));
		// While standing still there must be no smoke particles. The slide of (10, 10) must then
		// start smoke, with sound louder than 0.3, within 0.1 s.
		Slide(10, 10);
		Wait(0.1f);
		Assert.True(smoke.GetComponent<ParticleSystem>().particleCount > 0 && smoke.GetComponent<AudioSource>().volume > 0.3f);
	}

	// A traffic car at the given place, with a route of its own.
	static trafficCar Traffic(Vector3 at, params Vector3[] route)
	{
		// One Point child is made per vector, in order, and they are placed afterwards, so
		// GetChild(i) sits at route[i].
		var way = new GameObject("TestRoute").transform;
		foreach (var point in route) new GameObject("Point").transform.SetParent(way);
		for (int i = 0; i < route.Length; i++) way.GetChild(i).position = route[i];
		// Spawned from the Traffic resource with an identity rotation, so it faces +z. Way is
		// replaced by the test route just after.
		var car = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Traffic"), at, Quaternion.identity).GetComponent<trafficCar>();
		car.Way = way;
		return car;
	}

	[Fact]
	public void SpawnersPutTrafficOnTheRouteThatDrivesAlongIt()
	{
		City();
		var spawner = Get<TrafficSpawner>("Route/Waypoint10");
		// Waits up to 100 frames (2 s) for the spawner at Route/Waypoint10 to produce its car.
		for (int i = 0; i < 100 && !spawner.spawned; i++) Application.Frame();
		var car = spawner.car.GetComponent<trafficCar>();
		// The spawned car is expected on the scene's Route with c at 10 and step at -1.
		Assert.Equal((Find("Route").transform, 10, -1), (car.Way, car.c, car.step));
		Wait(2.9f);
		Assert.True(spawner.spawned);
		// spawned is still true 2.9 s after it was first seen and false by 3.1 s, so it resets
		// between those two times.
		Wait(0.2f);
		Assert.False(spawner.spawned);
		Wait(10);
		// After 10 s more, c is expected below 10, the car below z 900 and its speed no more than
		// maxSpeed + 1.
		Assert.True(car.c < 10 && car.transform.position.z < 900 && car.speed <= car.maxSpeed + 1);
	}

	[Theory]
	[InlineData(30, 30)]
	[InlineData(80, 55)]
	[InlineData(120, 30)]
	[InlineData(180, 55)]
	[InlineData(340, -20)]
	public void TrafficSteersFromTheBearingOfItsWaypoint(float bearing, float angle)
	{
		City();
		var at = new Vector3(5, 0.05f, 500);
		// The single waypoint lies 50 units from the car at the given bearing, turned from +z
		// about y. For example, 180 puts it at (5, 0.05, 450).
		var car = Traffic(at, at + Quaternion.Euler(0, bearing, 0) * new Vector3(0, 0, 50));
		Application.Frame();
		Assert.Equal(angle, car.FL.steerAngle, 2);
	}

	[Theory]
	[InlineData(1, 0, 4, 1)]
	[InlineData(1, 0, 12, 0)]
	[InlineData(1, 2, 4, 0)]
	[InlineData(-1, 0, 12, 2)]
	[InlineData(-1, 2, 4, 1)]
	public void TrafficTakesTheNextWaypointWithinHalfItsSpeedAndWrapsRound(int step, int c, float distance, int next)
	{
		City();
		var route = new[] { new Vector3(5, 0.05f, 600), new Vector3(5, 0.05f, 700), new Vector3(5, 0.05f, 800) };
		// The car starts distance units short of route[c] along z and moves at 10, so half its
		// speed is 5. With step 1 it moves on at 4 away, stays at 12 away, and wraps from index 2
		// to 0. With step -1, index 2 at 4 away gives 1.
		var car = Traffic(route[c] - new Vector3(0, 0, distance), route);
		(car.step, car.c) = (step, c);
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
		Application.Frame();
		Assert.Equal(next, car.c);
	}

	[Theory]
	[InlineData(15, 4000, 0)]
	[InlineData(10, 0, -3000)]
	public void BlockedTrafficBrakesAboveSpeed20AndBacksOffBelow(float velocity, float brake, float motor)
	{
		City();
		var car = Traffic(new Vector3(5, 0.05f, 600), new Vector3(5, 0.05f, 700));
		// The player's car is placed 8 units ahead of the traffic car. At 15 the traffic car is
		// expected to brake with 4000 and no motor; at 10 it should reverse with -3000 motor
		// torque and no brake.
		Player.transform.position = new Vector3(5, 0, 608);
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, velocity);
		Application.Frame();
		Assert.Equal((brake, motor), (car.FL.brakeTorque, car.FL.motorTorque));
	}

	[Theory]
	[InlineData(1099, true)]
	[InlineData(1101, false)]
	public void TrafficIsGoneMoreThan1100FromThePlayer(float distance, bool kept)
	{
		City();
		// Only the car's z differs between rows. After two frames it must compare equal to null at
		// 1101 and still exist at 1099.
		var car = Traffic(new Vector3(0, 0.05f, distance), new Vector3(0, 0.05f, 1300));
		Wait(0.04f);
		Assert.Equal(kept, car != null);
	}

	[Theory]
	[InlineData(0, false, true)]
	[InlineData(210, false, false)]
	[InlineData(-200, false, false)]
	[InlineData(0, true, false)]
	public void SpawnersNeedThePlayer800To1050AwayAndNothingAbove(float playerZ, bool blocked, bool spawns)
	{
		// Loads without City's 0.2 s wait, so the player is moved after only the first frame.
		Load("Japan_City");
		Application.Frame();
		Player.transform.position = new Vector3(0, 0, playerZ);
		if (blocked)
		{
			// The crate's box spans x 4.5 to 5.5, y 0 to 1 and z 899.5 to 1000.5.
			var crate = new GameObject("Crate").AddComponent<BoxCollider>();
			(crate.transform.position, crate.size) = (new Vector3(5, 0.5f, 950), new Vector3(1, 1, 101));
		}
		Wait(1);
		// A spawn counts as the TrafficVan(Clone) object appearing within 1 s.
		Assert.Equal(spawns, Find("TrafficVan(Clone)") != null);
	}

	[Fact]
	public void ParkingSpotsSometimesHoldAStillCarWithItsCameraOff()
	{
		City();
		// Checks the spots Parking0 to Parking4; with the seed 1 that Load sets, exactly one of
		// them holds a car.
		var parked = Enumerable.Range(0, 5).Select(i => Get<ParkingLotSpawn>("Parking" + i).car).Where(c => c != null).ToList();
		Assert.Single(parked);
		Assert.True(!parked[0].GetComponent<Car>().enabled && !parked[0].transform.Find("CAM").gameObject.activeSelf);
		// The car that MapSpawn holds must be the very object tagged Player.
		Assert.Same(Get<MapSpawn>("MapSpawn").car, Player.gameObject);
	}

	[Fact]
	public void HeliSpinsItsRotorAndFliesFasterWhenThePlayerIsFaster()
	{
		City();
		var heli = Find("heli").transform;
		// Measures how far the heli moves over the next second.
		float Flight()
		{
			var from = heli.position;
			Wait(1);
			return Vector3.Distance(from, heli.position);
		}
		var rotor = Find("heli/wings").transform.localEulerAngles.y;
		float slow = Flight();
		Assert.NotEqual(rotor, Find("heli/wings").transform.localEulerAngles.y);
		Slide(0, 40);
		// A forward slide of 40 reads as 64 speed, so the next second's flight is expected to be 1
		// + 64/200 = 1.32 times the first, compared at one decimal.
		Assert.Equal(1 + 64 / 200f, Flight() / slow, 1);
	}

	[Fact]
	public void DrivingIntoTheCheckpointLoadsItsScene()
	{
		City();
		// The checkpoint is expected at a yaw of 5. Driving forward at 50 for 5 s must reach it
		// and load Prize.
		Assert.Equal(5, Find("checkpoint").transform.localEulerAngles.y, 2);
		Slide(0, 50);
		Wait(5);
		Assert.Equal("Prize", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(-20, true)]
	[InlineData(-6, false)]
	public void RailHitsHarderThanSixSparkAndSound(float side, bool spark)
	{
		City();
		// x -8.9 puts the car beside rail. A side slide of -20 is expected to give one spark child
		// and a sound, -6 neither, and any spark is gone 3 s later.
		Player.transform.position = new Vector3(-8.9f, 0, 50);
		Slide(side, 0);
		Wait(0.1f);
		var rail = Find("rail");
		Assert.Equal((spark ? 1 : 0, spark), (rail.transform.childCount, rail.GetComponent<AudioSource>().isPlaying));
		Wait(3);
		Assert.Equal(0, rail.transform.childCount);
	}

	[Fact]
	public void MusicPlaysOneRandomSongAfterAnother()
	{
		City();
		var music = Get<AudioSource>("Music");
		var heard = new HashSet<string>();
		// Samples the clip once a second for 20 s. Music must be playing at every sample, and more
		// than one clip name must be heard.
		for (int i = 0; i < 20; i++)
		{
			Wait(1);
			Assert.True(music.isPlaying);
			heard.Add(music.clip.name);
		}
		Assert.True(heard.Count > 1);
	}

	[Fact]
	public void PrizeBoxesComeInAtTheRightAndTheStripSlowsUntilItStops()
	{
		Load("Prize");
		Wait(0.3f);
		var strip = Get<spinner>("spinner");
		var box = (RectTransform)strip.prizes.GetChild(0);
		Assert.True(strip.prizes.childCount == 1 && box.anchoredPosition.x < 400 && box.anchoredPosition.y == -7.6f);
		float speed = strip.spinSpeed;
		Wait(1);
		Assert.True(strip.spinSpeed < speed && strip.prizes.childCount > 1);
		// After 30 s more the strip must have stopped: spinSpeed at 0 or below and the first box
		// not moving over another second.
		Wait(30);
		float x = box.anchoredPosition.x;
		Wait(1);
		Assert.True(strip.spinSpeed <= 0 && box.anchoredPosition.x == x);
	}
}
