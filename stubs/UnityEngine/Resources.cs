// Stand-in for UnityEngine.Resources, ResourceRequest and TextAsset (Unity engine). Text assets are read from the
// game's Resources folder, copied beside the program; any other asset is a blank placeholder (a ScriptableObject's
// fields may ship there as JSON).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;

		public TextAsset() : this(string.Empty) { }

		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }

		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		private readonly Object m_Asset;

		internal ResourceRequest(Object asset) { m_Asset = asset; }

		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Find(path);
			if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance) || (systemTypeInstance == typeof(Object) && file != null))
			{
				if (file == null) return null;
				TextAsset asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = Path.GetFileNameWithoutExtension(file);
				return asset;
			}
			return Placeholder(path, systemTypeInstance);
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

		/// <summary>Text assets: every file of the folder; other assets: one placeholder named after the path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			if (!typeof(TextAsset).IsAssignableFrom(systemTypeInstance)) return new[] { Placeholder(path, systemTypeInstance) };
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
		}

		/// <summary>A blank asset: its serialized lists and arrays are empty. A ScriptableObject whose fields ship
		/// as JSON at the path is filled from it (an object named there is a blank placeholder of that name).</summary>
		internal static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, true);
			if (typeof(Component).IsAssignableFrom(type)) return Blank(new GameObject(name, true).AddComponent(type));
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			string file = o is ScriptableObject ? Find(path) : null;
			if (file != null) JsonUtility.Overwrite(new TextAsset(File.ReadAllBytes(file)).text, o);
			return Blank(o);
		}

		private static Object Blank(Object o)
		{
			for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					bool list = ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
					if (!list || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || f.GetValue(o) != null) continue;
					f.SetValue(o, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
				}
			}
			return o;
		}

		/// <summary>As in Unity, the path is not case-sensitive (asset bundle names come lower-cased).</summary>
		private static string Find(string path)
		{
			string dir = Root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length && dir != null; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string part = parts[i];
				string[] entries = i < parts.Length - 1 ? Directory.GetDirectories(dir) : Directory.GetFiles(dir);
				Func<string, string> nameOf = i < parts.Length - 1 ? (Func<string, string>)Path.GetFileName : Path.GetFileNameWithoutExtension;
				dir = entries.FirstOrDefault(e => nameOf(e) == part) ?? entries.FirstOrDefault(e => string.Equals(nameOf(e), part, StringComparison.OrdinalIgnoreCase));
			}
			return dir;
		}
	}
}
