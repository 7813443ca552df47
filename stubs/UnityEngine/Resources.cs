// Stand-in for UnityEngine.Resources, ScriptableObject and the asset types (the engine can't be had
// here). Resources.Load reads src/Resources (copied beside the program): <path>.json, .txt or .bytes as
// a TextAsset, or a settings asset when the JSON names its class in "m_Script"; art is a blank
// placeholder object.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			InitSerialized(so);
			return so;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Color color = Color.white;

		public Material() { }
		/// <summary>
		/// Copies only these four properties and the name, where Unity's copy constructor copies
		/// all of the source material's properties.
		/// </summary>
		public Material(Material source) { mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; color = source.color; name = source.name; }
	}

	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".asset" };

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			// Art types come back blank for any path, even one with no file, so this stub never
			// returns null for them, unlike Unity, which returns null when nothing is at the path.
			if (typeof(Texture).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type))
			{
				var art = (Object)Activator.CreateInstance(type, true);
				art.name = Path.GetFileName(path);
				return art;
			}
			string file = s_textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			Object asset = new TextAsset(bytes);
			if (file.EndsWith(".json") || file.EndsWith(".asset"))
			{
				JObject json = null;
				try { json = JObject.Parse(((TextAsset)asset).text); } catch (Exception) { }
				string script = json != null ? (string)json["m_Script"] : null;
				if (script != null)
				{
					Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(x => x != null);
					if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
					{
						asset = ScriptableObject.CreateInstance(t);
						JsonUtility.FromJsonOverwrite(json.ToString(), asset);
						Object.InitSerialized(asset);
					}
				}
			}
			asset.name = Path.GetFileName(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
