/*
 * A background tree moving at 300 times the cached play boost, which is refreshed on enable or by
 * ChangeBoostScale. It respawns at x 700 to 760 and deactivates once past -700.
 */
using UnityEngine;

public class Tree_Script : BGObject_Script {
	float boostScale;

	void Awake () {
		transform.localScale = new Vector3(100f, 100f, 1f);
		speed = 300f;
		minX = -700f;
	}

	public void ResetData()
	{
		ResetPos(Random.Range(700f, 760f), 120f, 170f, 3f);
	}

	void OnEnable () {
		ChangeBoostScale();
	}

	public void ChangeBoostScale()
	{
		boostScale = GameManager.Inst.playBoostScale;
	}

	protected override float GetSpeed()
	{
		return speed * boostScale;
	}
}
