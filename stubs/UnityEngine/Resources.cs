// Stand-in for UnityEngine's Resources and assets: the Resources folder copied beside the build output,
// prefabs described in `.prefab.json` files, Spine skeletons (`.json`), tables (`.csv`), art (`.png`) and sound (`.wav`).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>
	/// Texture, Sprite and AudioClip hold no pixel or sample data in this stub, so a png or wav
	/// loads as an empty object named after its file, while Unity imports the actual image or
	/// sound.
	/// </summary>
	public class Texture : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public static class Resources
	{
		static Dictionary<string, string> files;
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Resource name (folder/name up to the file name's first dot, lower case) to its file.
		static Dictionary<string, string> Files
		{
			get
			{
				if (files != null) return files;
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				files = new Dictionary<string, string>();
				foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				{
					string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
					int slash = rel.LastIndexOf('/') + 1;
					// The resource name ends at the file name's first dot, so a file "a.b.png" is
					// found as "a", while Unity drops only the last extension and would name it
					// "a.b".
					int dot = rel.IndexOf('.', slash);
					files[(dot < 0 ? rel : rel.Substring(0, dot)).ToLowerInvariant()] = file;
				}
				return files;
			}
		}

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type type)
		{
			string file;
			if (!Files.TryGetValue(path.ToLowerInvariant(), out file)) return null;
			Object asset = Asset(file, type);
			return asset != null && (type == null || type.IsInstanceOfType(asset)) ? asset : null;
		}

		// A folder's files, sorted by name.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.ToLowerInvariant().TrimEnd('/') + "/";
			return Files.Where(f => f.Key.StartsWith(folder) && f.Key.IndexOf('/', folder.Length) < 0)
				.OrderBy(f => f.Key, StringComparer.Ordinal)
				.Select(f => Asset(f.Value, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		static Object Asset(string file, Type type)
		{
			string fileName = Path.GetFileName(file);
			string ending = fileName.Substring(fileName.IndexOf('.') + 1).ToLowerInvariant();
			string key = file + "|" + (ending == "png" && type != typeof(Sprite) ? "texture" : ending);
			Object asset;
			if (assets.TryGetValue(key, out asset)) return asset;
			switch (ending)
			{
				case "prefab.json": asset = Prefab.Load(File.ReadAllText(file)); break;
				// A plain .json file loads as a SkeletonDataAsset in this stub, while Unity
				// imports any .json under Resources as a TextAsset; here only .csv files become
				// TextAssets.
				case "json": asset = new SkeletonDataAsset(File.ReadAllText(file)); break;
				case "csv": asset = new TextAsset { text = File.ReadAllText(file) }; break;
				case "png": asset = type == typeof(Sprite) ? new Sprite() : new Texture(); break;
				case "wav": asset = new AudioClip(); break;
				default: return null;
			}
			asset.name = fileName.Substring(0, fileName.IndexOf('.'));
			assets[key] = asset;
			return asset;
		}
	}

	// Builds a prefab file's hierarchy: as the prefab itself (not live) or as a live copy.
	static class Prefab
	{
		internal static bool building;
		static readonly Dictionary<GameObject, JsonElement> descriptions = new Dictionary<GameObject, JsonElement>();
		static Dictionary<string, Type> componentTypes;

		internal static GameObject Load(string json)
		{
			JsonElement description = JsonDocument.Parse(json).RootElement;
			building = true;
			try
			{
				GameObject prefab = Build(description, null, new List<Action<GameObject>>());
				descriptions[prefab] = description;
				return prefab;
			}
			finally { building = false; }
		}

		// All objects and components first, then Awake/OnEnable, root first.
		internal static GameObject Instantiate(GameObject prefab)
		{
			List<Action<GameObject>> bindings = new List<Action<GameObject>>();
			GameObject copy = Build(descriptions[prefab], null, bindings);
			copy.name += "(Clone)";
			foreach (Action<GameObject> bind in bindings) bind(copy);
			Engine.Activate(copy);
			return copy;
		}

		static GameObject Build(JsonElement d, Transform parent, List<Action<GameObject>> bindings)
		{
			GameObject go = new GameObject(d.GetProperty("name").GetString());
			JsonElement e;
			if (d.TryGetProperty("active", out e)) go.activeSelf = e.GetBoolean();
			if (d.TryGetProperty("position", out e)) go.transform.localPosition = (Vector3)Value(e, typeof(Vector3));
			if (d.TryGetProperty("scale", out e)) go.transform.localScale = (Vector3)Value(e, typeof(Vector3));
			go.transform.SetParent(parent);
			if (d.TryGetProperty("components", out e))
				foreach (JsonElement c in e.EnumerateArray())
				{
					Component component = go.Add(ComponentType(c.GetProperty("type").GetString()), false);
					foreach (JsonProperty p in c.EnumerateObject())
						if (p.Name != "type") Set(component, p, bindings);
				}
			if (d.TryGetProperty("children", out e))
				foreach (JsonElement child in e.EnumerateArray()) Build(child, go.transform, bindings);
			return go;
		}

		static Type ComponentType(string name)
		{
			if (componentTypes == null)
				componentTypes = typeof(Prefab).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t))
					.ToDictionary(t => t.Name);
			return componentTypes[name];
		}

		static void Set(Component component, JsonProperty p, List<Action<GameObject>> bindings)
		{
			Type type = component.GetType();
			var field = type.GetField(p.Name);
			var property = field == null ? type.GetProperty(p.Name) : null;
			Type valueType = field != null ? field.FieldType : property.PropertyType;
			if (valueType == typeof(List<EventDelegate>))
			{
				// "Script.Method": that method of that component of the same instance.
				string[] target = p.Value.GetString().Split('.');
				List<EventDelegate> list = (List<EventDelegate>)field.GetValue(component);
				bindings.Add(root => list.Add(new EventDelegate(
					root.GetComponentsInChildren<MonoBehaviour>(true).First(b => b.GetType().Name == target[0]), target[1])));
				return;
			}
			object value = Value(p.Value, valueType);
			if (field != null) field.SetValue(component, value);
			else property.SetValue(component, value);
		}

		static object Value(JsonElement e, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(e.GetString(), type);
			if (e.ValueKind == JsonValueKind.Array)
			{
				float[] v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
				if (type == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
				return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
			}
			if (type == typeof(string)) return e.GetString();
			if (type == typeof(bool)) return e.GetBoolean();
			return Convert.ChangeType(e.GetDouble(), type);
		}
	}
}
