/*
 * Health bar that follows one monster under TargetRoot. RefreshHp snaps the foreground fill to the
 * monster's HP rate and restarts a coroutine that slides the middle layer down to it, then fades
 * the bar out. SetObject must run first, as Create does, since every method reads the cached
 * Monster_Script.
 */
using UnityEngine;
using System.Collections;

public class UIMonsterHP_Script : MonoBehaviour {
	UISprite foreGround;
	UISprite midGround;
	
	Monster_Script	monster_Script;
	Transform		objTransform;
	bool			isShow;

	float targetHpRate = float.PositiveInfinity;

	public static UIMonsterHP_Script Create(GameObject obj)
	{
		UIMonsterHP_Script uiMH = UIManager.Inst.Create<UIMonsterHP_Script>("prefab/UI/UI MonsterHP", UIManager.Inst.targetRoot);
		if( uiMH )
		{
			uiMH.SetObject(obj);
		}
		return uiMH;
	}

	void Awake()
	{
		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
		foreach( UISprite sp in sprites )
		{
			if(sp.name == "MHForeGround")
			{
				foreGround = sp;
			}
			else if(sp.name == "MHMidGround")
			{
				midGround = sp;
			}
		}
	}
	
	void Start () {
	}

	void Update () {
	}

	void LateUpdate()
	{
		if(objTransform)
		{
			// LateUpdate runs after all Update calls of the frame. The bar sits the monster's
			// height plus 10 units above its pivot.
			transform.localPosition = new Vector3(objTransform.position.x, objTransform.position.y+monster_Script.height+10, objTransform.position.z);
		}
	}
	
	public void SetObject(GameObject obj)
	{
		monster_Script = obj.GetComponent<Monster_Script>();
		if(obj)
		{
			objTransform = obj.transform;
		}
		
		UITool_Script.SetAlpha(gameObject, 0f);
		isShow = false;
	}

	public void ResetHp()
	{
		foreGround.fillAmount = 1f;
		midGround.fillAmount = 1f;
	}

	public void RefreshHp()
	{
		if( !isShow )
		{
			if( monster_Script.IsDead() )
			{
				return;
			}
			
			UITool_Script.Fade(gameObject, 1.0f, 0.5f, true);
			isShow = true;
		}
	
		foreGround.fillAmount = monster_Script.GetHPRate();
	
		StopAllCoroutines();
		StartCoroutine("Coroutine_RefreshHp");
	}

	IEnumerator Coroutine_RefreshHp()
	{
		float time			= 0;
		float srcRate		= midGround.fillAmount;
		targetHpRate		= monster_Script.GetHPRate();
		
		bool isDead = targetHpRate <= 0;
			
		// time grows at 2 per second, so the lagging bar reaches the new rate in 0.5 s. A killing
		// hit skips the slide.
		while( time <= 1 && midGround && !isDead )
		{
			time += Time.deltaTime*2.0f;
			midGround.fillAmount = Mathf.Lerp(srcRate, targetHpRate, time);
			yield return new WaitForEndOfFrame();
		}
		
		targetHpRate = float.PositiveInfinity;
		
		if( isDead )
		{
			UITool_Script.Fade(gameObject, 0f, 0.5f, false);
			yield return new WaitForSeconds(0.5f);
			isShow = false;
		}
		else
		{
			// Each hit restarts this coroutine, so the bar hides only after 5 s with no further
			// hits.
			yield return new WaitForSeconds(5f);
			isShow = false;
			UITool_Script.Fade(gameObject, 0f, 0.5f, false);
		}
	}
}
