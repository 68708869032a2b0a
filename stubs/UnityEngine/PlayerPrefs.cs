// Part of the Unity engine stand-in: PlayerPrefs, kept as key=type:value lines (URL-escaped) in EngineLoop.PrefsFolder/playerprefs.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_prefs;
		static string s_folder;

		static string FileName { get { return Path.Combine(EngineLoop.PrefsFolder ?? "", "playerprefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs != null && s_folder == EngineLoop.PrefsFolder)
					return s_prefs;
				s_folder = EngineLoop.PrefsFolder;
				s_prefs = new Dictionary<string, object>();
				if (File.Exists(FileName))
					foreach (string line in File.ReadAllLines(FileName))
					{
						string[] kv = line.Split('=', ':');
						if (kv.Length == 3)
							s_prefs[Uri.UnescapeDataString(kv[0])] = kv[1] == "i" ? int.Parse(kv[2]) : (object)Uri.UnescapeDataString(kv[2]);
					}
				return s_prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static int GetInt(string key) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }

		public static string GetString(string key) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void Save()
		{
			File.WriteAllLines(FileName, Prefs.Select(p => Uri.EscapeDataString(p.Key) + "=" + (p.Value is int ? "i:" + p.Value : "s:" + Uri.EscapeDataString((string)p.Value))));
		}
	}
}
