// Stand-in for the rest of UnityEngine that the scripts call: time, input, the application and screen,
// preferences, sound (nothing is heard), vibration, meshes, materials and renderers.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Fixed at a thirtieth of a second times timeScale; Unity measures the real time since the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return timeScale / 30f; } }
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	// Device state the host sets for one frame.
	public static class Input
	{
		static readonly List<KeyCode> keys = new List<KeyCode>();
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static Vector3 mousePosition { get; private set; }
		public static bool anyKey { get { return keys.Count > 0 || touches.Length > 0; } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		public static void PressKey(KeyCode key) { keys.Add(key); }

		// Fingers touch the screen at those pixels; the mouse position is the first finger's.
		public static void TouchScreen(params Vector2[] fingers)
		{
			mousePosition = fingers[0];
			touches = System.Array.ConvertAll(fingers, f => new Touch { phase = TouchPhase.Began, position = f });
		}

		internal static void Clear()
		{
			keys.Clear();
			touches = new Touch[0];
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		public static bool hasQuit { get; internal set; }

		public static void Quit()
		{
			if (hasQuit) return;
			hasQuit = true;
			foreach (MonoBehaviour b in Engine.behaviours.ToArray())
				if (b) Engine.Send(b, "OnApplicationQuit");
		}
	}

	public static class Screen
	{
		public static int width = 1024, height = 600;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	// A text file of key and value lines in persistentDataPath.
	public static class PlayerPrefs
	{
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Read()
		{
			Dictionary<string, string> prefs = new Dictionary<string, string>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return prefs;
		}

		/// <summary>
		/// Each call reads the whole file again; Unity holds preferences in memory and writes them
		/// later.
		/// </summary>
		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in prefs) lines.Add(p.Key + "\t" + p.Value);
			System.IO.File.WriteAllLines(File, lines);
		}
	}

	public class AudioSource : Behaviour
	{
		public bool playOnAwake = true, loop, mute;
		public float panLevel;
		public AudioClip clip;
		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class Handheld
	{
		public static int vibrations;
		/// <summary>
		/// Counts the calls instead of vibrating.
		/// </summary>
		public static void Vibrate() { vibrations++; }
	}

	public class Mesh
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Shader
	{
		public string name;
		/// <summary>
		/// Gives a shader for any name; Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Shader shader;
	}

	public class Renderer : Component { }

	public class MeshRenderer : Renderer
	{
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}
}
