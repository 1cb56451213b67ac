// Runs the game as the start does: the start's scene builders, the stand-in's frame, buttons by SendMessage.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>
	/// Registers the scenes once, before any Play member is first used.
	/// </summary>
	static Play() => Scenes.Register();

	public static void Load(string scene, int seed = 1, Action before = null)
	{
		PlayerPrefs.DeleteAll();
		// Runs after DeleteAll, so values it saves survive into the new scene.
		before?.Invoke();
		foreach (var key in Enum.GetValues<KeyCode>()) Input.SetKey(key, false);
		Input.SetAxis("Horizontal", 0);
		Input.touches = new Touch[0];
		Input.acceleration = Vector3.zero;
		Application.LoadLevelAsync(scene);
		Application.Frame();
		// Reseeded only after the scene's first frame, so the seed governs randomness from the
		// second frame on.
		UnityEngine.Random.InitState(seed);
	}

	public static void Wait(float seconds)
	{
		// 50 frames a second, rounded: Wait(0.32f) runs 16 frames, Wait(0.04f) runs 2.
		for (int i = 0; i < Math.Round(seconds * 50); i++) Application.Frame();
	}

	public static GameObject Find(string path) => GameObject.Find(path);
	public static T Get<T>(string path) => Find(path).GetComponent<T>();
	public static string Text(string name) => Get<Text>("Canvas/" + name).text;
	/// <summary>
	/// A press is a SendMessage to the named object, the Garage object unless a path is given.
	/// </summary>
	public static void Press(string method, object value = null, string path = "Garage") => Find(path).SendMessage(method, value);
	public static Garage GarageScript => Get<Garage>("Garage");
	public static Car Player => GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
	public static int Cash => PlayerPrefs.GetInt("Cash");
}
