/*
 * Scrolls the mesh's texture sideways at speedValue times the play boost. The boost is cached in
 * boostScale, so it changes only on enable or when ChangeBoostScale is called.
 */
using UnityEngine;

public class Offset_Script : MonoBehaviour {
	MeshRenderer meshRenderer;
	float speedValue;
	float boostScale;

	void Awake () {
		meshRenderer = GetComponent<MeshRenderer>();
	}

	// the battle starts again at the boost of that time
	void OnEnable () {
		ChangeBoostScale();
	}

	public void SetSpeedValue(float speed)
	{
		speedValue = speed;
	}

	public void ChangeBoostScale()
	{
		boostScale = GameManager.Inst.playBoostScale;
	}

	void Update () {
		Vector2 offset = meshRenderer.material.mainTextureOffset;
		offset.x += speedValue * boostScale * Time.deltaTime;
		// Subtracting the floor wraps the offset into [0, 1): 1.25 becomes 0.25 and -0.1 becomes
		// 0.9.
		offset.x -= Mathf.Floor(offset.x);
		meshRenderer.material.mainTextureOffset = offset;
	}
}
