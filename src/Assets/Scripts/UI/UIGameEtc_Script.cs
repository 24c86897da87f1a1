/*
 * Runs the HUD bar with gold, kill count, map progress and the home, option and pause buttons.
 * ChangeHomeMode switches between the town and battle layouts. In battle it starts two
 * self-restarting coroutines: one slides the map gauge toward the goal every 10 seconds, the other
 * counts the shown gold up toward GameManager.Inst.gold. SetMapGageDragon writes the start time
 * that the next MapGageChange step reads, and it picks the goal sprite.
 */
using UnityEngine;
using System.Collections;

public class UIGameEtc_Script : MonoBehaviour {
	public static UIGameEtc_Script current;
	UILabel monstKillCnt;
	UILabel goldCnt;
	UIButton homeButton;
	UIButton optionButton;
	UIButton pauseButton;
	
	UISprite mapGageBase;
	UISprite mapGageDragon;
	UISprite mapGage;
	
	Vector3 mapGagePos;

	float waveStartTime;

	long curGold;

	void Awake(){
		current = this;
		NGUITools.AdjustDepth( this.gameObject, 10 );

		UILabel[] labels = transform.GetComponentsInChildren<UILabel>();
		for(int i = 0; i < labels.Length; ++i)
		{
			if( labels[i].name.Contains("KillCnt") )
			{
				monstKillCnt = labels[i];
			}
			else if( labels[i].name.Contains("GoldCnt") ){
				goldCnt = labels[i];
			}
		}
		
		UIButton[] buttons = transform.GetComponentsInChildren<UIButton>();
		for(int i = 0; i < buttons.Length; ++i)
		{
			if( buttons[i].name.Contains("Pause") )
			{
				pauseButton = buttons[i];
				pauseButton.gameObject.SetActive(false);
			}
			else if( buttons[i].name.Contains("Option") )
			{
				optionButton = buttons[i];
			}

			if(buttons[i].name.Contains("Home")){
				homeButton = buttons[i];
			}			
		}
		
		UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
		for(int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i].name.Equals("UI Map Gage"))
			{
				mapGage = sprites[i];
				mapGagePos = mapGage.transform.localPosition;
			}
			else if (sprites[i].name.Equals("UI Map Goal"))
			{
				mapGageDragon = sprites[i];
			}
			else if (sprites[i].name.Equals("UI Map Gage Base"))
			{
				mapGageBase = sprites[i];
			}
		}
	}
	
	void Start () {
		monstKillCnt.text = "0";
		ChangeHomeMode( true );
	}
	
	void Update () {
	}

	public void ChangeHomeMode( bool isHome )
	{
		homeButton.gameObject.SetActive(!isHome);
		monstKillCnt.transform.parent.gameObject.SetActive(!isHome);

		optionButton.gameObject.SetActive(isHome);
		pauseButton.gameObject.SetActive(!isHome);
		mapGageBase.gameObject.SetActive(!isHome);

		// Stops any running gauge and gold loops first, so entering battle again never leaves two
		// copies updating the same fields. GoldChange then snaps the display to the real total.
		StopAllCoroutines();
		GoldChange();
		
		if( !isHome )
		{
			mapGagePos.x = -91f;
			mapGage.transform.localPosition = mapGagePos;
			StartCoroutine(MapGageChange());
			StartCoroutine(GoldCntChange());
		}
		
		if(isHome)
		{
			Time.timeScale = 1f;
		}
	}

	IEnumerator MapGageChange()
	{
		if(waveStartTime > 960f)
		{
			mapGagePos.x = 91f;
		}
		else
		{
			// The gauge spans x -91 to 91 over 960 seconds. For example, waveStartTime 480 gives t
			// 0.5 and x 0.
			float t = waveStartTime / 960f;
			mapGagePos.x = -91f + (182f * t);
		}

		mapGage.transform.localPosition = mapGagePos;
		yield return new WaitForSeconds(10f);
		waveStartTime += 10f;
		
		StartCoroutine(MapGageChange());
	}

	IEnumerator GoldCntChange(){
		long diff = GameManager.Inst.gold-curGold;

		if(diff > 0){
			long counter = 0;
			// Adds the largest power of ten, from 10^8 down, that is strictly below the gap. A gap
			// of 350 adds 100 and a gap of 10 adds 1. A gap of 1 matches none, and the loop ends
			// with counter still 1, so 1 is added.
			long index = 8;
			while(index >= 0){
				counter = (long)System.Math.Pow(10, index);
				if(diff > counter){
					break;
				}
				index--;
			}
			curGold += counter;
			goldCnt.text = curGold.ToString();
		}

		yield return new WaitForSeconds(0.1f);

		StartCoroutine(GoldCntChange());
	}

	public void GoldChange(){
		curGold = GameManager.Inst.gold;
		goldCnt.text = GameManager.Inst.gold.ToString();
	}
	
	public void SetMapGageDragon(int waveCnt)
	{
		// Waves cycle in blocks of 8: wave 1 starts at 0 s, wave 8 at 840 s, and wave 9 back at 0.
		waveStartTime = ((waveCnt-1)%8)*120f;	// 10초*12
		
		// Waves 1–8 give 0, 9–16 give 1 and 17–24 give 2, then the pattern repeats.
		int dragonCnt = ((waveCnt-1)%24)/8;

		switch(dragonCnt)
		{
		case 0:
			mapGageDragon.spriteName ="dragon_g";
			break;
		case 1:
			mapGageDragon.spriteName ="dragon_b";
			break;
		case 2:
			mapGageDragon.spriteName ="dragon_r";
			break;
		}
	}
	
	public void SetKillCnt( int cnt )
	{
		monstKillCnt.text = cnt.ToString();
	}

	public void OptionButtonOnClick(){
		GameManager.Inst.PlayUIClickSound();
		UIOption_Script.current.gameObject.SetActive(true);
		UIOption_Script.current.RefreshButton();
	}

	public void HomeButtonOnClick(){
		GameManager.Inst.PlayUIClickSound();
		UIPopUp_Script.current.gameObject.SetActive(true);
		UIPopUp_Script.current.OpenPopUp("Go to town?",POPUP_TYPE.POPUP_TOHOME,POPUP_BUTTON_TYPE.POPUP_B_OK_CANCEL);
	}

	public void GamePauseButtonOnClick(){
		GameManager.Inst.PlayUIClickSound();
		// Toggles between running and paused. Any time scale other than 1 goes to 1.
		if(Time.timeScale == 1){
			Time.timeScale = 0;
		}
		else{
			Time.timeScale = 1;
		}
	}

	public void LvUpButtonOnClick(){
		GameManager.Inst.OnLevelUpButtonPressed();
	}

	public void LvDownButtonOnClick(){
		GameManager.Inst.OnLevelDownButtonPressed();
	}
}
