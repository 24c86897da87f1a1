/*
 * Drives the knight through two Spine tracks: track 0 holds the looping base clip (wait, run or
 * back) and track 1 holds one-shot overlays (jump1, jump2, skill1, skill2). Update reads the
 * stored TrackEntry times to choose sword and skill1 effect frames. Spine events play sounds or
 * fire the second skill, and the end handler moves game state on when the jumps finish. The
 * trigger collider deals damage while the battle state is BATTLE, and the two coroutines walk the
 * knight to the shop or the gate.
 */
using UnityEngine;
using Spine;
using System.Collections;


public class Knight_Script : CharacterBase_Script {

	SpriteRenderer sword_Fx;
	SpriteRenderer skill1_Fx;
	Sprite[] sword_Fx_sprites;
	Sprite[] skill1_Fx_sprites;
	GameObject[] skillFXObjects = null;

	AudioSource skillAudioSource = null;
	AudioClip skill2AudioClip;
	AudioClip skill1AudioClip;
	AudioSource skillSpellAudioSource = null;
	AudioClip skillSpellAudioClip;
	
	AudioSource swordAudioSource = null;
	AudioClip[] swordAudioClip;
	
	AudioSource walkAudioSource = null;
	AudioClip walkAudioClip;

	static float[] clickDamagePer = { 0.1f, 0.2f, 0.5f };

	CircleCollider2D attackCollider;
	/// <summary>
	/// Name of the current track 0 clip; ChangeSkin replays it, and the walk coroutines check it so
	/// they don't restart back.
	/// </summary>
	string curAniName;

	public override void Awake () {
		base.Awake();

		for (int i = 0; i < transform.childCount; i++ ) {
			var obj = transform.GetChild(i).gameObject;
			if ( obj.name.Contains("Sword_Fx_Sprite")) {
				sword_Fx = obj.GetComponent<SpriteRenderer>();
			} else if ( obj.name.Contains("Skill1_Fx_Sprite")) {
				skill1_Fx = obj.GetComponent<SpriteRenderer>();
			}
		}

		sword_Fx_sprites = Resources.LoadAll<Sprite>("Effect/Knight_fx/Sword_fx");
		LoadSkill1Sprites();

		attackCollider = transform.GetComponent<CircleCollider2D>();

		// One pooled effect object per sword frame; Invoke2ndSkill uses the first seven, so the
		// sword folder needs at least seven sprites.
		skillFXObjects = new GameObject[sword_Fx_sprites.Length];
		Object skillPrefab = Resources.Load("Prefab/Etc/Skill Prefab");
		for ( int i = 0; i < sword_Fx_sprites.Length; i++ ) {
			GameObject skillObj = Instantiate(skillPrefab) as GameObject;
			skillObj.SetActive(false);
			skillFXObjects[i] = skillObj;
		}
		
		
		skillAudioSource = gameObject.AddComponent<AudioSource>();
		skill2AudioClip = Resources.Load("Sound/skill/lightning_storm", typeof(AudioClip)) as AudioClip;
		skill1AudioClip = Resources.Load("Sound/skill/skill1", typeof(AudioClip)) as AudioClip;

		skillAudioSource.playOnAwake = false;
		// A panLevel of 0 makes each source play as plain 2D sound.
		skillAudioSource.panLevel = 0;

		skillSpellAudioSource = gameObject.AddComponent<AudioSource>();
		skillSpellAudioClip = Resources.Load("Sound/skill/lightning_spell", typeof(AudioClip)) as AudioClip;
		
		skillSpellAudioSource.playOnAwake = false;
		skillSpellAudioSource.panLevel = 0;
		
		
		swordAudioSource = gameObject.AddComponent<AudioSource>();
		swordAudioClip = Resources.LoadAll<AudioClip>("Sound/attack/sword"); 
		
		swordAudioSource.playOnAwake = false;
		swordAudioSource.panLevel = 0;
		
		walkAudioSource = gameObject.AddComponent<AudioSource>();
		walkAudioClip = Resources.Load("Sound/attack/walk", typeof(AudioClip)) as AudioClip;
		
		walkAudioSource.playOnAwake = false;
		walkAudioSource.panLevel = 0;


		// This must be set before ChangeSkin, which replays this clip on track 0.
		curAniName = "wait";

		ChangeSkin("level1");
		gameObject.layer = 11;
	}
	
	public void LoadSkill1Sprites( ) 
	{
		skill1_Fx_sprites = null;
		// The folder depends on the current skill level, so calling this again after a level
		// change loads that level's frames; the shown sprite is cleared so an old frame does not
		// stay on screen.
		skill1_Fx_sprites = Resources.LoadAll<Sprite>("Effect/Skill1_fx/Skill1_" + GameManager.Inst.skillLevel);

		skill1_Fx.sprite = null;
	}
	
	void Start() {
		StartCoroutine(EyeBlink());
	}

