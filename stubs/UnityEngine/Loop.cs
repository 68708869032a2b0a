// Part of the Unity engine stand-in: the frame loop the host drives (EngineLoop), Time, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float FrameStep = 1f / 30f;
		public static string ResourcesFolder;
		public static string PrefsFolder;
		public static bool Quit;

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<string> s_gui = new List<string>();
		internal static string s_click;
		internal static int s_frame;
		static List<KeyValuePair<int, Action>> s_input = new List<KeyValuePair<int, Action>>();

		static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.m_started && mb.gameObject.Active; }

		static void Each(string method)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (Live(mb))
					mb.Call(method);
		}

		public static void RunFrame()
		{
			s_frame++;
			Input.NewFrame();
			foreach (KeyValuePair<int, Action> e in s_input.ToArray())
				if (e.Key <= s_frame)
				{
					e.Value();
					s_input.Remove(e);
				}
			// Game time and real time both advance by the fixed FrameStep, whatever the wall clock
			// says; in Unity, deltaTime and realtimeSinceStartup come from measured time.
			Time.deltaTime = FrameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameStep;
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.m_awoken && !mb.m_destroyed && mb.enabled && mb.gameObject.Active)
				{
					mb.m_started = true;
					mb.Call("Start");
				}
			Each("Update");
			Each("LateUpdate");
			// Coroutines resume after LateUpdate here, while Unity resumes those waiting on null
			// or WaitForSeconds between Update and LateUpdate.
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
					continue;
				if (co.m_owner.m_destroyed || (co.m_owner.gameObject != null && !co.m_owner.gameObject.Active))
					co.m_done = true;
				else if (co.Ready())
					co.Step();
			}
			s_coroutines.RemoveAll(c => c.m_done);
			s_gui.Clear();
			GUI.NewFrame();
			Event.current.type = EventType.Repaint;
			Each("OnGUI");
			Each("OnRenderObject");
			foreach (KeyValuePair<Object, float> e in s_toDestroy.ToArray())
				if (e.Value <= Time.time)
				{
					s_toDestroy.Remove(e);
					DestroyNow(e.Key);
				}
		}

		public static void RunFor(float seconds)
		{
			for (float t = FrameStep / 2; t < seconds && !Quit; t += FrameStep)
				RunFrame();
		}

		public static void PressKey(KeyCode key)
		{
			s_input.Add(new KeyValuePair<int, Action>(s_frame + 1, () => Input.Key(key, true)));
			s_input.Add(new KeyValuePair<int, Action>(s_frame + 2, () => Input.Key(key, false)));
		}

		public static void ClickButton(string label) { s_click = label; }

		public static void Tap(float x, float y)
		{
			s_input.Add(new KeyValuePair<int, Action>(s_frame + 1, () => Input.Press(x, y, TouchPhase.Began)));
			s_input.Add(new KeyValuePair<int, Action>(s_frame + 2, () => Input.Press(x, y, TouchPhase.Ended)));
		}

		public static List<string> LastFrame() { return new List<string>(s_gui); }

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_toDestroy.Clear();
			s_input.Clear();
			s_gui.Clear();
			s_click = null;
			s_frame = 0;
			PlayerPrefs.s_prefs = null;
			Quit = false;
			Input.ResetInputAxes();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
		}

		static void DestroyNow(Object o)
		{
			if (o.m_destroyed)
				return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				foreach (Transform t in go.transform.m_children.ToArray())
					DestroyNow(t.gameObject);
				foreach (Component k in go.m_components.ToArray())
					Gone(k);
				if (go.m_transform.m_parent != null)
					go.m_transform.m_parent.m_children.Remove(go.m_transform);
				s_objects.Remove(go);
			}
			else if (c != null && !(c is Transform))
			{
				c.gameObject.m_components.Remove(c);
				Gone(c);
			}
			o.m_destroyed = true;
		}

		static void Gone(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken)
				mb.Call("OnDestroy");
			c.m_destroyed = true;
			s_behaviours.Remove(mb);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal bool m_done;
		IEnumerator m_routine;
		object m_wait;
		float m_until;
		int m_frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		internal bool Ready()
		{
			if (m_frame == EngineLoop.s_frame)
				return false;
			if (m_wait is WaitForSeconds)
				return Time.time >= m_until;
			if (m_wait is WWW)
				return ((WWW)m_wait).isDone;
			if (m_wait is AsyncOperation)
				return ((AsyncOperation)m_wait).isDone;
			if (m_wait is Coroutine)
				return ((Coroutine)m_wait).m_done;
			// Null and WaitForEndOfFrame both resume on the next frame; Unity resumes
			// WaitForEndOfFrame at the end of the same frame.
			return true;
		}

		// Runs the routine to its next yield and notes what it waits on.
		internal void Step()
		{
			try
			{
				if (!m_routine.MoveNext())
				{
					m_done = true;
					return;
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
				m_done = true;
				return;
			}
			m_wait = m_routine.Current;
			m_frame = EngineLoop.s_frame;
			if (m_wait is WaitForSeconds)
				m_until = Time.time + ((WaitForSeconds)m_wait).m_seconds;
			else if (m_wait is IEnumerator)
				m_wait = m_owner.StartCoroutine((IEnumerator)m_wait);
		}
	}
}
