using UnityEngine;

// a background sprite that moves left and goes inactive once past minX
public abstract class BGObject_Script : MonoBehaviour {
	SpriteRenderer spriteRenderer;
	protected float speed;
	protected float minX;

	protected abstract float GetSpeed();

	// not in Awake: the object may be created under an inactive parent
	public void SetSprite(Sprite sprite)
	{
		if(spriteRenderer == null)
		{
			spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
		spriteRenderer.sprite = sprite;
	}

	public void SetDPos(Vector3 pos)
	{
		transform.position = pos;
	}

	protected void ResetPos(float x, float minY, float maxY, float z)
	{
		SetDPos(new Vector3(x, Random.Range(minY, maxY), z));
	}

	void Update () {
		Vector3 pos = transform.position;
		pos.x -= GetSpeed() * Time.deltaTime;
		transform.position = pos;

		if(pos.x < minX)
		{
			gameObject.SetActive(false);
		}
	}
}
