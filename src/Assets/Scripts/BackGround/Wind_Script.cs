/*
 * A wind streak with a random speed of 500 to 800 that reads the play boost afresh every frame.
 */
using UnityEngine;

public class Wind_Script : BGObject_Script {
	void Awake () {
		minX = -700f;
	}

	public void ResetData()
	{
		speed = Random.Range(500f, 800f);
		ResetPos(Random.Range(600f, 700f), -250f, 250f, -5f);
	}

	protected override float GetSpeed()
	{
		return speed * GameManager.Inst.playBoostScale;
	}
}
