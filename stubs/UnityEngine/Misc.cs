// Part of the Unity engine stand-in: Debug, Application, Screen, SystemInfo and the render/audio components, which keep what is set and draw or play nothing.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing in this stub, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isWebPlayer { get { return false; } }
		public static string srcValue { get { return ""; } }

		public static void Quit() { EngineLoop.Quit = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void ExternalCall(string functionName, params object[] args) { Debug.Log("ExternalCall " + functionName); }
		/// <summary>
		/// Only logs the name in this stub, where Unity loads the level.
		/// </summary>
		public static void LoadLevel(string name) { Debug.Log("LoadLevel " + name); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Debug.Log("LoadLevel " + levelName);
			return new AsyncOperation { isDone = true };
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes in this stub, while Unity gives the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static bool lockCursor { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.s_objects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.Active)
						return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Gives the point back unchanged in this stub, where Unity projects it through the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(Shader shader) { }

		public bool SetPass(int pass) { return true; }

		/// <summary>
		/// Only _Color is kept in this stub, while Unity sets any named colour property of the
		/// shader.
		/// </summary>
		public void SetColor(string propertyName, Color color)
		{
			if (propertyName == "_Color")
				this.color = color;
		}
	}

	public class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;
		public Material material { get { return m_material ?? (m_material = new Material(null)); } set { m_material = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;

		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	public static class GL
	{
		public const int LINES = 1;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		bool m_playing;

		// Nothing is heard here, so a clip that doesn't loop is over as soon as it starts.
		public bool isPlaying { get { return m_playing && loop; } }

		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Color32 color { get; set; }
		}

		List<Particle> m_particles = new List<Particle>();

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				m_particles.Add(new Particle { color = new Color32(255, 255, 255, 255) });
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new List<Particle>(particles);
			m_particles.RemoveRange(size, m_particles.Count - size);
		}

		public void Stop() { }
	}
}
