using UnityEngine;
using System.Collections;

// plays a sprite list once on its SpriteRenderer each time it is enabled, then goes inactive
public abstract class FX_Sprite_Script : MonoBehaviour {
	const float frameTime = 0.05f;

	SpriteRenderer spriteRenderer;

	protected abstract Sprite[] GetSprites();

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void OnEnable () {
		StartCoroutine(Coroutine_Play());
	}

	public void SetPosition(Vector3 pos)
	{
		transform.position = pos;
	}

	IEnumerator Coroutine_Play()
	{
		Sprite[] sprites = GetSprites();

		for(int i = 0; sprites != null && i < sprites.Length; i++)
		{
			spriteRenderer.sprite = sprites[i];
			yield return new WaitForSeconds(frameTime);
		}

		spriteRenderer.sprite = null;
		gameObject.SetActive(false);
	}
}
