// The scenes and prefabs of the game, built in code as the engine's scene files would hold them.
// Art is a blank placeholder: materials with a colour, clips with a name and a length.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder below is registered by name and run by Frame after every object is cleared, so each
/// scene is built from nothing each time it loads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// There is one shared material per role. Instantiate copies only objects inside the hierarchy,
	/// so every car copy and the Garage point at these same two instances.
	/// </summary>
	static readonly Material Body = new Material { name = "Body" }, Rims = new Material { name = "Rims" };
	/// <summary>
	/// Kept so the Garage and Prize builders can hand these prefab roots to their scripts.
	/// </summary>
	static GameObject graphPoint, prizeBox;

	/// <summary>
	/// Must run before the first load. Resources.Add takes each prefab tree out of the live object
	/// list, so prefabs get no frames, physics or Find and act only through their Instantiate
	/// copies.
	/// </summary>
	public static void Register()
	{
		Application.scenes["Garage"] = GarageScene;
		Application.scenes["Japan_City"] = CityScene;
		Application.scenes["Prize"] = PrizeScene;
		Resources.Add("Cars", CarPrefab("Kumo", 5000, 1987, "K16 1.6 I4", 130, true), CarPrefab("Raiden", 9000, 1998, "R30T 3.0 I6", 280, false));
		Resources.Add("Traffic", TrafficPrefab());
		Resources.Add("FX/Spark", new GameObject("Spark"));
		Resources.Add("FX/Hits", Clip("hit1"), Clip("hit2"));
		graphPoint = Ui("graph_point", null).gameObject;
		graphPoint.AddComponent<Image>();
		prizeBox = Ui("prizeBox", null).gameObject;
		Resources.Add("UI", graphPoint, prizeBox);
	}

	/// <summary>
	/// The default length of one second is how long AudioSource.isPlaying stays true for a
	/// non-looping clip.
	/// </summary>
	static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var g = new GameObject(name);
		// The parent is set before the local position because SetParent keeps the world position;
		// the other way round, the offset would end up as a world position.
		g.transform.SetParent(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	static RectTransform Ui(string name, Transform parent, bool active = true)
	{
		// Passing RectTransform makes the constructor build one as the transform, which is what
		// lets the cast below succeed.
		var g = new GameObject(name, typeof(RectTransform));
		g.transform.SetParent(parent);
		g.SetActive(active);
		return (RectTransform)g.transform;
	}

	static Text Txt(string name, Transform parent, string text = "", bool active = true)
	{
		// Texts made inactive stay out of Program's per-line listing, which finds only active
		// objects, until something activates them.
		var t = Ui(name, parent, active).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	static BoxCollider Box(GameObject g, float cy, float sx, float sy, float sz)
	{
		var box = g.AddComponent<BoxCollider>();
		box.center = new Vector3(0, cy, 0);
		box.size = new Vector3(sx, sy, sz);
		return box;
	}

	static AudioSource Sound(GameObject g, string clip, bool loop = false)
	{
		var s = g.AddComponent<AudioSource>();
		s.clip = Clip(clip);
		s.loop = loop;
		return s;
	}

	static void Wheels(GameObject car)
	{
		// The wheels sit 2.6 apart along z, from -1.3 to 1.3, which Physics.Step takes as the
		// wheelbase when turning the body.
		foreach (var (name, x, z) in new[] { ("FL", -0.8f, 1.3f), ("FR", 0.8f, 1.3f), ("RL", -0.8f, -1.3f), ("RR", 0.8f, -1.3f) })
		{
			var wheel = Go(name, car.transform, x, 0.5f, z);
			// Each WheelCollider sits below the car's Rigidbody, which its attachedRigidbody finds
			// by walking up the parents.
			var collider = Go("Collider", wheel.transform);
			collider.AddComponent<WheelCollider>();
			var smoke = Go("Smoke", collider.transform);
			smoke.AddComponent<ParticleSystem>();
			smoke.AddComponent<AudioSource>();
			Go("Wheel", wheel.transform);
		}
		Sound(Go("EngineSound", car.transform), "engine", true);
		car.AddComponent<Rigidbody>().mass = 1200;
		// The body box runs from 0.6 to 1.4 above the car root, clear of the ground. Wheel rays
		// start at 0.5 and reach 0.6 down to -0.1, below the ground top at 0.
		Box(car, 1, 1.8f, 0.8f, 4);
	}

	static GameObject CarPrefab(string name, int price, int year, string engine, float power, bool interior)
	{
		var g = Go(name);
		// The Player tag is how Program's velocity command finds the car once a copy is in the
		// scene.
		g.tag = "Player";
		var car = g.AddComponent<Car>();
		(car.price, car.year, car.enginename, car.EnginePower) = (price, year, engine, power);
		car.EnginePowerCurve = new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(0.8f, 1), new Keyframe(1, 0.9f));
		car.EngineTorqueCurve = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(0.5f, 1), new Keyframe(1, 0.7f));
		car.Gears = new float[5];
		car.BrakePower = 500;
		(car.Gas, car.Brake, car.EBrake) = (KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Space);
		(car.BodyColor, car.RimsColor) = (Body, Rims);
		(car.OffRev, car.OnRev, car.SkidSound, car.GrassSound) = (Clip("off_rev"), Clip("on_rev"), Clip("skid"), Clip("grass"));
		(car.TurboWhistle, car.BOV, car.BackFireSound) = (Sound(g, "whistle", true), Sound(g, "blow_off"), Sound(g, "backfire"));
		car.TurboWhistle.volume = 0;
		car.HeadLights = Go("HeadLights", g.transform, 0, 0.8f, 2, false);
		car.BrakeLight = Go("BrakeLight", g.transform, 0, 0.8f, -2, false);
		car.BackFireObj = Go("BackFire", g.transform, 0, 0.4f, -2.1f, false);
		Go("CAM", g.transform, 0, 1);
		// This camera is tagged MainCamera but inactive, so while it stays off, Camera.main
		// returns the scene's own camera.
		var fpsCamera = Go("Camera", Go("CameraFPS", g.transform, -0.4f, 1.1f, 0).transform, active: false);
		fpsCamera.tag = "MainCamera";
		fpsCamera.AddComponent<Camera>();
		if (interior) Go("SteeringWheel", Go("Interior", g.transform).transform, -0.4f, 1, 0.5f);
		Wheels(g);
		return g;
	}

	static GameObject TrafficPrefab()
	{
		var g = Go("TrafficVan");
		// The van has no Player tag and no Car script; its sensor sits 2.2 ahead of its root.
		g.AddComponent<trafficCar>().frontSensor = Go("Sensor", g.transform, 0, 1, 2.2f).transform;
		Wheels(g);
		return g;
	}

	static void MainCamera()
	{
		var cam = Go("MainCamera", null, 0, 3, -8);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
	}

	static void GarageScene()
	{
		MainCamera();
		var garage = Go("Garage").AddComponent<Garage>();
		garage.Spawn = Go("Spawn").transform;
		(garage.click1, garage.click2) = (Sound(garage.gameObject, "click1"), Sound(garage.gameObject, "click2"));
		var canvas = Ui("Canvas", null);
		garage.LoadingMenu = Txt("Loading", canvas, "LOADING...", false).gameObject;
		garage.hints = new[] { Txt("Hint0", canvas, "Welcome! Choose your first car.", false).gameObject, Txt("Hint1", canvas, "Not enough cash!", false).gameObject };
		(garage.Bank, garage.CarName, garage.HP, garage.BuyText) = (Txt("Bank", canvas), Txt("CarName", canvas), Txt("HP", canvas), Txt("BuyText", canvas));
		garage.carPrice = Txt("carPrice", Ui("PriceTag", canvas));
		garage.stagePrice = Txt("stagePrice", Ui("StagePriceTag", canvas));
		(garage.MenuBar, garage.Stats, garage.CarsBar, garage.EngineStages) = (Ui("MenuBar", canvas), Ui("Stats", canvas), Ui("CarsBar", canvas), Ui("EngineStages", canvas));
		(garage.EngineMenu, garage.TuningMenu, garage.BackButton) = (Ui("EngineMenu", canvas), Ui("TuningMenu", canvas), Ui("BackButton", canvas));
		garage.colorIcon = Ui("colorIcon", canvas).gameObject.AddComponent<Image>();
		garage.rimscolorIcon = Ui("rimscolorIcon", canvas).gameObject.AddComponent<Image>();
		garage.stagesParent = Ui("Stages", canvas);
		for (int i = 1; i <= 5; i++) Ui("Stage" + i, garage.stagesParent, false);
		(garage.BodyColor, garage.RimsColor) = (Body, Rims);
		var specs = garage.carSpecs = Ui("CarSpecs", canvas).gameObject.AddComponent<CarSpecs>();
		(specs.CarName, specs.CarYear, specs.CarEngine) = (Txt("SpecName", specs.transform), Txt("SpecYear", specs.transform), Txt("SpecEngine", specs.transform));
		(specs.CarPower, specs.CarTorque) = (Txt("SpecPower", specs.transform), Txt("SpecTorque", specs.transform));
		(specs.CarPowerUp, specs.CarTorqueUp) = (Txt("PowerUp", specs.transform), Txt("TorqueUp", specs.transform));
		specs.Graph = Ui("Graph", specs.transform).gameObject;
		specs.graph_point = graphPoint;
		specs.garageScript = garage;
	}

	static void CityScene()
	{
		MainCamera();
		// Three ground strips have their tops at y 0 and run from z -100 to 1300: road from x -10
		// to 10, grass from -210 to -10, and sand from 10 to 210. The tag names the surface that a
		// wheel's ground hit lands on.
		foreach (var (surface, x, width) in new[] { ("road", 0, 20), ("grass", -110, 200), ("sand", 110, 200) })
		{
			var ground = Go(surface, null, x, -0.5f, 600);
			ground.tag = surface;
			Box(ground, 0, width, 1, 1400);
		}
		Go("MapSpawn").AddComponent<MapSpawn>();

		var canvas = Ui("Canvas", null);
		var scoring = Ui("Scoring", canvas).gameObject.AddComponent<Scoring>();
		scoring.gameObject.tag = "Scoring";
		(scoring.ScoreText, scoring.NowScoreText, scoring.ComboText) = (Txt("Score", canvas), Txt("NowScore", canvas), Txt("Combo", canvas));
		scoring.DriftingTab = Ui("DriftingTab", canvas);
		scoring.PointSound = Sound(scoring.gameObject, "point");
		var dash = Ui("Dash", canvas).gameObject.AddComponent<Dash>();
		(dash.rpm_pointer, dash.boost_pointer, dash.rpm_led) = (Ui("rpm_pointer", dash.transform), Ui("boost_pointer", dash.transform), Ui("rpm_led", dash.transform).gameObject);
		dash.speedText = Txt("Speed", dash.transform);
		var touch = Ui("Touch", canvas).gameObject.AddComponent<TouchControl>();
		touch.PauseMenu = Txt("PauseMenu", canvas, "PAUSED", false).gameObject;
		touch.LoadingMenu = Txt("Loading", canvas, "LOADING...", false).gameObject;

		var route = Go("Route").transform;
		// Thirteen waypoints sit at x 5, every 100 along z from 0 to 1200; numbers 9 and 10 also
		// get a TrafficSpawner with step -1.
		for (int i = 0; i <= 12; i++)
		{
			var point = Go("Waypoint" + i, route, 5, 0.05f, i * 100);
			if (i == 9 || i == 10) point.AddComponent<TrafficSpawner>().step = -1;
		}
		for (int i = 0; i < 5; i++) Go("Parking" + i, null, 15, 0, 30 + i * 15).AddComponent<ParkingLotSpawn>();
		var helicopter = Go("heli", null, 0, 40, -30).AddComponent<heli>();
		helicopter.wings = Go("wings", helicopter.transform, 0, 2, 0);
		var gate = Go("checkpoint", null, 0, 0.45f, 200);
		// This trigger spans the road's width, x -10 to 10, and z 199 to 201. A car box that first
		// overlaps it makes Physics send OnTriggerEnter to both objects.
		Box(gate, 0, 20, 0.9f, 2).isTrigger = true;
		var marker = gate.AddComponent<checkpoint>();
		(marker.scene, marker.loading) = ("Prize", touch.LoadingMenu);
		var rail = Go("rail", null, -10.5f, 0.6f, 600);
		// The rail runs along the road's left edge, x -11 to -10 and y 0 to 1.2. It has no
		// Rigidbody, so a car that first touches it sends OnCollisionEnter to both.
		Box(rail, 0, 1, 1.2f, 1400);
		rail.AddComponent<MetalHit>().audio = rail.AddComponent<AudioSource>();
		var music = Go("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<random_clip>().songs = new[] { Clip("song1", 3), Clip("song2", 4), Clip("song3", 5) };
	}

	static void PrizeScene()
	{
		var strip = Go("spinner").AddComponent<spinner>();
		strip.prizes = Ui("prizes", Ui("Canvas", null));
		strip.prizeBox = prizeBox;
	}
}
