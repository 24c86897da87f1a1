/*
 * Runs the character panel of the battle HUD: a fever gauge that fills while GameManager reports
 * touches and drains otherwise, plus a face sprite and level label set from outside. Each frame
 * Update turns the gauge value into a fill, one of three colors and a boost scale sent to
 * GameManager, then Shake jitters the gauge.
 */
using UnityEngine;

public class UICharacter_Script : MonoBehaviour {	
	public static UICharacter_Script current;

	UISprite characterFace;
	UISprite feverGauge;
	Transform feverBaseTr;
	/// <summary>
	/// Fever amount, kept in 0..300. It fills at 10 per second, so 30 s of touching goes from empty
	/// to full, and it drains at 20 per second.
	/// </summary>
	public float feverCnt;
	UILabel characterLevel;
	Color[] characterGaugeColors;

	Vector3 basePos;

	void Awake(){
		current = this;
		NGUITools.AdjustDepth( this.gameObject, 10 );

		Transform t = null;

		for( int i=0; i<this.transform.childCount; ++i ){
			t = this.transform.GetChild(i);
			if( t.name.Contains("Face") ){
				characterFace = t.GetComponent<UISprite>();
			}
			else if( t.name.Contains("FeverBase") ){
				feverBaseTr = t;
				basePos = t.localPosition;
				feverGauge = t.GetChild(0).GetComponent<UISprite>();
			}
			else if( t.name.Contains("LV_V") ){
				characterLevel = t.GetComponent<UILabel>();
			}
		}

		characterGaugeColors = new Color[3];

		characterGaugeColors[0] = new Color( 0.2392f,0.8235f,1f );
		characterGaugeColors[1] = new Color( 1f,0.45f,0.0039f );
		characterGaugeColors[2] = new Color( 1f,0.0039f,0.0039f );
	}

	void Start () {
		feverGauge.fillAmount = 0.0f;
		feverGauge.color = characterGaugeColors[0];
	}

	void Update () {
		if( GameManager.Inst.touchCnt > 0 && feverCnt < 300 ){
			feverCnt += Time.deltaTime*10.0f;
			if(feverCnt>300){
				feverCnt=300;
			}
		}
		else if( GameManager.Inst.touchCnt == 0 && feverCnt > 0 ){
			feverCnt -= Time.deltaTime*20.0f;
			if(feverCnt<0){
				feverCnt=0;
			}
		}
	
		// Example: feverCnt 240 gives fill 0.8, the top band, which sets the third color and boost
		// 2.0.
		feverGauge.fillAmount =  feverCnt /300;
		
		if(feverGauge.fillAmount < 0.5f){
			feverGauge.color = characterGaugeColors[0];
			GameManager.Inst.ChangeBoostScale(1.0f);
		}
		else if(feverGauge.fillAmount < 0.75f){
			feverGauge.color = characterGaugeColors[1];
			GameManager.Inst.ChangeBoostScale(1.4f);
		}
		else{
			feverGauge.color = characterGaugeColors[2];
			GameManager.Inst.ChangeBoostScale(2.0f);
		}

		Shake();
	}

	public void SetCharacterLevel(int level){
		// Level 25 gives 24/24.5, which is step 0 and head1; level 26 gives step 1 and head2. From
		// level 124 the step is 5 and the face is left unchanged.
		int levelStep = Mathf.FloorToInt((level-1)/24.5f);
		if(levelStep < 5){
			characterFace.spriteName = "head"+(levelStep+1).ToString();
		}
		characterLevel.text = level.ToString();
	}

	void Shake(){
		// Reset to the rest position every frame so offsets never pile up. Only a fill of at least
		// 0.5 while touching shakes it, by up to 1 unit, or up to 3 above 0.75.
		feverBaseTr.localPosition = basePos;

		if(feverGauge.fillAmount < 0.5f)
			return;

		if(GameManager.Inst.touchCnt == 0)
			return;

		Vector3 pos = basePos;
		float shakeRange = (feverGauge.fillAmount>0.75f) ? 3f : 1f;

		pos.x += Random.Range(-shakeRange,shakeRange);
		pos.y += Random.Range(-shakeRange,shakeRange);

		feverBaseTr.localPosition = pos;
	}
}
