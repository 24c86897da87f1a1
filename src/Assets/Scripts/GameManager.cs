/*
 * Runs the battle loop for a touch game: it loads sounds, prefabs and saved progress, keeps the
 * player's gold and upgrade levels, spawns monster waves, and moves the player between home and a
 * battle area. Monsters, damage numbers, gold pop-ups and hit effects are pooled: inactive objects
 * are reused, and a new one is made only when none is free. A battle runs as chained coroutines.
 * BattleStart prepares the wave, ChangeBattleState(BATTLE) starts the spawn, touch and wave
 * timers, and ChangeBattleState(EXIT) stops every coroutine on this component. mAliveCnt links
 * spawning and death: each spawn raises it, MonsterDead lowers it, and the wave, dragon and home
 * transitions wait for it to reach zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoSingleton<GameManager>
{
	public AudioClip touchAudioClip {get; private set;}
	/// <summary>
	/// Hard cap for gold; MonsterDead clamps to it, and the upgrade cost getters return it when no
	/// data exists for the next level.
	/// </summary>
	const long maxGold = 9999999999999L;// 9,999,999,999,999 

	AudioSource bgmAudioSource;
	AudioSource goldDropAudioSource;
	AudioClip[] goldAudioclip;
	AudioSource uiAudioSource;
	AudioClip uiClickAudioClip;
	AudioClip uiShopOpenAudioClip;
	AudioClip uiArtefactOpenAudioClip;
	AudioClip uiPortalEnterAudioClip;

	GameObject gameCamera;
	Knight_Script knightScript;
	List<Monster_Script> monsters;
	Monster_Script bossMonster;

	/// <summary>
	/// Charges by 2 per kill in MonsterDead, and per frame from Update while touching during fever;
	/// the first skill spends 100 and the second resets it to 0.
	/// </summary>
	float curSkillGauge;
	float maxSkillGauge = 200.0f;

	Sprite[] fxDamageSprites;
	Sprite[] fxMonsterTouchSprites;

	List<FX_Monster_Damage_Script> damageFXScripts;
	List<FX_Monster_Touch_Script> touchFXScripts;
	List<UIDamage_Script> monsterDamageScripts;
	List<UIGoldDrop_Script> goldDropScripts;

	int killCount;

	/// <summary>
	/// Count of monsters spawned but not yet reported dead. CreateMonsterCor and
	/// CreateMiddleBossMonster raise it before spawning, and MonsterDead lowers it.
	/// </summary>
	int mAliveCnt;
	/// <summary>
	/// Cleared by SpawnDragon so the self-rescheduling spawn chain in CreateMonsterCor stops while
	/// the dragon is out; SetNextWave and BattleStartCor turn it back on.
	/// </summary>
	bool monsterCreateLoop = true;

	Object monsterDamageFXPrefab;
	Object monsterTouchFXPrefab;
	Object[] monsterPrefab;

    public float playBoostScale {get; private set;}//배경 부스트 속도
    public bool effectSoundMute {get; private set;}
    public bool vibrationOFF {get; private set;}

    public BATTLE_STATE battleState {get; private set;}
	public int skillLevel {get; private set;}
	public int touchLevel {get; private set;}
	public int characterLevel {get; private set;}
	public int characterLevelStep { get; private set; }
    public long gold {get; private set;}
	public int characterMaxAttack {get; private set;}
	public int characterMinAttack {get; private set;}
	public int touchCnt {get; private set;}
	public int openGameStep {get; private set;}//확인된 포탈 (1~9)
	public int currentGameStep {get; private set;}
	/// <summary>
	/// These three stay null until BattleStartCor loads them, so the code that reads them
	/// (spawning, SetSkillDamage) must run after a battle has started.
	/// </summary>
	public MonsterWaveAtt monsterWaveAtt;
	public SkillAtt skillAtt;
	public TouchAtt touchAtt;

	public int waveSubCnt { get; private set; }

	/// <summary>
	/// Caps Android at 60 fps and clears per-battle data; the rest of setup waits for Start, where
	/// the UI and camera can be reached.
	/// </summary>
	void Awake()
	{
		if(Application.platform == RuntimePlatform.Android) 
			Application.targetFrameRate = 60;

        playBoostScale = 1.0f;
		
		monsterWaveAtt = null;
		skillAtt = null;
		touchAtt = null;
	}

	void Start()
	{
		// Keeps the screen from dimming, because play can go on without input for long stretches.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// The parent of the main camera is the object moved between the home position (x 2000) and
		// the battle position (origin).
		gameCamera = Camera.main.transform.parent.gameObject;

		bgmAudioSource = gameObject.AddComponent<AudioSource>();
		// A panLevel of 0 plays the clip as 2D sound, so volume does not depend on where this
		// object is.
		bgmAudioSource.panLevel = 0;
		bgmAudioSource.clip = Resources.Load("Sound/bgm/bgm", typeof(AudioClip)) as AudioClip;
        bgmAudioSource.loop = true;

        touchAudioClip = Resources.Load("Sound/touch/touch", typeof(AudioClip)) as AudioClip;

        goldDropAudioSource = gameObject.AddComponent<AudioSource>();
        goldDropAudioSource.playOnAwake = false;
		goldDropAudioSource.panLevel = 0;

		uiAudioSource = gameObject.AddComponent<AudioSource>();
		uiAudioSource.playOnAwake = false;
		uiAudioSource.panLevel = 0;

		goldAudioclip = Resources.LoadAll<AudioClip>("Sound/gold");

		uiClickAudioClip = Resources.Load("Sound/uiSound/click", typeof(AudioClip)) as AudioClip;
		uiShopOpenAudioClip = Resources.Load("Sound/uiSound/shopOpen", typeof(AudioClip)) as AudioClip;
		uiArtefactOpenAudioClip = Resources.Load("Sound/uiSound/artefactOpen", typeof(AudioClip)) as AudioClip;
		uiPortalEnterAudioClip = Resources.Load("Sound/uiSound/portalEnter", typeof(AudioClip)) as AudioClip;

        effectSoundMute = false;
        vibrationOFF = false;

        battleState = BATTLE_STATE.ENTER;
		characterLevel = 1;
		characterLevelStep = 0;
		skillLevel = 1;
		touchLevel = 1;
		gold = 0;
		openGameStep = 1;
		currentGameStep = 0;

		waveSubCnt = 0;
		touchCnt = 0;

		monsterDamageFXPrefab = Resources.Load("Prefab/Etc/Damage_fx Prefab");
		monsterTouchFXPrefab = Resources.Load("Prefab/Etc/Touch_fx Prefab");

		Object knightPrefab = Resources.Load("Prefab/Character/Knight Prefab");
		GameObject knightObject = (GameObject)Instantiate(knightPrefab);
		knightScript = knightObject.AddComponent<Knight_Script>();

		monsterPrefab = new Object[5];
		monsterPrefab[0] = Resources.Load("Prefab/Character/Slime Prefab");
		monsterPrefab[1] = Resources.Load("Prefab/Character/Skeleton Prefab");
		monsterPrefab[2] = Resources.Load("Prefab/Character/Orc Prefab");
		monsterPrefab[3] = Resources.Load("Prefab/Character/Werwolf Prefab");
		monsterPrefab[4] = Resources.Load("Prefab/Character/Dragon Prefab");

		fxDamageSprites = Resources.LoadAll<Sprite>("Effect/monster_fx/damage_fx");
		fxMonsterTouchSprites = Resources.LoadAll<Sprite>("Effect/monster_fx/Touch_fx");

		monsters = new List<Monster_Script>();
		damageFXScripts = new List<FX_Monster_Damage_Script>();
		touchFXScripts = new List<FX_Monster_Touch_Script>();
		monsterDamageScripts = new List<UIDamage_Script>();
		goldDropScripts = new List<UIGoldDrop_Script>();

		bossMonster = null;

		UIManager.Inst.uiCharacter_Script.SetCharacterLevel(characterLevel);

		// Pre-warms ten inactive monsters for each of types 0 to 3 (forty in all). Type 4, the
		// dragon, is not pre-warmed, so CreateMonster instantiates one the first time a dragon
		// appears.
		for(int i=0; i<4; i++) {
			for(int j=0; j<10; j++) {
				GameObject monsterObject = (GameObject)Instantiate(monsterPrefab[i]);
				Monster_Script monsterScript = monsterObject.AddComponent<Monster_Script>();
				monsterScript.SetMonsterType(i);
				monsters.Add(monsterScript);
				monsterObject.SetActive(false);
			}
		}

		for(int i=0; i<10; i++) {
			UIDamage_Script uiDamageScript = UIDamage_Script.Create();
			monsterDamageScripts.Add(uiDamageScript);
			uiDamageScript.gameObject.SetActive(false);
		}

		for(int i=0; i<10; i++) {
			UIGoldDrop_Script goldDropScript = UIGoldDrop_Script.Create();
			goldDropScripts.Add(goldDropScript);
			goldDropScript.gameObject.SetActive(false);
		}

		for(int i=0; i<10; i++) {
			GameObject damageFxObject = (GameObject)Instantiate(monsterDamageFXPrefab);
			FX_Monster_Damage_Script damageFxScript = damageFxObject.GetComponent<FX_Monster_Damage_Script>();
			damageFXScripts.Add(damageFxScript);
			damageFxObject.SetActive(false);
		}

        // LoadData must come after the knight and the audio sources exist, because it changes the
        // knight's skin through SetCharacterLevel and sets the BGM mute flag.
        LoadData();
		bgmAudioSource.Play();
		MoveToHome();
    }

    public Sprite[] GetFXDamageSprites()
    {
        return fxDamageSprites;
    }

    public Sprite[] GetFXMonsterTouchSprites()
    {
        return fxMonsterTouchSprites;
    }

    /// <summary>
    /// Escape closes one layer at a time: options first, then the shop, then a pop-up. A pop-up is
    /// closed by running its OK action when it has only an OK button, or its cancel action
    /// otherwise. With nothing open, Escape opens options.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIManager.Inst.uiOption_Script.gameObject.activeSelf)
            {
                UIManager.Inst.uiOption_Script.gameObject.SetActive(false);
            }
            else if (UIManager.Inst.uiShop_Script.gameObject.activeSelf)
            {
                UIManager.Inst.uiShop_Script.gameObject.SetActive(false);
            }
            else if (UIManager.Inst.uiPopUp_Script.gameObject.activeSelf)
            {
                if (UIManager.Inst.uiPopUp_Script.popUpButtonType == POPUP_BUTTON_TYPE.POPUP_B_OK)
                {
                    PopUpOK(UIManager.Inst.uiPopUp_Script.popUpType);
                }
                else
                {
                    PopUpCancel(UIManager.Inst.uiPopUp_Script.popUpType);
                }
                UIManager.Inst.uiPopUp_Script.gameObject.SetActive(false);
            }
            else
            {
                UIManager.Inst.uiOption_Script.gameObject.SetActive(true);
                UIManager.Inst.uiOption_Script.RefreshButton();
            }
        }

        if (battleState != BATTLE_STATE.BATTLE) return;

        // The gauge charges by real frame time only while fever is at 300 and the touch counter
        // shows recent touches, so holding a fever with constant tapping fills it about one point
        // per second.
        if(UICharacter_Script.current.feverCnt == 300.0f && touchCnt > 0)
        {
            curSkillGauge += Time.deltaTime;
            UIManager.Inst.uiSkill_Script.SetSkillGauge(curSkillGauge, maxSkillGauge);
        }
    }

    /// <summary>
    /// Integer math gives a narrow band. For attack 99, max becomes 100 and min becomes
    /// 100*95/100-1 = 94. Because Random.Range with int arguments excludes the upper bound, rolls
    /// land from 94 to 99.
    /// </summary>
    void CalculCharacterAttack()
	{
        CharacterAtt characterAtt = DataManager.Inst.GetCharacterData(characterLevel);

        if (characterAtt != null)
        {
            characterMaxAttack = characterAtt.attack + 1;
            characterMinAttack = characterMaxAttack * 95 / 100 - 1;
        }
	}

	void OnApplicationQuit()
	{
		SaveData();
	}

	void SaveData()
	{
		// Gold is saved as a string and read back with Convert.ToInt64, which keeps the full long
		// range up to maxGold. The other values go through SetInt.
		EncryptedPlayerPrefs.SetString("gold", gold.ToString());
		EncryptedPlayerPrefs.SetInt("characterLV", characterLevel);
		EncryptedPlayerPrefs.SetInt("skillLV", skillLevel);
		EncryptedPlayerPrefs.SetInt("touchLV", touchLevel);
		EncryptedPlayerPrefs.SetInt("openGate", openGameStep);
		EncryptedPlayerPrefs.SetInt("currentGate", currentGameStep);
		EncryptedPlayerPrefs.SetInt("waveSubCnt", waveSubCnt);

		// Each option that is on sets its own bit: 16 for BGM, 4 for effect sounds, 1 for
		// vibration. LoadData reads back the same bits.
		int optionValue = 0;

		if(!bgmAudioSource.mute)
		{
			optionValue = optionValue | 16;
		}
		if(!effectSoundMute)
		{
			optionValue = optionValue | 4;
		}
		if(!vibrationOFF)
		{
			optionValue = optionValue | 1;
		}

		EncryptedPlayerPrefs.SetInt("option", optionValue);
	}

	void LoadData()
	{
		gold = System.Convert.ToInt64(EncryptedPlayerPrefs.GetString("gold", "0"));
		UIGameEtc_Script.current.GoldChange();

		// Goes through SetCharacterLevel rather than setting the field, so a stored level is
		// clamped to 1..99 and the attack range, UI and skin all follow it.
		SetCharacterLevel(EncryptedPlayerPrefs.GetInt("characterLV", 1));
		skillLevel = EncryptedPlayerPrefs.GetInt("skillLV", 1);
		touchLevel = EncryptedPlayerPrefs.GetInt("touchLV", 1);
		openGameStep = EncryptedPlayerPrefs.GetInt("openGate", 1);
		currentGameStep = EncryptedPlayerPrefs.GetInt("currentGate", 0);
		waveSubCnt = EncryptedPlayerPrefs.GetInt("waveSubCnt", 0);

		// The default of 21 is 16|4|1, which turns all three options on for a first run.
		int optionValue = EncryptedPlayerPrefs.GetInt("option", 21);// 00001 0101 (default)

		bgmAudioSource.mute = (optionValue & 16) == 0;
		effectSoundMute = (optionValue & 4) == 0;
		vibrationOFF = (optionValue & 1) == 0;
	}

    

    public void GameExit()
    {
        // Restores timeScale, because WaitForSeconds in the exit coroutine would never finish
        // while time is paused at 0.
        Time.timeScale = 1;
        StartCoroutine(Coroutine_DelayExit());
    }

	IEnumerator Coroutine_DelayExit()
	{
		yield return new WaitForSeconds(1.0f);

		Application.Quit();
	}

	/// <summary>
	/// Runs every frame by starting a fresh copy of itself at the end. Only
	/// ChangeBattleState(EXIT), MoveOpenShop and MoveOpenGate end the chain, through
	/// StopAllCoroutines. Each frame it hit-tests touches against monsters and feeds touchCnt.
	/// </summary>
	IEnumerator CheckTouchCnt()
	{
		yield return null;

		bool isTouch = false;

		for(int i=0; i<Input.touches.Length; i++)
		{
			// 빠르게 터치하는 경우 TouchPhase.Began이 인식 안 되는 경우가 발생 -> moved 추가
			if(Input.touches[i].phase == TouchPhase.Moved)
			{
				// A touch only counts while touchCnt is below 2, so the counter never goes above 2
				// from this loop.
				if(touchCnt < 2)
				{
					isTouch = true;
				}

				if(UICamera.isOverUI == false)
				{
					// Moving touches shorter than 5 pixels per frame are ignored for damage, so a
					// resting finger does not keep hitting.
					if(Input.touches[i].deltaPosition.magnitude > 5)
					{
						// 레이캐스팅과 몬스터 스크립트 가져오기
						Ray ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
						RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

						if(hit.collider != null)
						{
							Monster_Script monsterScript = hit.collider.GetComponent<Monster_Script>();

							if(monsterScript != null)
							{
								monsterScript.OnTouchDamage();
							}
						}
					}
				}
			}
			else if(Input.touches[i].phase == TouchPhase.Began)
			{
				if(touchCnt < 2)
				{
					isTouch = true;
				}

				if(UICamera.isOverUI == false)
				{
					// 레이캐스팅과 몬스터 스크립트 가져오기
					Ray ray = Camera.main.ScreenPointToRay(Input.touches[i].position);
					RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

					if(hit.collider != null)
					{
						Monster_Script monsterScript = hit.collider.GetComponent<Monster_Script>();

						if(monsterScript != null)
						{
							monsterScript.OnTouchDamage();
						}
					}
				}
			}
		}

		// The first touch sets touchCnt to 1 and starts the release chain. A later touch only
		// raises the count. Example: touches in two frames raise it to 2; the release chain then
		// brings it to 1 after 0.2 s and to 0 after 0.4 s.
		if(isTouch)
		{
			if(touchCnt <= 0)
			{
				touchCnt = 1;
                StartCoroutine(ReleaseTouchCnt(0.2f));
			}
			else
			{
				touchCnt++;
			}
		}

		StartCoroutine(CheckTouchCnt());
	}

	/// <summary>
	/// Lowers touchCnt once per interval and reschedules itself until the count reaches 0, so a
	/// single chain drains whatever CheckTouchCnt has added.
	/// </summary>
	IEnumerator ReleaseTouchCnt(float nextTime)
	{
		yield return new WaitForSeconds(nextTime);

		touchCnt--;

		if(touchCnt > 0)
		{
			StartCoroutine(ReleaseTouchCnt(nextTime));
		}
	}

	/// <summary>
	/// Every 24th sub-wave ends the step and returns home; any other value starts the next wave
	/// once the field is clear. With a step starting at sub-wave 1, dragons fall at 8 and 16, which
	/// continue, and at 24, which ends the step.
	/// </summary>
	public void BossMonsterDead()
	{
		bossMonster = null;
        if (waveSubCnt % 24 == 0)
        {
           StartCoroutine(DelayMoveToHome());
        }
        else
        {
            StartCoroutine(SetNextWave());
        }
    }

	IEnumerator DelayMoveToHome()
	{
		while(true)
		{
			// Polls every frame until all spawned monsters are reported dead.
			if(mAliveCnt == 0)
			{
				break;
			}

			yield return null;
		}
        yield return new WaitForSeconds(3.0f);

		// Beating the furthest open portal unlocks the next one, up to 9. Replaying an earlier
		// step does not unlock anything.
		if(openGameStep < 9)
		{
			if(currentGameStep == openGameStep)
			{
				openGameStep++;
			}
		}

		// Zeroing these makes the saved state show no battle in progress.
		currentGameStep = 0;
		waveSubCnt = 0;

		ChangeBattleState(BATTLE_STATE.EXIT);
	}

	/// <summary>
	/// Reuses the first inactive damage effect from the pool, and grows the pool with a new
	/// instance only when all are busy. The find flag makes sure only one pooled effect is started
	/// per call.
	/// </summary>
	public void ShowDamageFX(Vector3 pos)
	{
		bool find = false;

		foreach(FX_Monster_Damage_Script damageFXScript in damageFXScripts)
		{
			if(find == false)
			{
				if(damageFXScript.gameObject.activeSelf == false)
				{
					damageFXScript.SetPosition(pos);
					damageFXScript.gameObject.SetActive(true);
					find = true;
				}
			}
		}

		if(!find)
		{
			GameObject damageFxObject = (GameObject)Instantiate(monsterDamageFXPrefab);
			FX_Monster_Damage_Script damageFxScript = damageFxObject.GetComponent<FX_Monster_Damage_Script>();
			damageFxScript.SetPosition(pos);
			damageFXScripts.Add(damageFxScript);
		}
	}

	public void ShowTouchFX(Vector3 pos)
	{
		bool find = false;

		foreach(FX_Monster_Touch_Script touchFXScript in touchFXScripts)
		{
			if(find == false)
			{
				if(touchFXScript.gameObject.activeSelf == false)
				{
					touchFXScript.SetPosition(pos);
					touchFXScript.gameObject.SetActive(true);
					find = true;
				}
			}
		}

		if(!find)
		{
			GameObject touchFxObject = (GameObject)Instantiate(monsterTouchFXPrefab);
			FX_Monster_Touch_Script touchFxScript = touchFxObject.GetComponent<FX_Monster_Touch_Script>();
			touchFxScript.SetPosition(pos);
			touchFXScripts.Add(touchFxScript);
		}
	}
		
	/// <summary>
	/// The drop is clamped so gold never passes maxGold. Example: with gold at maxGold-10 and a
	/// drop of 50, only 10 is added and shown. When gold is already at the cap the drop becomes 0
	/// and nothing is displayed.
	/// </summary>
	public void MonsterDead(long dropGold)
	{
        curSkillGauge += 2;
        killCount++;
		UIManager.Inst.uiGameEtc_Script.SetKillCnt(killCount);
		mAliveCnt--;
		UIManager.Inst.uiSkill_Script.SetSkillGauge(curSkillGauge, maxSkillGauge);

		if(gold + dropGold >= maxGold)
		{
			dropGold = maxGold - gold;
			gold = maxGold;
		}
		else
		{
			gold += dropGold;
		}

		if(dropGold > 0)
			DisplayGoldDrop(dropGold);
	}

    /// <summary>
    /// Returns early when the scale is unchanged, so the background and the knight are only told
    /// about real changes.
    /// </summary>
    public void ChangeBoostScale(float scale)
    {
        if (playBoostScale == scale)
        {
            return;
        }

        playBoostScale = scale;
        BackGroundManager.Inst.ChangeBoostScale();
        knightScript.ChangeBoostScale();
    }

	/// <summary>
	/// Clamps to 1..99, then works out the skin tier as floor((level-1)/24.5). Levels 1 to 25 give
	/// 0; 26 gives 1 (25/24.5≈1.02); 50 gives 2; 75 gives 3; 99 gives 4. The skin is reloaded only
	/// when the tier changes, using names level1 to level5.
	/// </summary>
	void SetCharacterLevel(int level)
	{
		characterLevel = level;

		if(characterLevel > 99)
		{
			characterLevel = 99;
		}

		if(characterLevel < 1)
		{
			characterLevel = 1;
		}

		int levelStepValue = Mathf.FloorToInt((characterLevel - 1) / 24.5f);

		CalculCharacterAttack();
		UIManager.Inst.uiCharacter_Script.SetCharacterLevel(characterLevel);

		if(levelStepValue != characterLevelStep)
		{
			characterLevelStep = levelStepValue;
			knightScript.ChangeSkin("level" + (characterLevelStep + 1));
		}
	}

	public void OnLevelUpButtonPressed()
	{
		SetCharacterLevel(characterLevel + 1);
	}

	public void OnLevelDownButtonPressed()
	{
		SetCharacterLevel(characterLevel - 1);
	}

	public void OnSkill1stButtonPressed()
	{
		if(vibrationOFF == false) {
			StartCoroutine(Skill1Vibration());
		}

		knightScript.Start1stSkill();
		// The first skill spends half of the 200-point gauge; the second, below, empties it.
		curSkillGauge -= 100;

		if(UIManager.Inst.uiSkill_Script != null) 
			UIManager.Inst.uiSkill_Script.SetSkillGauge(curSkillGauge, maxSkillGauge);
	}

	public void OnSkill2ndButtonPressed()
	{
		if(vibrationOFF == false) {
			StartCoroutine(Skill2Vibration());
		}

		knightScript.Start2ndSkill();
		curSkillGauge = 0;

		if(UIManager.Inst.uiSkill_Script != null) 
			UIManager.Inst.uiSkill_Script.SetSkillGauge(curSkillGauge, maxSkillGauge);
	}

	/// <summary>
	/// Three short buzzes 0.1 s apart. The second skill's pattern waits 0.6 s first and then buzzes
	/// four times.
	/// </summary>
	IEnumerator Skill1Vibration()
	{
		Handheld.Vibrate();

		yield return new WaitForSeconds(0.1f);

		Handheld.Vibrate();

		yield return new WaitForSeconds(0.1f);

		Handheld.Vibrate();
	}

	IEnumerator Skill2Vibration()
	{
		yield return new WaitForSeconds(0.6f);

		Handheld.Vibrate();

		yield return new WaitForSeconds(0.1f);

		Handheld.Vibrate();

		yield return new WaitForSeconds(0.1f);

		Handheld.Vibrate();

		yield return new WaitForSeconds(0.1f);

		Handheld.Vibrate();
	}
		
	/// <summary>
	/// Stops at 25, which matches GetTouchUpCost returning 0 at that level. The data is reloaded so
	/// the new level takes effect in the current battle. OnSkillLevelUp follows the same pattern.
	/// </summary>
	public void OnTouchLevelUp()
	{
		if(touchLevel < 25)
		{
			touchLevel++;
			touchAtt = DataManager.Inst.GetTouchData(touchLevel);
		}
	}

	public void OnSkillLevelUp()
	{
		if(skillLevel < 25)
		{
			skillLevel++;
			skillAtt = DataManager.Inst.GetSkillData(skillLevel);
		}
	}
		
	/// <summary>
	/// Hits every active, living monster within 70 units horizontally of xPos, and rolls damage
	/// separately for each one. skillAtt must already be set by BattleStartCor. The result is
	/// floored at 1 so weak rolls still do damage.
	/// </summary>
	public void SetSkillDamage(float xPos)
	{
		foreach(Monster_Script monster in monsters)
		{
			if(monster.gameObject.activeSelf && monster.IsDead() == false)
			{
				if(Mathf.Abs(monster.transform.position.x - xPos) <= 70f)
				{
					float skillDamage = Random.Range(characterMinAttack, characterMaxAttack) * skillAtt.skill2Pow;

					if(skillDamage < 1)
					{
						skillDamage = 1;
					}

					monster.GetDamage(skillDamage, false, 1);
				}
			}
		}
	}

	public void DisplayDamage(Vector3 pos, int damage, bool isTouchPlus)
	{
		bool find = false;

		foreach(UIDamage_Script uiDamageScript in monsterDamageScripts)
		{
			if(find == false)
			{
				if(uiDamageScript.gameObject.activeSelf == false)
				{
					uiDamageScript.gameObject.SetActive(true);
					uiDamageScript.DisplayDamage(pos, damage, isTouchPlus);
					find = true;
				}
			}
		}

		if(!find)
		{
			UIDamage_Script uiDamageScript = UIDamage_Script.Create();
			uiDamageScript.DisplayDamage(pos, damage, isTouchPlus);
			monsterDamageScripts.Add(uiDamageScript);
		}
	}

	/// <summary>
	/// Uses the same pooling as the damage numbers, then plays one of the loaded gold clips, chosen
	/// at random, unless effect sounds are muted.
	/// </summary>
	public void DisplayGoldDrop(long dropGold)
	{
		bool find = false;

		foreach(UIGoldDrop_Script uiGoldDropScript in goldDropScripts)
		{
			if(find == false)
			{
				if(uiGoldDropScript.gameObject.activeSelf == false)
				{
					uiGoldDropScript.gameObject.SetActive(true);
					uiGoldDropScript.SetGold(dropGold);
					find = true;
				}
			}
		}

		if(!find)
		{
			UIGoldDrop_Script uiGoldDropScript = UIGoldDrop_Script.Create();
			uiGoldDropScript.SetGold(dropGold);
			goldDropScripts.Add(uiGoldDropScript);
		}

		if(!effectSoundMute)
			goldDropAudioSource.PlayOneShot(goldAudioclip[Random.Range(0, goldAudioclip.Length)]);
	}

	public void PlayUIClickSound()
	{
		if(!effectSoundMute)
		uiAudioSource.PlayOneShot(uiClickAudioClip);
	}

	public void PlayUIShopOpenSound()
	{
		if(!effectSoundMute)
		uiAudioSource.PlayOneShot(uiShopOpenAudioClip);
	}

	public void PlayUIArtefactOpenSound()
	{
		if(!effectSoundMute)
		uiAudioSource.PlayOneShot(uiArtefactOpenAudioClip);
	}

	public void PlayUIPortalEnterSound()
	{
		if(!effectSoundMute)
		uiAudioSource.PlayOneShot(uiPortalEnterAudioClip);
	}

	public bool IsBGMMute()
	{
		return bgmAudioSource.mute;
	}

	public void ChangeBGMMute()
	{
		bgmAudioSource.mute = !bgmAudioSource.mute;
	}

	/// <summary>
	/// The new mute state is pushed only to the knight and to monsters active right now.
	/// </summary>
	public void ChangeEffectSoundMute()
	{
		
		effectSoundMute = !effectSoundMute;
		knightScript.ChangeEffectSoundMute(effectSoundMute);

		foreach(Monster_Script monster in monsters)
		{
			if(monster.gameObject.activeSelf)
			{
				monster.ChangeEffectSoundMute(effectSoundMute);
			}
		}
	}

	public void ChangeVibrationOFF()
	{
		vibrationOFF = !vibrationOFF;
	}

	/// <summary>
	/// Returns 0 at the level cap. When there is no data for the next level it returns maxGold, a
	/// price that gold can never exceed. The skill and touch getters below follow the same rules
	/// with a cap of 25.
	/// </summary>
	public long GetLevelUpCost()
	{
		if(characterLevel == 99)
		{
			return 0;
		}

		CharacterAtt characterAtt = DataManager.Inst.GetCharacterData(characterLevel + 1);

		if(characterAtt == null)
		{
			return maxGold;
		}

		return characterAtt.upgradeGold;
	}

	public long GetSkillUpCost()
	{
        if (skillLevel == 25)
        {
            return 0;
        }

        SkillAtt skillAtt = DataManager.Inst.GetSkillData(skillLevel + 1);

        if (skillAtt == null)
        {
            return maxGold;
        }

        return skillAtt.skillUpGold;

    }

	public long GetTouchUpCost()
	{
        if (touchLevel == 25)
        {
            return 0;
        }

        TouchAtt touchAtt = DataManager.Inst.GetTouchData(touchLevel + 1);

        if (touchAtt == null)
        {
            return maxGold;
        }

        return touchAtt.touchUpGold;
    }

	

	/// <summary>
	/// Declining to continue restarts the current step from its first sub-wave, because isContinue
	/// is false.
	/// </summary>
	public void PopUpCancel(POPUP_TYPE type)
	{
		if(type == POPUP_TYPE.POPUP_LEADCONTINUE)
		{
			// 처음부터
			BattleStart(currentGameStep, false);
		}
	}

	public void PopUpOK(POPUP_TYPE type)
	{
		if(type == POPUP_TYPE.POPUP_QUIT)
		{
			UIManager.Inst.ChangeToBlack();
			GameExit();
		}
		else if(type == POPUP_TYPE.POPUP_TOHOME)
		{
			if(Time.timeScale == 0)
			{
				Time.timeScale = 1;
			}

			UIManager.Inst.ChangeToBlack();
			ChangeBattleState(BATTLE_STATE.EXIT);
		}
		else if(type == POPUP_TYPE.POPUP_LEVELUP)
		{
			// The cost is read before the level goes up, so the price paid is the one for the
			// level being bought.
			gold -= GetLevelUpCost();
			OnLevelUpButtonPressed();
			UIGameEtc_Script.current.GoldChange();
			UIShop_Script.current.RefreshShop();
		}
		else if(type == POPUP_TYPE.POPUP_SKILLUP)
		{
			gold -= GetSkillUpCost();
			OnSkillLevelUp();
			UIGameEtc_Script.current.GoldChange();
			UIShop_Script.current.RefreshShop();
		}
		else if(type == POPUP_TYPE.POPUP_TOUCHUP)
		{
			gold -= GetTouchUpCost();
			OnTouchLevelUp();
			UIGameEtc_Script.current.GoldChange();
			UIShop_Script.current.RefreshShop();
		}
		else if(type == POPUP_TYPE.POPUP_LEADCONTINUE)
		{
			// Continuing keeps the saved waveSubCnt, so the battle resumes at the sub-wave where
			// it stopped.
			BattleStart(currentGameStep, true);
		}
		else if(type == POPUP_TYPE.POPUP_FLEE)
		{
			// Undoes the pause set by CreateMonsterCor when too many monsters were alive.
			Time.timeScale = 1.0f;
			ChangeBattleState(BATTLE_STATE.EXIT);
		}
	}

	//=============================================
	//	맵(배틀) 관련
	IEnumerator BattleStartCor(int selectedStep, bool isContinue)
	{
		// State changes only after the screen has faded to black, so the reset is hidden. The new
		// state ends in ENTER; spawning starts only when ChangeBattleState(BATTLE) is called.
		yield return StartCoroutine(UIManager.Inst.ToBlack());

		currentGameStep = selectedStep;

		if(!isContinue)
		{
			// A fresh start jumps to the first sub-wave of the chosen step: step 1 gives 1 and
			// step 2 gives 25. Each step spans 24 sub-waves.
			waveSubCnt = (selectedStep - 1) * 24 + 1;
		}
		playBoostScale = 1.0f;
		touchCnt = 0;
		killCount = 0;
		mAliveCnt = 0;
		monsterCreateLoop = true;

		CalculCharacterAttack();

		monsterWaveAtt = DataManager.Inst.GetMonsterWaveData(waveSubCnt);
		skillAtt = DataManager.Inst.GetSkillData(skillLevel);
		touchAtt = DataManager.Inst.GetTouchData(touchLevel);
		bossMonster = null;

		gameCamera.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		UIManager.Inst.uiGameEtc_Script.SetKillCnt(killCount);
		UIManager.Inst.uiGameEtc_Script.SetMapGageDragon(waveSubCnt);
		UIManager.Inst.uiGameEtc_Script.ChangeHomeMode(false);
		UIManager.Inst.uiSkill_Script.gameObject.SetActive(true);
		curSkillGauge = 0.0f;
		UIManager.Inst.uiSkill_Script.SetSkillGauge(curSkillGauge, maxSkillGauge);
		UIManager.Inst.uiCharacter_Script.feverCnt = 0;
		BackGroundManager.Inst.MoveBattleArea();
		knightScript.MoveBattleArea();

		ChangeBattleState(BATTLE_STATE.ENTER);
		yield return StartCoroutine(UIManager.Inst.ToClear());
    }

	public void BattleStart(int selectedStep, bool isContinue)
	{
		PlayUIPortalEnterSound();
		StartCoroutine(BattleStartCor(selectedStep, isContinue));
	}

	public void ChangeBattleState(BATTLE_STATE state)
	{
		battleState = state;

		// Entering battle starts five one-off spawns staggered 1.0 to 1.8 s apart and one
		// self-rescheduling spawn chain at 4 s. It also starts the 120 s wave timer and a 90 s
		// mid-boss.
		if(battleState == BATTLE_STATE.BATTLE)
		{
			StartCoroutine(CheckTouchCnt());

			StartCoroutine(CreateMonsterCor(1.0f, false));
			StartCoroutine(CreateMonsterCor(1.2f, false));
			StartCoroutine(CreateMonsterCor(1.4f, false));
			StartCoroutine(CreateMonsterCor(1.6f, false));
			StartCoroutine(CreateMonsterCor(1.8f, false));
			StartCoroutine(CreateMonsterCor(4.0f, true));
			StartCoroutine(CntMonsterCreateType());
			StartCoroutine(CreateMiddleBossMonster(90.0f));
		}
		else if(battleState == BATTLE_STATE.EXIT)
		{
			// Ends every coroutine on this component, including touch polling, spawn chains and
			// wave timers, before walking home.
			StopAllCoroutines();
			UIManager.Inst.ChangeToBlack();
			knightScript.MoveHomeWait();
		}
	}

    /// <summary>
    /// Every 120 s either moves to the next sub-wave and re-arms itself with a new mid-boss, or, on
    /// a multiple of 8, ends the regular wave with a dragon instead.
    /// </summary>
    IEnumerator CntMonsterCreateType()
    {
        yield return new WaitForSeconds(120.0f);

        if (waveSubCnt % 8 == 0)
        {
            StartCoroutine(SpawnDragon());
        }
        else
        {
            waveSubCnt++;
            monsterWaveAtt = DataManager.Inst.GetMonsterWaveData(waveSubCnt);

            StartCoroutine(CntMonsterCreateType());
            StartCoroutine(CreateMiddleBossMonster(90.0f));
        }
    }

    /// <summary>
    /// Stops the spawn chain, waits for the field to clear, then spawns the dragon as the tracked
    /// boss. The three subordinate waves run in order, each waiting for the previous one to finish.
    /// </summary>
    IEnumerator SpawnDragon()
	{
		monsterCreateLoop = false;

		while(true)
		{
			if(mAliveCnt == 0)
			{
				break;
			}

			yield return null;
		}
        mAliveCnt++;
        bossMonster = CreateMonster(4, isBoss:true);

        yield return StartCoroutine(SpawnDragonSubordinates(0.7f));
        yield return StartCoroutine(SpawnDragonSubordinates(0.4f));
        yield return StartCoroutine(SpawnDragonSubordinates(0.1f));
	}

    IEnumerator SetNextWave()
    {
		while(true)
		{
			if(mAliveCnt == 0)
			{
				break;
			}

			yield return null;
		}

		// Advances the sub-wave and restarts the same spawn set that ChangeBattleState(BATTLE)
		// uses. Unlike BattleStartCor, it does not reload monsterWaveAtt here.
		waveSubCnt++;
		UIManager.Inst.uiGameEtc_Script.SetMapGageDragon(waveSubCnt);
		monsterCreateLoop = true;

		StartCoroutine(CreateMonsterCor(1.0f, false));
		StartCoroutine(CreateMonsterCor(1.2f, false));
		StartCoroutine(CreateMonsterCor(1.4f, false));
		StartCoroutine(CreateMonsterCor(1.6f, false));
		StartCoroutine(CreateMonsterCor(1.8f, false));
		StartCoroutine(CreateMonsterCor(4.0f, true));
        StartCoroutine(CntMonsterCreateType());
        StartCoroutine(CreateMiddleBossMonster(90.0f));
    }

	/// <summary>
	/// Waits until the boss's HP rate falls below the threshold, then spawns ten one-off monsters
	/// 0.2 s apart. It leaves early if the boss is gone, so later thresholds are skipped once the
	/// dragon dies.
	/// </summary>
	IEnumerator SpawnDragonSubordinates(float checkHPRate)
	{
		while(true)
		{
			if(bossMonster == null) break;

			if(bossMonster.GetHPRate() < checkHPRate)
			{
				StartCoroutine(CreateMonsterCor(0.0f, false));
				StartCoroutine(CreateMonsterCor(0.2f, false));
				StartCoroutine(CreateMonsterCor(0.4f, false));
				StartCoroutine(CreateMonsterCor(0.6f, false));
				StartCoroutine(CreateMonsterCor(0.8f, false));
				StartCoroutine(CreateMonsterCor(1.0f, false));
				StartCoroutine(CreateMonsterCor(1.2f, false));
				StartCoroutine(CreateMonsterCor(1.4f, false));
				StartCoroutine(CreateMonsterCor(1.6f, false));
				StartCoroutine(CreateMonsterCor(1.8f, false));

				break;
			}

			yield return null;
		}
	}

	IEnumerator CreateMiddleBossMonster(float nextTime)
	{
		yield return new WaitForSeconds(nextTime);
		mAliveCnt++;
		// Spawns the wave's highest type flagged as a boss. This monster is not stored in
		// bossMonster.
		CreateMonster(monsterWaveAtt.monsterCreateValue, isBoss:true);
	}

	IEnumerator CreateMonsterCor(float nextTime, bool nextCreate = true)
	{
		yield return new WaitForSeconds(nextTime);
		mAliveCnt++;
		int createType = 0;

		// Half the time it spawns the wave's top type; otherwise it picks uniformly from 0 to that
		// type (the int Range upper bound is exclusive, hence +1). With a top type of 2, type 2
		// appears 1/2 + 1/6 = 2/3 of the time.
		if(Random.Range(0, 2) == 0)
		{
			createType = monsterWaveAtt.monsterCreateValue;
		}
		else
		{
			createType = Random.Range(0, monsterWaveAtt.monsterCreateValue + 1);
		}
		CreateMonster(createType);

		if(nextCreate && monsterCreateLoop)
		{
			// The next spawn delay grows as more monsters are alive: up to 0.4 s at 5 or fewer,
			// 0.4 to 1 s above 5, 1.3 to 1.7 s above 10, and 1.8 to 2.2 s above 15. Above 26 the
			// game pauses, stops all coroutines and offers the flee pop-up.
			if(mAliveCnt > 26)
			{
				Time.timeScale = 0;
				StopAllCoroutines();
				UIPopUp_Script.current.gameObject.SetActive(true);
				UIPopUp_Script.current.OpenPopUp("Too many monsters!!\nGoing to town.", POPUP_TYPE.POPUP_FLEE, POPUP_BUTTON_TYPE.POPUP_B_OK);
			}
			else if(mAliveCnt > 15)
			{
				StartCoroutine(CreateMonsterCor(Random.Range(1.8f, 2.2f), true));
			}
			else if(mAliveCnt > 10)
			{
				StartCoroutine(CreateMonsterCor(Random.Range(1.3f, 1.7f), true));
			}
			else if(mAliveCnt > 5)
			{
				StartCoroutine(CreateMonsterCor(Random.Range(.4f, 1f), true));
			}
			else
			{
				StartCoroutine(CreateMonsterCor(Random.Range(0f, .4f), true));
			}
		}
	}

	/// <summary>
	/// Dragons (type 4) take their stats from the dragon table, indexed by waveSubCnt/8, so
	/// sub-wave 8 uses entry 1 and sub-wave 24 uses entry 3. Other types come from the current
	/// wave. It reuses an inactive pooled monster of the same type, or instantiates and registers a
	/// new one.
	/// </summary>
	Monster_Script CreateMonster(int createType, bool isBoss = false)
	{
		MonsterAtt monsterAtt = null;

		if(createType == 4)
		{
			monsterAtt = DataManager.Inst.GetDragonData(waveSubCnt / 8);
		}
		else
		{
			monsterAtt = monsterWaveAtt.GetMonsterAtt(createType);
		}

		foreach(Monster_Script item in monsters)
		{
			if(!item.gameObject.activeSelf && item.GetMonsterType() == createType) {
				item.gameObject.SetActive(true);
				item.ResetData(monsterAtt, isBoss);
				return item;
			}
		}

		GameObject monsterObject = (GameObject)Instantiate(monsterPrefab[createType]);
		Monster_Script monsterScript = monsterObject.AddComponent<Monster_Script>();
		monsterScript.SetMonsterType(createType);
		monsterScript.ResetData(monsterAtt, isBoss);
		monsters.Add(monsterScript);
		return monsterScript;
	}

	public void BattleEndMoveToHome()
	{
		StartCoroutine(BattleEndMoveToHomeCor());
	}

	/// <summary>
	/// Waits for the black overlay to reach full opacity so the teleport home is not visible. It
	/// compares for exactly 1.0.
	/// </summary>
	IEnumerator BattleEndMoveToHomeCor()
	{
		while(true)
		{
			if(UIManager.Inst.GetBlackAlpha() == 1.0f)
			{
				break;
			}

			yield return null;
		}

		MoveToHome();
		UIManager.Inst.ChangeToClear();
	}

	/// <summary>
	/// Deactivates every monster back into the pool and clears the battle counters. It also saves
	/// progress, so returning home acts as a checkpoint.
	/// </summary>
	public void MoveToHome()
	{
		gameCamera.transform.position = new Vector3(2000.0f, 0.0f, 0.0f);
		UIManager.Inst.uiGameEtc_Script.ChangeHomeMode(true);
		UIManager.Inst.uiSkill_Script.gameObject.SetActive(false);
		UIManager.Inst.uiCharacter_Script.feverCnt = 0;

		foreach(Monster_Script monster in monsters) {
			if(monster.gameObject.activeSelf)
				monster.gameObject.SetActive(false);
		}

        playBoostScale = 1.0f;
		touchCnt = 0;
		killCount = 0;
		mAliveCnt = 0;
		SaveData();
		BackGroundManager.Inst.MoveHome();
		knightScript.MoveHome();
	}

	public IEnumerator MoveOpenShop()
	{
		// Cancels any running battle or touch coroutine on this component before the knight walks
		// to the shop.
		StopAllCoroutines();
		yield return StartCoroutine(knightScript.MoveToShop());

		BackGroundManager.Inst.ShopSpriteChange(true);
		UIShop_Script.current.gameObject.SetActive(true);
		UIShop_Script.current.RefreshShop();
		PlayUIShopOpenSound();
	}

	public IEnumerator MoveOpenGate()
	{
		StopAllCoroutines();
		yield return StartCoroutine(knightScript.MoveToGate());

		UIGate_Script.current.gameObject.SetActive(true);
		PlayUIArtefactOpenSound();
	}
}
