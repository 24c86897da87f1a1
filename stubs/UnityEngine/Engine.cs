// Stand-in for the Unity player loop: lifecycle messages, coroutines, frames of 1/30 s, trigger contacts,
// and a text renderer that lists what the screen shows. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		object wait;
		double resumeAt;
		int stepFrame = -1, endFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Step()
		{
			stepFrame = Engine.frameCount;
			if (!routine.MoveNext()) { done = true; return; }
			wait = routine.Current;
			WaitForSeconds seconds = wait as WaitForSeconds;
			if (seconds != null) resumeAt = Engine.time + seconds.seconds - 1e-6;
		}

		internal void Resume(bool endOfFrame)
		{
			if (done || !owner || !owner.gameObject.activeInHierarchy) return;
			if (wait is WaitForEndOfFrame)
			{
				if (endOfFrame && endFrame != Engine.frameCount) { endFrame = Engine.frameCount; Step(); }
				return;
			}
			if (endOfFrame || stepFrame == Engine.frameCount) return;
			Coroutine inner = wait as Coroutine;
			if (inner != null ? inner.done : !(wait is WaitForSeconds) || Engine.time >= resumeAt) Step();
		}
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<MethodInfo> takesArgument = new HashSet<MethodInfo>();
		internal static int frameCount;
		internal static double time;

		// A fresh scene: everything before is destroyed, time and input start again.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Destroyed(go);
			behaviours.Clear();
			coroutines.Clear();
			frameCount = 0;
			time = 0;
			Time.timeScale = 1;
			Random.Seed(0);
			Input.Clear();
			Handheld.vibrations = 0;
			UICamera.isOverUI = false;
			Application.hasQuit = false;
		}

		// Message methods by name, private too, most-derived first; each looked up once per type.
		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			methods[(type, name)] = m;
			if (m != null && m.GetParameters().Length > 0) takesArgument.Add(m);
			return m;
		}

		internal static void Send(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			// An exception from a message escapes and stops the rest of the frame. Unity logs it
			// and goes on calling the other behaviours.
			if (m != null) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, takesArgument.Contains(m) ? new[] { arg } : null, null);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!go.live || was == go.activeInHierarchy) return;
			if (was) Disable(go);
			else Activate(go);
		}

		// Awake then OnEnable, root first, over the objects that are now active.
		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				Activate(child.gameObject);
		}

		static void Disable(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				b.StopAllCoroutines();
				if (b.awoken && b.enabled) Send(b, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Disable(child.gameObject);
		}

		/// <summary>
		/// Destroys at once and sends neither OnDisable nor OnDestroy. Unity's Destroy takes effect
		/// at the end of the frame and calls both on active behaviours.
		/// </summary>
		internal static void Destroy(GameObject go)
		{
			if (!go) return;
			go.transform.SetParent(null);
			Destroyed(go);
		}

		static void Destroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) Destroyed(child.gameObject);
		}

		static bool Live(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		// One frame: Start, Update, coroutines, LateUpdate, trigger contacts, end of frame.
		public static void Frame()
		{
			frameCount++;
			time += Time.deltaTime;
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (!b.started && Live(b)) { b.started = any = true; Send(b, "Start"); }
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Live(b)) Send(b, "Update");
			foreach (Coroutine co in coroutines.ToArray()) co.Resume(false);
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Live(b)) Send(b, "LateUpdate");
			// Only OnTriggerStay2D is sent, after LateUpdate and once a frame. Unity sends trigger
			// messages, Enter and Exit too, from its physics step before Update.
			Physics2D.Contacts();
			foreach (Coroutine co in coroutines.ToArray()) co.Resume(true);
			coroutines.RemoveAll(co => co.done || !co.owner);
			behaviours.RemoveAll(b => !b);
			Input.Clear();
		}

		// The active object of that name, as a tap finds it.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// The renderer's stand-in: one line for each active object that shows something.
		public static List<string> Look()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) Look(go, 1f, lines);
			return lines;
		}

		static void Look(GameObject go, float panelAlpha, List<string> lines)
		{
			if (!go.activeSelf) return;
			UIPanel panel = go.GetComponent<UIPanel>();
			if (panel != null) panelAlpha *= panel.alpha;
			bool world = false;
			string shown = "";
			foreach (Component c in go.components)
			{
				UIWidget w = c as UIWidget;
				if (w != null && w.alpha * panelAlpha > 0.001f) lines.Add(go.name + Describe(w));
				UIButton button = c as UIButton;
				if (button != null) lines.Add(go.name + ": button" + (button.isEnabled ? "" : " (disabled)"));
				SpriteRenderer sr = c as SpriteRenderer;
				if (sr != null && sr.sprite != null) { world = true; shown += " " + sr.sprite.name; }
				MeshRenderer mr = c as MeshRenderer;
				if (mr != null) { world = true; shown += " offset " + F(mr.material.mainTextureOffset.x); }
				if (c is Collider2D) world = true;
			}
			if (world && Camera.main != null)
			{
				Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
				if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
					lines.Add(go.name + " at " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y) + shown);
			}
			foreach (Transform child in go.transform.children.ToArray()) Look(child.gameObject, panelAlpha, lines);
		}

		static string Describe(UIWidget w)
		{
			UILabel label = w as UILabel;
			UISprite sprite = w as UISprite;
			string s = "";
			if (label != null) s = ": \"" + label.text.Replace("\n", " ") + "\"";
			else if (sprite != null) s = ": sprite " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + F(sprite.fillAmount) : "");
			Color c = w.color;
			if (c.r < 1f || c.g < 1f || c.b < 1f) s += " color " + F(c.r) + "," + F(c.g) + "," + F(c.b);
			return s;
		}

		static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }
	}
}
