/*
 * Pop-up "+NG" gold text on the top UI layer. SetGold resets it, then Update runs three phases in
 * order: it grows to 1.5x, shrinks back to 1x, then rises until it deactivates.
 */
using UnityEngine;

public class UIGoldDrop_Script : MonoBehaviour {	
	UILabel goldLabel;
	STATE state;
	
	enum STATE
	{
		TO_UPS,
		TO_DOWNS,
		MOVE_UP,
	}
	
	public static UIGoldDrop_Script Create()
	{
		return UIManager.Inst.Create<UIGoldDrop_Script>("Prefab/UI/UI GoldDrop Prefab", UIManager.Inst.uiTopRoot);
	}
	
	void Awake(){
		goldLabel = transform.GetComponent<UILabel>();
	}
	
	void Start () {
	}
	
	void Update () {
		if( state == STATE.TO_UPS )
		{
			float scale = transform.localScale.x;
			// At 10 per second each scale phase takes about 0.05 s.
			scale += Time.deltaTime * 10f; 
			if(scale > 1.5f)
			{
				scale = 1.5f;
				state = STATE.TO_DOWNS;
			}
			transform.localScale = new Vector3(scale, scale , 1f);
		}
		else if(state == STATE.TO_DOWNS)
		{
			float scale = transform.localScale.x;
			scale -= Time.deltaTime * 10f; 
			if(scale < 1f)
			{
				scale = 1f;
				state = STATE.MOVE_UP;
			}
			transform.localScale = new Vector3(scale, scale , 1f);
		}
		else
		{
			float yPos = transform.localPosition.y;
			yPos += Time.deltaTime * 300f;
			transform.localPosition = new Vector3(transform.localPosition.x, yPos, 0f);
			
			// Starting from y 265 at 300 units per second, it passes 330 after about 0.22 s.
			if( yPos > 330f )
				gameObject.SetActive(false);
		}
	}

	public void SetGold( long gold )
	{
		goldLabel.text = "+"+gold.ToString()+"G";
		transform.localPosition = new Vector3(426f,265f,0f);
		transform.localScale = Vector3.one;
		state = STATE.TO_UPS;
	}
}
