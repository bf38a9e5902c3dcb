// The start: plays the Unity player's part on the engine stand-in. It builds scene 0 and the level
// scenes as the game's scenes hold its scripts, feeds the commands read from standard input and
// prints what the last frame drew. The argument, when given, is the game database's address.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const string Usage = "commands: tap X Y | drag X1 X2 Y | key Escape|Home|Menu | wait S | train arrive|wrong|derail | gold N";
	public static string serverUrl;

	public static void Main(string[] args)
	{
		serverUrl = args.FirstOrDefault();
		Start("PlayerPrefs.txt");
		Print();
		string line;
		while (!PlayerLoop.Quit && (line = Console.ReadLine()) != null)
		{
			Command(line);
			Print();
		}
	}

	/// <summary>Runs as Android at 800x480 with PlayerPrefs in this file, and loads scene 0.</summary>
	public static void Start(string prefsFile)
	{
		Application.platform = RuntimePlatform.Android;
		Screen.width = 800;
		Screen.height = 480;
		PlayerPrefs.file = prefsFile;
		PlayerLoop.Scenes.Add("menu");
		PlayerLoop.BuildScene = BuildScene;
		Application.LoadLevel(0);
		PlayerLoop.Frame();
		PlayerLoop.Frame();
	}

	static void BuildScene(string scene)
	{
		if (scene == "menu")
		{
			GameObject menu = new GameObject("Menu");
			menu.AddComponent<AudioSource>();
			menu.AddComponent<MainMenu>();
			menu.AddComponent<mobileIntegration>();
			menu.AddComponent<TapJoyCode>();
			if (serverUrl != null)
				menu.AddComponent<InAppPlugin>().urlToConnectTo = serverUrl;
		}
		else if (scene.EndsWith("final"))
			Console.WriteLine("The world's final scene is loaded: nothing of these sources runs in it.");
		else
		{
			GameObject camera = new GameObject("Main Camera");
			camera.AddComponent<Camera>();
			WorldUpdater level = camera.AddComponent<WorldUpdater>();
			level.minClicks = 2;
			level.numTNT = 2;
			level.targetMoney = 100;
			level.tutorial = scene.EndsWith("intro") ? "Tap a train to start it, and lead every train to the station of its colour." : "";
			GameObject train = new GameObject("Locomotive");
			train.tag = "Player";
			train.AddComponent<TrainMovement>();
		}
	}

	/// <summary>Runs one command, then one more frame; an unknown command prints the usage.</summary>
	public static void Command(string line)
	{
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a[0])
			{
				case "tap": PlayerLoop.Tap(float.Parse(a[1]), float.Parse(a[2])); break;
				case "drag": PlayerLoop.Drag(float.Parse(a[1]), float.Parse(a[2]), float.Parse(a[3])); break;
				case "key": PlayerLoop.Key(Enum.Parse<KeyCode>(a[1])); break;
				case "wait": PlayerLoop.Run(float.Parse(a[1])); break;
				case "gold": WorldUpdater.gold_earned = float.Parse(a[1]); break;
				case "train": Train(a[1]); break;
				default: throw new FormatException();
			}
		}
		catch (Exception)
		{
			Console.WriteLine(Usage);
			return;
		}
		PlayerLoop.Frame();
	}

	/// <summary>What the level's rails would do to the locomotive.</summary>
	static void Train(string what)
	{
		TrainMovement train = GameObject.Find("Locomotive").GetComponent("TrainMovement") as TrainMovement;
		if (what == "derail")
			train.descarrilado = 1;
		else if (what == "arrive" || what == "wrong")
		{
			train.finalizado = true;
			train.finalizado_ok = what == "arrive";
		}
		else
			throw new FormatException();
	}

	static void Print()
	{
		foreach (string drawn in PlayerLoop.Drawn.Select(d => d.ToString()).Distinct())
			Console.WriteLine(drawn);
		Console.WriteLine("--");
	}
}
