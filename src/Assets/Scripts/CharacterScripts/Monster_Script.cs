/*
 * Runs one enemy from spawn to death. ResetData sets its stats, scale and a random spawn point.
 * Update then walks it left at its speed times the play boost until it reaches a random stop x,
 * where it switches to a looping attack. Sword hits, skills and taps all reduce its HP through
 * ApplyDamage. At zero HP the collider is disabled, the gold (and, for type 4, the boss kill) is
 * reported to GameManager and "dead" plays. The object deactivates when that animation ends.
 * Update does nothing until ResetData has set monsterAtt.
 */
using UnityEngine;
using Spine;

public class Monster_Script : CharacterBase_Script {
	/// <summary>
	/// After a sword hit, CanDamaged stays false for this many seconds.
	/// </summary>
	const float hitDelayTime = 0.5f;

	int monsterType;
	MonsterAtt monsterAtt;
	float maxHp;
	float curHp;
	long dropGold;
	bool isDead;
	bool isAttack;
	float hitDelay;
	float stopX;

	UIMonsterHP_Script uiMonsterHP;
	AudioSource audioSource;
	CircleCollider2D bodyCollider;

	public override void Awake () {
		base.Awake();

		bodyCollider = GetComponent<CircleCollider2D>();
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		// The End callback is what hides the monster once its "dead" animation finishes.
		skeletonAnimation.state.End += AniEndEvent;

		uiMonsterHP = UIMonsterHP_Script.Create(gameObject);
	}

	public void SetMonsterType(int type)
	{
		monsterType = type;
	}

	public int GetMonsterType()
	{
		return monsterType;
	}

	// the dragon's table is already a boss's; a middle boss gets 10x and a bigger body
	public void ResetData(MonsterAtt att, bool isBoss)
	{
		// Type 4 never gets the multiplier. A boss of another type with att.hp 50 and att.gold 3
		// gets 500 HP and drops 30 gold.
		bool isMiddleBoss = isBoss && monsterType != 4;
		int rate = isMiddleBoss ? 10 : 1;

		monsterAtt = att;
		maxHp = att.hp * rate;
		curHp = maxHp;
		dropGold = att.gold * rate;
		isDead = false;
		isAttack = false;
		hitDelay = 0;
		// The x where the monster stops walking and starts attacking.
		stopX = Random.Range(-150f, -60f);

		float scale = isMiddleBoss ? 1.5f : 1f;
		transform.localScale = new Vector3(scale, scale, 1f);
		CalculWH();

		float y = Random.Range(-200f, -100f);
		// z follows y, so a lower monster sits at a smaller z: y -200 gives z -0.6 and y -100
		// gives z 0.4.
		transform.position = new Vector3(Random.Range(600f, 700f), y, (y - 140f) / 100f);

		// Death disabled the collider, so a reused monster must turn it back on.
		bodyCollider.enabled = true;
		audioSource.mute = GameManager.Inst.effectSoundMute;
		uiMonsterHP.ResetHp();
		SetAnimation(0, "run", true);
	}

	void Update () {
		// The hit delay keeps counting down even while the monster is dead or attacking.
		if(hitDelay > 0)
		{
			hitDelay -= Time.deltaTime;
		}

		if(monsterAtt == null || isDead || isAttack)
			return;

		Vector3 pos = transform.position;
		pos.x -= monsterAtt.speed * GameManager.Inst.playBoostScale * Time.deltaTime;

		// The monster is clamped to stopX, and because isAttack is set it never moves again until
		// ResetData.
		if(pos.x <= stopX)
		{
			pos.x = stopX;
			isAttack = true;
			SetAnimation(0, "attack", true);
		}
		transform.position = pos;
	}

	public bool CanDamaged()
	{
		// Only sword hits respect the delay. OnTouchDamage checks isDead alone.
		return !isDead && hitDelay <= 0;
	}

	public bool IsDead()
	{
		return isDead;
	}

	public float GetHPRate()
	{
		// Before ResetData, maxHp is 0, so the bar reads empty instead of dividing by zero.
		if(maxHp <= 0)
			return 0;

		return Mathf.Clamp01(curHp / maxHp);
	}

	Vector3 GetEffectPos()
	{
		return transform.position + new Vector3(0, height * 0.5f, -0.1f);
	}

	// type 0: the knight's sword (starts the hit delay), 1: skill
	public void GetDamage(float dmg, bool isPlus, int type)
	{
		if(isDead)
			return;

		// Any type other than 0 leaves the hit delay untouched.
		if(type == 0)
		{
			hitDelay = hitDelayTime;
		}

		GameManager.Inst.ShowDamageFX(GetEffectPos());
		ApplyDamage(dmg, isPlus);
	}

	public void OnTouchDamage()
	{
		if(isDead)
			return;

		GameManager gameManager = GameManager.Inst;
		float dmg = Random.Range(gameManager.characterMinAttack, gameManager.characterMaxAttack) * gameManager.touchAtt.touchPow;

		// A weak tap still deals at least 1: an attack of 12 with a touchPow of 0.05 gives 0.6,
		// which is raised to 1.
		if(dmg < 1)
		{
			dmg = 1;
		}

		gameManager.ShowTouchFX(GetEffectPos());

		if(!gameManager.effectSoundMute)
		{
			audioSource.PlayOneShot(gameManager.touchAudioClip);
		}

		// Tap damage is always shown red.
		ApplyDamage(dmg, true);
	}

	void ApplyDamage(float dmg, bool isRed)
	{
		curHp -= dmg;
		// The number appears at the top of the body and is truncated, so 12.7 shows as 12.
		GameManager.Inst.DisplayDamage(transform.position + new Vector3(0, height, 0), (int)dmg, isRed);

		if(curHp <= 0)
		{
			// HP is clamped to 0 so the HP bar refreshed below never shows a negative value.
			curHp = 0;
			isDead = true;
			bodyCollider.enabled = false;
			SetAnimation(0, "dead", false);
		}

		uiMonsterHP.RefreshHp();

		// The isDead guard at the top means this report runs only once, for the killing blow.
		if(isDead)
		{
			GameManager.Inst.MonsterDead(dropGold);

			if(monsterType == 4)
			{
				GameManager.Inst.BossMonsterDead();
			}
		}
	}

	public void ChangeEffectSoundMute(bool isMute)
	{
		audioSource.mute = isMute;
	}

	protected override void AniEndEvent(Spine.AnimationState state, int trackIndex)
	{
		// The name check stops an End for any other animation on track 0 from hiding the monster.
		// The check is made before the base handler runs.
		bool deadEnd = isDead && trackIndex == 0 && trackEntrys[0] != null && trackEntrys[0].animation.name == "dead";

		base.AniEndEvent(state, trackIndex);

		if(deadEnd)
		{
			gameObject.SetActive(false);
		}
	}
}
