// Stand-in for NGUI: widgets (labels, sprites), panels, buttons with their click handlers, the event
// listener, UICamera's over-UI flag and the NGUITools that the scripts call. Nothing is drawn: the
// engine stand-in's screen text lists the widgets.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityEngine.UI { }

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
}

// A bound handler: a public method of a component.
public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly MethodInfo method;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		method = target.GetType().GetMethod(methodName);
	}

	public void Execute() { method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); }
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	string normal;

	// Shown on the button's own sprite.
	public string normalSprite
	{
		get { return normal; }
		set
		{
			normal = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	void OnClick()
	{
		if (isEnabled)
			foreach (EventDelegate d in onClick.ToArray()) d.Execute();
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// Here this is a plain field that nothing shown sets. In NGUI it is worked out from what is
	/// under the pointer.
	/// </summary>
	public static bool isOverUI;
}

public static class NGUITools
{
	// Adds to the depth of every widget and panel below go.
	public static void AdjustDepth(GameObject go, int adjustment)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth += adjustment;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