	void Update() {
		
		// sword Fx
		if ( trackEntrys[0] != null ) {
			if ( trackEntrys[0].animation.name == "run" ) {
				if ( trackEntrys[1] == null ) {
					// Keeps only the fraction of the loop, because time keeps growing on a looping
					// entry; for example time 2.35 over endTime 1 gives 0.35, which is frame 3 of
					// 10. This needs at least 10 sword sprites.
					float t = trackEntrys[0].time / trackEntrys[0].endTime;
					t -= Mathf.Floor(t);
					int index = Mathf.FloorToInt( t * 10);
					sword_Fx.sprite = sword_Fx_sprites[index];
				} else {
					sword_Fx.sprite = null;
					
					if ( trackEntrys[1].animation.name == "skill1" && trackEntrys[1].time < trackEntrys[1].endTime ) {
						float t = trackEntrys[1].time / trackEntrys[1].endTime;
						t -= Mathf.Floor(t);
						// Skill1 is spread over 14 frames, so each level folder needs at least 14
						// sprites; the frame only updates until the entry reaches its end.
						int index = Mathf.FloorToInt( t  * 14);
						
						skill1_Fx.sprite = skill1_Fx_sprites[index];
					}
				}
				
				
			} else {
				sword_Fx.sprite = null;
			}
		} 
	}

	public void ChangeBoostScale()
	{
		skeletonAnimation.timeScale = GameManager.Inst.playBoostScale;
	}

	IEnumerator EyeBlink()
	{
		// Shows the eye2 attachment for 0.1 s every 3 to 8 s, then starts the next blink as a new
		// coroutine.
		yield return new WaitForSeconds(Random.Range(3f,8f));
		skeletonAnimation.skeleton.SetAttachment("eye2", "eye2");
		yield return new WaitForSeconds(0.1f);
		skeletonAnimation.skeleton.SetAttachment("eye2", null);
		StartCoroutine(EyeBlink());
	}
	
