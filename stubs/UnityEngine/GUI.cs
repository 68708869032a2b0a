// Part of the Unity engine stand-in: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, Event). Draws nothing; records labels, buttons and textures for EngineLoop.LastFrame.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_default = new GUISkin();
		static GUISkin s_skin = s_default;
		static Vector2 s_origin;

		public static GUISkin skin { get { return s_skin; } set { s_skin = value ?? s_default; } }
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static void NewFrame()
		{
			s_skin = s_default;
			s_origin = Vector2.zero;
			color = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
		}

		// Notes what was drawn, with its rectangle mapped to the screen through GUI.matrix.
		internal static void Record(string kind, string text, Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(s_origin.x + r.x, s_origin.y + r.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(s_origin.x + r.x + r.width, s_origin.y + r.y + r.height, 0));
			EngineLoop.s_gui.Add(kind + " " + text + " @" + Math.Round(a.x) + "," + Math.Round(a.y) + "," + Math.Round(b.x - a.x) + "," + Math.Round(b.y - a.y));
		}

		static bool Clicked(string text)
		{
			if (EngineLoop.s_click != text)
				return false;
			EngineLoop.s_click = null;
			return true;
		}

		/// <summary>
		/// This returns true only for a label the host queued with EngineLoop.ClickButton, and the
		/// first button or toggle drawn with that text consumes it; Unity answers real mouse
		/// clicks.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			Record("button", text, position);
			return Clicked(text);
		}

		public static void Label(Rect position, string text) { Record("label", text, position); }

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position); }

		public static bool Toggle(Rect position, bool value, string text)
		{
			Record("toggle", text, position);
			return Clicked(text) ? !value : value;
		}

		// A press on the slider's track moves the value to that point, as in Unity.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Record("slider", value.ToString(), position);
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(s_origin.x + position.x, s_origin.y + position.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(s_origin.x + position.xMax, s_origin.y + position.y + position.height, 0));
			Vector3 m = Input.mousePosition;
			m.y = Screen.height - m.y;
			if (!Input.GetMouseButtonDown(0) || m.x < a.x || m.x > b.x || m.y < a.y || m.y > b.y)
				return value;
			return leftValue + (rightValue - leftValue) * (m.x - a.x) / (b.x - a.x);
		}

		/// <summary>
		/// Typing is not modelled, so the text comes back exactly as passed; Unity returns the
		/// edited text.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			Record("field", text, position);
			return text;
		}

		public static string PasswordField(Rect position, string password, char maskChar, int maxLength)
		{
			Record("field", new string(maskChar, password.Length), position);
			return password;
		}

		public static string TextArea(Rect position, string text)
		{
			Record("field", text, position);
			return text;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("window", text, clientRect);
			Vector2 saved = s_origin;
			s_origin += new Vector2(clientRect.x, clientRect.y);
			func(id);
			s_origin = saved;
			return clientRect;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
				Record("texture", image.name, position);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

		/// <summary>
		/// This records nothing, unlike DrawTexture here; Unity draws the given part of the
		/// texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) { }
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }

		/// <summary>
		/// Scrolling is not modelled: the position comes back unchanged and the options are
		/// ignored.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

		public static void EndScrollView() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text, new Rect(0, 0, 0, 0)); }
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public int fontSize;
		public float fixedWidth;
		public Vector2 contentOffset;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle button = new GUIStyle();

		public GUIStyle GetStyle(string styleName)
		{
			switch (styleName.ToLowerInvariant())
			{
				case "label": return label;
				case "toggle": return toggle;
				case "button": return button;
			}
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle();
		}
	}

	public sealed class Event
	{
		public static Event current { get; } = new Event();

		public EventType type;
	}
}
