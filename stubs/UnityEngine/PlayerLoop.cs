// Stand-in for the Unity engine: the host's side, not Unity's API. It holds the player loop
// (scenes, frames, the scripts' messages called by name), input helpers for the host and a record
// of what each frame drew and did.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Drawn
	{
		public string kind;
		public string name;
		public Rect rect;

		public override string ToString()
		{
			if (kind == "label")
				return "label \"" + name + "\"";
			return string.Format("{0} {1} ({2:0},{3:0} {4:0}x{5:0})", kind, name, rect.x, rect.y, rect.width, rect.height);
		}
	}

	public static class PlayerLoop
	{
		/// <summary>Set by the host: makes the objects of the scene with this name.</summary>
		public static Action<string> BuildScene;
		/// <summary>Scene names by build index; LoadLevel(string) adds a name it has not seen.</summary>
		public static List<string> Scenes = new List<string>();
		public static List<GameObject> Objects = new List<GameObject>();
		/// <summary>What the last frame drew.</summary>
		public static List<Drawn> Drawn = new List<Drawn>();
		/// <summary>OpenURL, LoadLevel, Quit and the scripts' exceptions, in order.</summary>
		public static List<string> Events = new List<string>();
		public static bool Quit;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pending;

		public static void Frame()
		{
			Drawn.Clear();
			Time.realtimeSinceStartup += 1 / 30f;
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject o in Objects.ToArray())
				if (o.active)
					scripts.AddRange(o.Scripts());
			foreach (MonoBehaviour s in scripts)
				if (!s.started)
				{
					s.started = true;
					Call(s, "Start");
				}
			foreach (MonoBehaviour s in scripts)
				Call(s, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				c.Step();
			coroutines.RemoveAll(c => c.done);
			GUI.lastWindows = GUI.windows;
			GUI.windows = new List<Rect>();
			foreach (MonoBehaviour s in scripts)
			{
				GUI.matrix = Matrix4x4.identity;
				GUI.color = Color.white;
				Call(s, "OnGUI");
			}
			Input.wasHeld = Input.mouseHeld;
			Input.wasKeys = new HashSet<KeyCode>(Input.keys);
			if (pending != null)
				Load();
		}

		static void Load()
		{
			foreach (GameObject o in Objects)
				foreach (MonoBehaviour script in o.Scripts())
					Call(script, "OnDestroy");
			Objects.Clear();
			coroutines.Clear();
			if (!Scenes.Contains(pending))
				Scenes.Add(pending);
			Application.loadedLevel = Scenes.IndexOf(pending);
			Application.loadedLevelName = pending;
			pending = null;
			Event("LoadLevel " + Application.loadedLevelName);
			BuildScene(Application.loadedLevelName);
		}

		internal static void Call(MonoBehaviour script, string method)
		{
			MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			try
			{
				if (m != null)
					m.Invoke(script, null);
			}
			catch (TargetInvocationException e)
			{
				Event(script.GetType().Name + "." + method + ": " + e.InnerException);
			}
		}

		internal static void Event(string what)
		{
			Console.WriteLine(what);
			Events.Add(what);
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < seconds * 30 && !Quit; i++)
				Frame();
		}

		/// <summary>Press at (x, y), screen pixels from the top-left, as the mouse and a touch; release there a frame later.</summary>
		public static void Tap(float x, float y)
		{
			Drag(x, x, y);
		}

		/// <summary>Press at x1, move to x2 over a few frames, release.</summary>
		public static void Drag(float x1, float x2, float y)
		{
			Input.mousePosition = new Vector3(x1, Screen.height - y, 0);
			Input.mouseHeld = true;
			Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x1, Screen.height - y) });
			Frame();
			Input.touches.Clear();
			for (int i = 1; x1 != x2 && i <= 5; i++)
			{
				Input.mousePosition.x = x1 + (x2 - x1) * i / 5;
				Frame();
			}
			Input.mouseHeld = false;
			Frame();
		}

		/// <summary>Holds a key for one frame.</summary>
		public static void Key(KeyCode key)
		{
			Input.keys.Add(key);
			Frame();
			Input.keys.Remove(key);
		}
	}
}
