// Stand-in for Unity's engine (Resources, TextAsset, PlayerPrefs and the asset types), not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		/// <summary>The Resources folder next to the program.</summary>
		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>An AudioClip for a sound file (.wav) under Resources/, a TextAsset for any other file, else a blank placeholder prefab named after the path.</summary>
		public static Object Load(string path)
		{
			Object asset;
			if (m_Loaded.TryGetValue(path, out asset))
				return asset;
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir, file + ".*"))
				{
					if (Path.GetFileNameWithoutExtension(f) == file)
					{
						asset = Path.GetExtension(f) == ".wav" ? (Object)new AudioClip() : new TextAsset(File.ReadAllText(f));
						asset.name = file;
					}
				}
			}
			if (asset == null)
			{
				GameObject prefab = new GameObject(file, true);
				prefab.m_Placeholder = true;
				asset = prefab;
			}
			m_Loaded[path] = asset;
			return asset;
		}
	}

	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Kept in a file under the persistent data path; written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> m_Values;
		static string m_Path;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (m_Values == null || m_Path != path)
				{
					m_Path = path;
					m_Values = new Dictionary<string, string>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								m_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return m_Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			return Values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value.Replace("\n", " ");
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in Values)
				lines.Add(p.Key + "\t" + p.Value);
			File.WriteAllLines(m_Path, lines);
		}
	}

	/// <summary>Form data for a web request: nothing is sent, so the fields added to it are not kept.</summary>
	public class WWWForm
	{
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
		}
	}
}
