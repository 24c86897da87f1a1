using UnityEngine;

public class Offset_Script : MonoBehaviour {
	MeshRenderer meshRenderer;
	float speedValue;

	void Awake () {
		meshRenderer = GetComponent<MeshRenderer>();
	}

	public void SetSpeedValue(float speed)
	{
		speedValue = speed;
	}

	// the scroll reads playBoostScale every frame
	public void ChangeBoostScale()
	{
	}

	void Update () {
		Vector2 offset = meshRenderer.material.mainTextureOffset;
		offset.x += speedValue * GameManager.Inst.playBoostScale * Time.deltaTime;
		offset.x -= Mathf.Floor(offset.x);
		meshRenderer.material.mainTextureOffset = offset;
	}
}
