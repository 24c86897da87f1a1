/*
 * A background cloud that drifts at a random 8 to 20 units a second, ignoring the play boost.
 */
using UnityEngine;

public class Cloud_Script : BGObject_Script {
	void Awake () {
		transform.localScale = new Vector3(100f, 100f, 1f);
		minX = 1300f;
	}

	public void ResetData()
	{
		speed = Random.Range(8f, 20f);
		ResetPos(2700f, 150f, 260f, 6.5f);
	}

	protected override float GetSpeed()
	{
		return speed;
	}
}
