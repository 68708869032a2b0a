// Part of the Unity engine stand-in: textures, text assets, audio clips and Resources.Load from EngineLoop.ResourcesFolder.
using System;
using System.IO;
using System.Linq;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_width, m_height;

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, m_width - 1);
			y = Math.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height)
				m_pixels[y * m_width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }

		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, m_pixels.Length); }

		public Color32[] GetPixels32() { return m_pixels.Select(c => (Color32)c).ToArray(); }

		public void SetPixels32(Color32[] colors) { m_pixels = colors.Take(m_pixels.Length).Select(c => (Color)c).ToArray(); }

		public void Apply() { }

		public void Apply(bool updateMipmaps) { }

		// Decodes a PNG/JPG into this texture, resizing it; Unity's rows run bottom-up.
		internal void Decode(byte[] data)
		{
			ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			m_width = img.Width;
			m_height = img.Height;
			m_pixels = new Color[m_width * m_height];
			for (int y = 0; y < m_height; y++)
				for (int x = 0; x < m_width; x++)
				{
					int i = ((m_height - 1 - y) * m_width + x) * 4;
					m_pixels[y * m_width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class AudioClip : Object
	{
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			string p = Path.Combine(EngineLoop.ResourcesFolder ?? "", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(p), file = Path.GetFileName(p);
			if (!Directory.Exists(dir == "" ? "." : dir))
				return null;
			string[] all = Directory.GetFiles(dir == "" ? "." : dir, file + ".*");
			Object o = null;
			if (t == null || t.IsAssignableFrom(typeof(Texture2D)))
			{
				if (File.Exists(p + ".png"))
				{
					Texture2D tex = new Texture2D(0, 0);
					tex.Decode(File.ReadAllBytes(p + ".png"));
					o = tex;
				}
			}
			if (o == null && (t == null || t.IsAssignableFrom(typeof(TextAsset))))
			{
				string f = new[] { p, p + ".bytes", p + ".txt", p + ".csv" }.FirstOrDefault(File.Exists);
				if (f == null && Path.GetExtension(file) == "")
					f = all.FirstOrDefault(x => !new[] { ".png", ".wav", ".ogg" }.Contains(Path.GetExtension(x)));
				if (f != null)
					o = new TextAsset { bytes = File.ReadAllBytes(f) };
			}
			if (o == null && (t == null || t.IsAssignableFrom(typeof(AudioClip))))
			{
				if (File.Exists(p + ".wav") || File.Exists(p + ".ogg"))
					o = new AudioClip();
			}
			if (o != null)
				o.name = file;
			return o;
		}
	}
}
