// Part of the Unity engine stand-in: Input, fed by EngineLoop.PressKey and EngineLoop.Tap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static bool s_mouse, s_mouseDown, s_mouseUp;
		static List<Touch> s_touches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount { get { return s_touches.Count; } }

		public static Touch GetTouch(int index) { return s_touches[index]; }

		internal static void NewFrame()
		{
			s_down.Clear();
			s_up.Clear();
			s_mouseDown = s_mouseUp = false;
			s_touches.Clear();
		}

		internal static void Key(KeyCode key, bool down)
		{
			if (down)
			{
				s_held.Add(key);
				s_down.Add(key);
			}
			else if (s_held.Remove(key))
				s_up.Add(key);
		}

		internal static void Press(float x, float y, TouchPhase phase)
		{
			Vector2 p = new Vector2(x, y);
			s_touches.Add(new Touch { position = p, phase = phase });
			mousePosition = p;
			s_mouse = phase == TouchPhase.Began;
			s_mouseDown = s_mouse;
			s_mouseUp = !s_mouse;
		}

		// A key name as Unity writes it ("a", "left shift", "up", "escape").
		static KeyCode Code(string name)
		{
			// An unknown name gives KeyCode 0, which reads as not pressed; Unity throws an
			// ArgumentException.
			KeyCode k;
			name = name.Replace(" ", "");
			if (!Enum.TryParse(name, true, out k))
				Enum.TryParse(name + "Arrow", true, out k);
			return k;
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Code(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Code(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Code(name)); }

		public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }

		// Unity's default buttons: Fire1 is mouse 0 (or a tap), Jump is the space bar.
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" ? s_mouse : buttonName == "Jump" && GetKey(KeyCode.Space); }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" ? s_mouseDown : buttonName == "Jump" && GetKeyDown(KeyCode.Space); }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" ? s_mouseUp : buttonName == "Jump" && GetKeyUp(KeyCode.Space); }

		/// <summary>
		/// The value jumps straight to -1, 0 or 1 from the arrow keys alone; Unity's default axes
		/// ease in and out and also read a/d and w/s.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal")
				return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			if (axisName == "Vertical")
				return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
			return 0;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static void ResetInputAxes()
		{
			s_held.Clear();
			NewFrame();
			s_mouse = false;
		}
	}
}
