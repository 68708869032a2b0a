// Part of the Unity engine stand-in: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return m_id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				EngineLoop.s_toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static Object Instantiate(Object original)
		{
			Component c = original as Component;
			GameObject src = original as GameObject ?? (c != null ? c.gameObject : null);
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.m_id = ++s_nextId;
				return o;
			}
			GameObject go = Clone(src, null);
			go.name = src.name + "(Clone)";
			go.m_transform.m_localPosition = src.transform.position;
			go.m_transform.m_localRotation = src.transform.rotation;
			go.Awaken();
			return c == null ? (Object)go : go.m_components[src.m_components.IndexOf(c)];
		}

		static GameObject Clone(GameObject src, Transform parent)
		{
			GameObject go = (GameObject)src.MemberwiseClone();
			go.m_id = ++s_nextId;
			go.m_components = new List<Component>();
			EngineLoop.s_objects.Add(go);
			foreach (Component s in src.m_components)
			{
				Component k = (Component)s.MemberwiseClone();
				k.m_id = ++s_nextId;
				k.m_gameObject = go;
				go.m_components.Add(k);
				Transform t = k as Transform;
				if (t != null)
				{
					go.m_transform = t;
					t.m_children = new List<Transform>();
					t.m_parent = parent;
					if (parent != null)
						parent.m_children.Add(t);
				}
				MonoBehaviour mb = k as MonoBehaviour;
				if (mb != null)
				{
					mb.m_awoken = mb.m_started = false;
					EngineLoop.s_behaviours.Add(mb);
				}
			}
			foreach (Transform ch in src.transform.m_children)
				Clone(ch.gameObject, go.m_transform);
			return go;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<object> found = new List<object>();
			foreach (GameObject go in EngineLoop.s_objects)
			{
				if (!go.Active)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				a.SetValue(found[i], i);
			return (Object[])a;
		}

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return this == o as Object; }

		public override int GetHashCode() { return m_id; }
	}

	public class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		bool m_active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			EngineLoop.s_objects.Add(this);
			m_transform = AddComponent<Transform>();
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_active; } }

		internal bool Active { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.Active); } }

		/// <summary>
		/// Turning an object off calls no OnDisable in this stub, while Unity calls it on the
		/// enabled scripts of that object and its children.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = Active;
			m_active = value;
			if (!was && Active)
				Awaken();
		}

		// Awake (once) and OnEnable for every behaviour of this object and its children.
		internal void Awaken()
		{
			if (!Active)
				return;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (!mb.m_awoken)
				{
					mb.m_awoken = true;
					mb.Call("Awake");
				}
				if (mb.enabled)
					mb.Call("OnEnable");
			}
			foreach (Transform t in m_transform.m_children.ToArray())
				t.gameObject.Awaken();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(x => x != null);
			return t == null ? null : AddComponent(t);
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				EngineLoop.s_behaviours.Add(mb);
				if (Active)
				{
					mb.m_awoken = true;
					mb.Call("Awake");
					if (mb.enabled && !mb.m_destroyed)
						mb.Call("OnEnable");
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_components.ToArray())
				found |= MonoBehaviour.Send(c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The mesh stays empty and no collider is added in this stub, while Unity's primitives
		/// come with a built-in mesh and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Light light { get { return GetComponent<Light>(); } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void BroadcastMessage(string methodName) { Broadcast(m_gameObject, methodName); }

		static void Broadcast(GameObject go, string methodName)
		{
			foreach (Component c in go.m_components.ToArray())
				MonoBehaviour.Send(c, methodName, null);
			foreach (Transform t in go.transform.m_children.ToArray())
				Broadcast(t.gameObject, methodName);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			// Disabling calls no OnDisable in this stub, unlike Unity, which calls it on an active
			// object's script.
			set
			{
				bool was = m_enabled;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (!was && value && mb != null && mb.m_awoken && m_gameObject.Active)
					mb.Call("OnEnable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			EngineLoop.s_coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in EngineLoop.s_coroutines)
				if (co.m_owner == this)
					co.m_done = true;
		}

		public static void print(object message) { Debug.Log(message); }

		// The method of that name taking argc arguments, any visibility, declared here or in a base script.
		static MethodInfo Find(Type type, string name, int argc)
		{
			(Type, string, int) key = (type, name, argc);
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return s_methods[key] = m;
		}

		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException);
			}
		}

		internal void Call(string name, params object[] args)
		{
			MethodInfo m = Find(GetType(), name, args.Length);
			if (m != null)
				Invoke(m, this, args);
		}

		// Calls methodName on c if it is a script that has it, with value when the method takes one.
		internal static bool Send(Component c, string methodName, object value)
		{
			if (!(c is MonoBehaviour))
				return false;
			MethodInfo m = Find(c.GetType(), methodName, 1);
			if (m != null)
				Invoke(m, c, new object[] { value });
			else if ((m = Find(c.GetType(), methodName, 0)) != null)
				Invoke(m, c, new object[0]);
			return m != null;
		}
	}

	public class Transform : Component
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Transform parent
		{
			get { return m_parent; }
			// World position and rotation are kept in this stub, but not world scale, which Unity
			// also keeps by changing the local scale.
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_parent == null ? Vector3.one : m_parent.lossyScale;
				return new Vector3(s.x * m_localScale.x, s.y * m_localScale.y, s.z * m_localScale.z);
			}
		}

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_localPosition); }
			set
			{
				if (m_parent == null)
				{
					m_localPosition = value;
					return;
				}
				Vector3 p = Inverse(m_parent.rotation) * (value - m_parent.position);
				Vector3 s = m_parent.lossyScale;
				m_localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = FromTo(Vector3.up, value.normalized); }
		}

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		public void Rotate(float xAngle, float yAngle, float zAngle) { m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void LookAt(Transform target)
		{
			Vector3 f = (target.position - position).normalized;
			if (f.sqrMagnitude == 0)
				return;
			// Turn forward onto f, then roll about f so that up stays as near world up as it can.
			Quaternion q = FromTo(Vector3.forward, f);
			Vector3 r = Cross(Vector3.up, f);
			if (r.sqrMagnitude > 1e-6f)
			{
				Vector3 u = Cross(f, r.normalized);
				Vector3 qu = q * Vector3.up;
				float angle = (float)Math.Atan2(Dot(Cross(qu, u), f), Dot(qu, u)) * 57.29578f;
				q = Quaternion.AngleAxis(angle, f) * q;
			}
			rotation = q;
		}

		static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		// The shortest rotation turning unit vector a onto unit vector b.
		static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			Vector3 c = Cross(a, b);
			float d = Dot(a, b);
			if (d < -0.999999f)
			{
				c = Cross(new Vector3(1, 0, 0), a);
				if (c.sqrMagnitude < 1e-6f)
					c = Cross(Vector3.up, a);
				return Quaternion.AngleAxis(180, c.normalized);
			}
			float n = (float)Math.Sqrt(c.sqrMagnitude + (1 + d) * (1 + d));
			return new Quaternion(c.x / n, c.y / n, c.z / n, (1 + d) / n);
		}
	}
}
