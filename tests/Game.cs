using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the start does; each Boot is a new process on the same PlayerPrefs file.</summary>
public abstract class Game
{
	protected string prefs = Path.GetTempFileName();

	protected void Boot(string server = null)
	{
		foreach (Type t in typeof(MainMenu).Assembly.GetTypes().Concat(typeof(GUI).Assembly.GetTypes()))
			if (!t.Name.StartsWith("<"))
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer != null)
					unsafe
					{
						((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
					}
			}
		Program.serverUrl = server;
		Program.Start(prefs);
	}

	protected void Do(params string[] commands)
	{
		foreach (string c in commands)
			Program.Command(c);
	}

	/// <summary>Holds a key over several frames, as a finger on the back button does, then releases it a frame before the next command.</summary>
	protected void Hold(KeyCode key)
	{
		Input.keys.Add(key);
		Do("wait 0.2", "key " + key);
	}

	protected bool Shows(string name)
	{
		return PlayerLoop.Drawn.Exists(d => d.name == name);
	}

	protected float X(string name)
	{
		return PlayerLoop.Drawn.Find(d => d.name == name).rect.x;
	}

	protected string Last
	{
		get { return PlayerLoop.Events.LastOrDefault(); }
	}

	/// <summary>World 1's first levels done, each stored as 1+stars.</summary>
	protected void Completed(int levels, int stored)
	{
		for (int i = 1; i <= levels; i++)
			PlayerPrefs.SetInt("LevelComplete_0_" + i, stored);
	}

	/// <summary>From the intro to world 1's levels.</summary>
	protected void OpenLevels()
	{
		Do("wait 7", "tap 400 260", "wait 1", "tap 400 240", "wait 1");
	}

	protected void TapLevel(int level)
	{
		Do("tap " + (90 + 124 * (level - 1)) + " 90");
	}

	/// <summary>From the level list into play: the tutorial of level 1, then Ready.</summary>
	protected void Play(int level)
	{
		TapLevel(level);
		Do("wait 1.2");
		if (level == 1)
			Do("tap 400 376");
		Do("tap 240 48", "wait 0.6");
	}
}
