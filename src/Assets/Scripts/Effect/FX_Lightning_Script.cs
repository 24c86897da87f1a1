using UnityEngine;
using System.Collections;

public class FX_Lightning_Script : MonoBehaviour {
	void OnEnable () {
		StartCoroutine(Coroutine_Strike());
	}

	// waits a frame: Knight_Script places it right after enabling it
	IEnumerator Coroutine_Strike()
	{
		yield return null;

		GameManager.Inst.SetSkillDamage(transform.position.x);
		gameObject.SetActive(false);
	}
}
