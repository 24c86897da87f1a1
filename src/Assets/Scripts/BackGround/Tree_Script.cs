using UnityEngine;

public class Tree_Script : BGObject_Script {
	void Awake () {
		transform.localScale = new Vector3(100f, 100f, 1f);
		speed = 300f;
		minX = -700f;
	}

	public void ResetData()
	{
		ResetPos(Random.Range(700f, 760f), 120f, 170f, 3f);
	}

	// the speed reads playBoostScale every frame
	public void ChangeBoostScale()
	{
	}

	protected override float GetSpeed()
	{
		return speed * GameManager.Inst.playBoostScale;
	}
}
