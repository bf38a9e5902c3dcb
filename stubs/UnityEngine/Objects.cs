// Stand-in for the Unity engine (4.x API): objects, components and scripts, plain but working.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent("AudioSource") as AudioSource; } }
		public Camera camera { get { return GetComponent("Camera") as Camera; } }

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return new Coroutine(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;

		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour script in gameObject.Scripts())
				PlayerLoop.Call(script, methodName);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			PlayerLoop.Objects.Add(this);
		}

		/// <summary>
		/// Awake is never called here, while Unity calls a new script's Awake during AddComponent.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.name = name;
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal MonoBehaviour[] Scripts()
		{
			return components.OfType<MonoBehaviour>().ToArray();
		}

		public Component GetComponent(string type)
		{
			return components.Find(c => c.GetType().Name == type);
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public static GameObject Find(string name)
		{
			return PlayerLoop.Objects.Find(o => o.active && o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, while Unity throws.
			return PlayerLoop.Objects.FindAll(o => o.active && o.tag == tag).ToArray();
		}
	}

	/// <summary>Steps once a frame; waits for a WWW until it is done, for a Coroutine until it ends.</summary>
	public class Coroutine
	{
		IEnumerator routine;
		internal bool done;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
			Step();
			if (!done)
				PlayerLoop.coroutines.Add(this);
		}

		internal void Step()
		{
			object wait = routine.Current;
			if ((wait is WWW && !((WWW)wait).isDone) || (wait is Coroutine && !((Coroutine)wait).done))
				return;
			try
			{
				done = !routine.MoveNext();
			}
			catch (System.Exception e)
			{
				PlayerLoop.Event(e.ToString());
				done = true;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>
		/// The ray keeps the screen position as its origin, while Unity projects the position
		/// through the camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray { origin = position };
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Once set, this stays true, while Unity's turns false when the clip ends.
		/// </summary>
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Play(ulong delay)
		{
			isPlaying = true;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	public class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>No colliders exist in the stand-in, so nothing is hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public class HideInInspector : System.Attribute
	{
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}
}