	void OnTriggerStay2D(Collider2D other) 
	{
		// Contact deals no damage outside BATTLE, for example while jump1 is still playing.
		if ( GameManager.Inst.battleState != BATTLE_STATE.BATTLE )
			return ;
		
		Monster_Script monster = other.gameObject.GetComponent<Monster_Script>();
		if ( monster != null && monster.CanDamaged() ) {
			float dmg = Random.Range(GameManager.Inst.characterMinAttack, GameManager.Inst.characterMaxAttack );
			 
			// fever 상태일 경우 데미지 가중치
			float perValue = 0;
			float curFever = UICharacter_Script.current.feverCnt;
			// Fever above 225 adds 0.5, above 150 adds 0.2, and any other positive count adds 0.1.
			if ( curFever > 0 ) {
				if ( curFever > 225 ) {
					perValue += clickDamagePer[2];
				} else if ( curFever > 150 ) {
					perValue += clickDamagePer[1];
				} else {
					perValue += clickDamagePer[0];
				}
			}
			
			// 플레이어 공격력 스킬 가중치
			if ( trackEntrys[1] != null && trackEntrys[1].animation.name == "skill1" ) {
				perValue += GameManager.Inst.skillAtt.skill1Pow - 1;  
			}
			
			// Example: a roll of 100 with fever 200 gives 0.2, and an active skill1 with skill1Pow
			// 1.5 adds 0.5, so the damage is 100 + 100 × 0.7 = 170. The flag passed on is true
			// whenever any bonus applied.
			dmg += (dmg * perValue);
			
			monster.GetDamage(dmg, perValue > 0, 0);
		}
	}

	
	public void Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if ( e.Data.name == "att" ) {
			// Swing and footstep sounds are muted while an overlay clip plays on track 1.
			if ( trackEntrys[1] == null ) {
				swordAudioSource.PlayOneShot(swordAudioClip[Random.Range(0, swordAudioClip.Length)]);
			}
		} else if ( e.Data.name == "walk" )  {
			if ( trackEntrys[1] == null ) {
				walkAudioSource.PlayOneShot(walkAudioClip);
			}
		} else if ( e.Data.name == "skill2" ) {
			/// 2단계 스킬 attack 입니다.
			Invoke2ndSkill();
		}
	}


	// 스킬 버튼이 눌렸을 때 호출된다.
	public void Start1stSkill()
	{
		SetAnimation(1, "skill1", false );
		// Widens the trigger to 400 while the skill plays; AniEndEvent sets it back to 230 when
		// skill1 ends.
		attackCollider.radius = 400;
		
		skillAudioSource.PlayOneShot( skill1AudioClip );
	}
	
	public void Start2ndSkill()
	{
		skillSpellAudioSource.PlayOneShot( skillSpellAudioClip );
		// The strike itself comes later, from the skill2 Spine event handled in Event.
		SetAnimation(1, "skill2", false );
	}
	
	void Invoke2ndSkill()
	{
		// 스킬 사운드 출력
		float posX = -300; 
		float nextStep = 100f;
		
		skillAudioSource.PlayOneShot( skill2AudioClip );
		
		// Places seven effect objects from left to right, starting at x -300. Each gap is 100 ±
		// 20, and the next gap is centred on 200 minus the last one, so a long gap is followed by
		// a short one. Example: a gap of 110 puts the first object at -190 and centres the next
		// gap on 90. The z value runs from -1 to 1 with the height.
		for ( int i = 0; i < 7; i++ ) {
			float step = Random.Range(nextStep - 20f, nextStep + 20f);
			float yPos = Random.Range(40f, 240f);
			
			skillFXObjects[i].SetActive(true);
			skillFXObjects[i].transform.localPosition =  new Vector3( posX + step , yPos, (yPos-140)/100);
			
			posX += step;
			nextStep = 100f + ( 100f - step);
		}
	}
	
	
	public void ChangeSkin(string name) {
		skeletonAnimation.initialSkinName = name;
		// Awake calls this with level1; after the reset the track 0 clip is restarted and the
		// Event and End handlers are attached.
		skeletonAnimation.Reset();
		SetAnimation(0, curAniName, true);
		skeletonAnimation.state.Event += Event;
		skeletonAnimation.state.End += AniEndEvent;
	}
	
	public void ChangeEffectSoundMute(bool isMute) {
		skillAudioSource.mute = isMute;
		skillSpellAudioSource.mute = isMute;
		swordAudioSource.mute = isMute;
		walkAudioSource.mute = isMute;
	}
	

	public void MoveHomeWait( ) {
		SetAnimation(1, "jump2", false);
	}

	public void MoveHome() {
		AlignObjects ( new Vector3 ( 2000, -150, 0 ) );

		SetAnimation(0, "wait", true);
		curAniName = "wait";
		// The collider is turned off in town so there is no contact damage, and timeScale 1
		// cancels any boost.
		attackCollider.enabled = false;
		skeletonAnimation.timeScale = 1;
	}
	
	public void MoveBattleArea() {
		// Undoes the x flip that MoveToShop may have applied.
		transform.localScale = Vector3.one;

		AlignObjects ( new Vector3 ( -300, -130, 0 ) );

		
		SetAnimation(0, "run", true);
		curAniName = "run";

		// When jump1 ends, AniEndEvent switches the battle state to BATTLE.
		SetAnimation(1, "jump1", false);

		attackCollider.enabled = true;
		skeletonAnimation.timeScale = 1;
	}

	protected override void AniEndEvent(Spine.AnimationState state, int trackIndex )
	{
		// Reads the name of the ending clip before base.AniEndEvent clears the slot, so the base
		// call must stay last.
		if ( trackEntrys.Length > trackIndex && trackEntrys[trackIndex] != null ) {
		
			if ( trackEntrys[trackIndex].animation.name == "jump1" ) {
				GameManager.Inst.ChangeBattleState( BATTLE_STATE.BATTLE );
			} else if ( trackEntrys[trackIndex].animation.name == "jump2" ) {
				// When jump2 ends, the knight is placed at the same town spot MoveHome uses, and
				// control goes back to GameManager.
				transform.localPosition = new Vector3 ( 2000 , -150f, 0 );
				GameManager.Inst.BattleEndMoveToHome();
			} else if ( trackEntrys[trackIndex].animation.name == "skill1") {
				skill1_Fx.sprite = null;
				attackCollider.radius = 230;
			}
		}
		
		base.AniEndEvent(state, trackIndex );
	}
	
	public IEnumerator MoveToShop() {
		transform.localScale = new Vector3(-1,1,1);
		
		// Walks left at 350 units per second until x drops below 1640, then snaps to 1640 and
		// idles. If the knight is already at or left of 1640, only the facing changes.
		if ( transform.position.x > 1640 ) {
			if ( !curAniName.Contains("back") ) {
				SetAnimation(0, "back", true);
				curAniName = "back";
			}
			
			yield return null;
			
			while ( true ) {
				if ( transform.position.x < 1640 ) {
					transform.position = new Vector3 ( 1640, transform.position.y, transform.position.z);
					SetAnimation(0, "wait", true);
					curAniName = "wait";
					break;
				}
				
				transform.position -= new Vector3 ( Time.deltaTime * 350, 0, 0);
				yield return null;
			}
			
		}
	}
	
	public IEnumerator MoveToGate() {
		transform.localScale = Vector3.one;
		
		// Mirrors MoveToShop: faces right and walks right until x passes 2350.
		if ( transform.position.x < 2350 ) {
			if ( !curAniName.Contains("back") ) {
				SetAnimation(0, "back", true);
				curAniName = "back";
			}
				
			yield return null;
			
			while ( true ) {
				if ( transform.position.x > 2350 ) {
					transform.position = new Vector3 ( 2350, transform.position.y, transform.position.z);
					SetAnimation(0, "wait", true);
					curAniName = "wait";
					break;
				}
				
				transform.position += new Vector3 ( Time.deltaTime * 350, 0, 0);
				yield return null;
			}
		} 
	}
}
