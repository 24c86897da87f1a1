/*
 * Floating damage number under TargetRoot. DisplayDamage places and colors the label, then Update
 * lifts it at 500 units per second while it fades.
 */
using UnityEngine;

public class UIDamage_Script : MonoBehaviour {	
	UILabel damagePoint;
	Color color;
	Vector3 curPos;
	float curAlpha;

	public static UIDamage_Script Create()
	{
		return UIManager.Inst.Create<UIDamage_Script>("Prefab/UI/UI MonsterDamage Prefab", UIManager.Inst.targetRoot);
	}

	void Awake(){
		damagePoint = transform.GetComponent<UILabel>();
	}
	
	void Start () {
	}
	
	void Update () {

		curPos.y += Time.deltaTime * 500f;
		transform.localPosition = curPos;

		// Alpha counts down from 255 at 500 per second, so the number lives about half a second
		// before the object is deactivated.
		curAlpha -= Time.deltaTime*500.0f;
		if(curAlpha < 0){
			gameObject.SetActive(false);
		}
		else{
			color.a = curAlpha/255.0f;
			damagePoint.color = color;
		}
	}

	public void DisplayDamage( Vector3 pos, int damage, bool isTouchPlus){
		curPos = pos;

		if(isTouchPlus){
			color = new Color( 0.9f, 0.27f, 0.27f, 1f);
		}
		else{
			color = new Color( 1f, 1f, 1f, 1f);
		}

		damagePoint.text = damage.ToString();
		curAlpha = 255f;
		transform.localPosition = curPos;
	}
}
