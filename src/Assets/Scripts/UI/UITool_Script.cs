/*
 * Static helpers that create child objects and set or tween the alpha of every UIWidget under an
 * object, inactive ones included. Fade runs its tween on a UITool_Script attached to the target
 * itself, so a newer fade on that object replaces the running one.
 */
using UnityEngine;
using System.Collections;

public class UITool_Script : MonoBehaviour {
	public static GameObject CreateEmpty(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);

		if(parent != null)
		{
			go.transform.parent = parent.transform;
			// The child takes its parent's layer, and its local position and scale are reset after
			// parenting, because Unity keeps the world transform when the parent changes.
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static void SetAlpha(GameObject go, float alpha)
	{
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);

		for(int i = 0; i < widgets.Length; i++)
		{
			widgets[i].alpha = alpha;
		}
	}

	// tweens the widgets under go; never deactivates go
	public static void Fade(GameObject go, float alpha, float seconds, bool show)
	{
		if(show)
		{
			go.SetActive(true);
		}

		// An inactive object cannot run a coroutine, so it, like a zero duration, gets the final
		// alpha at once.
		if(!go.activeInHierarchy || seconds <= 0)
		{
			SetAlpha(go, alpha);
			return;
		}

		UITool_Script tool = go.GetComponent<UITool_Script>();
		if(tool == null)
		{
			tool = go.AddComponent<UITool_Script>();
		}

		// Cancels any fade still running on this object, so the newest target wins.
		tool.StopAllCoroutines();
		tool.StartCoroutine(tool.Coroutine_Fade(alpha, seconds));
	}

	IEnumerator Coroutine_Fade(float alpha, float seconds)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		// Each widget fades from its own starting alpha.
		float[] srcAlphas = new float[widgets.Length];

		for(int i = 0; i < widgets.Length; i++)
		{
			srcAlphas[i] = widgets[i].alpha;
		}

		float time = 0;
		while(time < 1)
		{
			// time is the fraction done: 0.5 seconds at 1/30 s frames takes 15 steps, and Min
			// stops it exactly at 1.
			time = Mathf.Min(1, time + Time.deltaTime / seconds);

			for(int i = 0; i < widgets.Length; i++)
			{
				widgets[i].alpha = Mathf.Lerp(srcAlphas[i], alpha, time);
			}
			yield return null;
		}
	}
}
