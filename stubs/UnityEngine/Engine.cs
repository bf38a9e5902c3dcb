// Stand-in for the Unity engine (4.x API): application, time, input, files and the web, plain but
// working. Fields marked "host" are set by the program that plays the part of the Unity player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }
	public enum KeyCode { Escape, Home, Menu }
	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer; // host
		public static int loadedLevel;
		public static string loadedLevelName = "";

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index)
		{
			PlayerLoop.pending = PlayerLoop.Scenes[index];
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.pending = name;
		}

		public static void OpenURL(string url)
		{
			PlayerLoop.Event("OpenURL " + url);
		}

		public static void Quit()
		{
			PlayerLoop.Event("Quit");
			PlayerLoop.Quit = true;
		}
	}

	public static class Screen
	{
		public static int width = 800; // host
		public static int height = 480; // host
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
	}

	public static class Time
	{
		public static float realtimeSinceStartup;
		public static float timeScale = 1;
		public static float deltaTime { get { return timeScale / 30f; } }
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Vector3 mousePosition; // host, origin bottom-left
		public static bool mouseHeld; // host
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>(); // host: keys held
		public static List<Touch> touches = new List<Touch>(); // host
		internal static bool wasHeld;
		internal static HashSet<KeyCode> wasKeys = new HashSet<KeyCode>();

		internal static bool released { get { return wasHeld && !mouseHeld; } }
		internal static Vector2 guiPosition { get { return new Vector2(mousePosition.x, Screen.height - mousePosition.y); } }
		public static int touchCount { get { return touches.Count; } }

		public static bool GetMouseButton(int button)
		{
			return mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return mouseHeld && !wasHeld;
		}

		/// <summary>Held this frame and not the last.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !wasKeys.Contains(key);
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Texture2D));
		}

		/// <summary>Resources/path.png beside the program as a Texture2D; any other asset is missing.</summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!type.IsAssignableFrom(typeof(Texture2D)) || !File.Exists(file))
				return null;
			byte[] png = File.ReadAllBytes(file);
			return new Texture2D { name = Path.GetFileName(path), width = BigEndian(png, 16), height = BigEndian(png, 20) };
		}

		static int BigEndian(byte[] b, int at)
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}
	}

	/// <summary>Kept in a file, written on every change, as on a device.</summary>
	public static class PlayerPrefs
	{
		public static string file = "PlayerPrefs.txt"; // host
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
							values[line.Split('\t')[0]] = line.Split('\t')[1];
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values)
				lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	/// <summary>A real HTTP POST of the form; text is the answer, "" when the request fails.</summary>
	public class WWW : IDisposable
	{
		static HttpClient client = new HttpClient();
		Task<string> answer;

		public WWW(string url, WWWForm form)
		{
			answer = Post(url, form);
		}

		static async Task<string> Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception)
			{
				return "";
			}
		}

		public bool isDone { get { return answer.IsCompleted; } }
		public string text { get { return answer.IsCompleted ? answer.Result : ""; } }

		/// <summary>Nothing native is held here; the shared client stays open.</summary>
		public void Dispose() { }
	}
}
