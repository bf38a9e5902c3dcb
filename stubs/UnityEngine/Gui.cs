// Stand-in for the Unity engine (4.x API): immediate-mode GUI and the math it needs. Nothing is
// rendered: each control records what it drew and where on screen, and a button answers a tap
// released inside it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter, MiddleRight }

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static List<Rect> windows = new List<Rect>();
		internal static List<Rect> lastWindows = new List<Rect>();
		static bool inWindow;

		/// <summary>The rect mapped through GUI.matrix.</summary>
		static Rect OnScreen(Rect r)
		{
			Vector3 p = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
			Vector3 q = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
			return new Rect(p.x, p.y, q.x - p.x, q.y - p.y);
		}

		static Rect Record(string kind, string name, Rect r)
		{
			Rect onScreen = OnScreen(r);
			PlayerLoop.Drawn.Add(new Drawn { kind = kind, name = name, rect = onScreen });
			return onScreen;
		}

		static string Name(Texture t)
		{
			return t == null ? "" : t.name;
		}

		/// <summary>
		/// A release inside the rect counts wherever the press began, while Unity's button answers
		/// only when the press also began on it.
		/// </summary>
		static bool Button(Rect r, string name)
		{
			Rect onScreen = Record("button", name, r);
			Vector2 tap = Input.guiPosition;
			// A window shown last frame takes the taps inside it, as it lies above the other controls.
			return Input.released && onScreen.Contains(tap) && (inWindow || !lastWindows.Exists(w => w.Contains(tap)));
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, text != "" ? text : Name(style.normal.background));
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Button(position, Name(image));
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			// The text is dropped and only the background's name is recorded, though Unity's box
			// shows the text too.
			Record("box", Name(style.normal.background), position);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("label", text, position);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("texture", Name(image), position);
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			windows.Add(OnScreen(clientRect));
			inWindow = true;
			// Controls inside the window keep the caller's coordinates here, while Unity places
			// them relative to the window's top-left corner.
			func(id);
			inWindow = false;
			return clientRect;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
	}

	public class Font : Object
	{
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public Font font;
		public bool wordWrap;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public float left { get { return x; } }
		public float top { get { return y; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < xMax && point.y >= y && point.y < yMax;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	/// <summary>Translation and scale: every rotation the scripts pass is the identity.</summary>
	public struct Matrix4x4
	{
		Vector3 move;
		Vector3 scale;

		public static Matrix4x4 identity { get { return TRS(Vector3.zero, Quaternion.identity, Vector3.one); } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4 { move = pos, scale = s };
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			return new Vector3(p.x * scale.x + move.x, p.y * scale.y + move.y, p.z * scale.z + move.z);
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f)
		{
			return System.Math.Abs(f);
		}

		public static float Floor(float f)
		{
			return (float)System.Math.Floor(f);
		}

		public static float Lerp(float from, float to, float t)
		{
			t = System.Math.Clamp(t, 0, 1);
			return from + (to - from) * t;
		}

		public static float SmoothStep(float from, float to, float t)
		{
			t = System.Math.Clamp(t, 0, 1);
			t = -2 * t * t * t + 3 * t * t;
			return to * t + from * (1 - t);
		}
	}
}
