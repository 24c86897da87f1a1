/*
 * Drives the game through Play as a player would, with clicks, taps, key presses and waits, then
 * checks the text that look prints, GameManager's fields and the saved preferences. Each test
 * starts a fresh Play, most go from the title into town and through a gate into battle, and
 * Play.Saved writes progress first so a test can start at a later level, gate or wave. A wait runs
 * thirty frames to a second, so WaitFor limits are game seconds, and a condition that never holds
 * fails the assert once the limit passes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// Reads the offset printed after a tile's name in a look listing: a line "sky at 0,0 offset
	/// 0.25" gives 0.25. The pattern takes only digits and dots, so a tile missing from the listing
	/// gives an empty match and float.Parse throws.
	/// </summary>
	static float Offset(string screen, string tile)
	{
		return float.Parse(Regex.Match(screen, tile + @" at \d+,\d+ offset ([\d.]+)").Groups[1].Value);
	}

	// Unhurt monsters out of the knight's reach, each with the screen point where a tap finds it.
	static Dictionary<Monster_Script, Vector2> Targets(Play game)
	{
		Dictionary<Monster_Script, Vector2> found = new Dictionary<Monster_Script, Vector2>();
		foreach (Monster_Script m in game.Monsters())
		{
			Vector2 p = Camera.main.WorldToScreenPoint(m.transform.position);
			// A monster counts only if it is right of world x 0, its HP rate is exactly 1, and a
			// tap at its own screen point finds it rather than an overlapping circle nearer the
			// camera, so two targets can be tapped apart.
			if (m.transform.position.x > 0 && m.GetHPRate() == 1 && Play.TappedAt(p) == m) found[m] = p;
		}
		return found;
	}

	[Fact]
	public void EnteringFadesToBlackAndTheKnightJumpsIn()
	{
		Play game = new Play().InTown();
		// The same gate is clicked twice, as Play.InBattle does; one second later the screen is
		// black while the town's OptionButton is still listed.
		string black = game.Do("click gate", "wait 3", "click Gate_Ndummy_1", "click Gate_Ndummy_1", "wait 1", "look");
		Assert.Contains("Black: sprite black", black);
		Assert.Contains("OptionButton: button", black);

		string entering = game.Do("wait 1", "look");
		Assert.Equal(BATTLE_STATE.ENTER, GameManager.Inst.battleState);
		// This is a screen point; the camera puts the centre of the 1024 by 600 screen at its own
		// position, so the knight stands 300 units left of and 130 below the camera.
		Assert.Contains("Knight Prefab(Clone) at 212,170", entering);
		Assert.Contains("Gauge: sprite skillGauge fill 0.00", entering);
		Assert.Contains("PauseButton: button", entering);
		Assert.Contains("HomeButton: button", entering);
		Assert.DoesNotContain("OptionButton", entering);
		Assert.DoesNotContain("shop at", entering);

		string battle = game.Do("wait 2", "look");
		Assert.Equal(BATTLE_STATE.BATTLE, GameManager.Inst.battleState);
		Assert.DoesNotContain("Black:", battle);
		// The sky offset changes between ENTER and BATTLE, so the background is scrolling once the
		// battle has begun.
		Assert.NotEqual(Offset(entering, "sky"), Offset(battle, "sky"));
	}

	[Fact]
	public void TheKnightHitsMonstersInReachAndTheyDropGold()
	{
		Play game = new Play().InTown().InBattle();
		Assert.True(game.WaitFor(() => game.Look().Contains("UI GoldDrop Prefab(Clone)"), 30));
		string screen = game.Look();
		Assert.Matches("UI GoldDrop Prefab\\(Clone\\): \"\\+\\d+G\"", screen);
		Assert.DoesNotContain("KillCnt: \"0\"", screen);
		Assert.Contains("Gauge: sprite skillGauge fill", screen);
		Assert.Contains("MHForeGround: sprite hpFore fill", screen);
		Assert.Contains("Damage_fx Prefab(Clone) at", screen);
		// Every damage number shown must lie between the attack bounds GameManager holds.
		foreach (Match m in Regex.Matches(screen, "UI MonsterDamage Prefab\\(Clone\\): \"(\\d+)\"$", RegexOptions.Multiline))
			Assert.InRange(int.Parse(m.Groups[1].Value), GameManager.Inst.characterMinAttack, GameManager.Inst.characterMaxAttack);
		game.Do("wait 1");
		Assert.True(GameManager.Inst.gold > 0);
		Assert.Contains("GoldCnt: \"" + GameManager.Inst.gold + "\"", game.Look());

		game.Do("wait 20");
		Assert.All(game.Monsters(), m => Assert.True(m.transform.position.x >= -150));

		// Starting one gold short of 9999999999999 and waiting for any change checks that the next
		// drop leaves exactly 9999999999999, however large it is.
		Play.Saved(gold: 9999999999998).InTown().InBattle().WaitFor(() => GameManager.Inst.gold != 9999999999998, 30);
		Assert.Equal(9999999999999, GameManager.Inst.gold);
	}

	[Fact]
	public void TouchesHurtMonstersAndFeverBoostsTheBattle()
	{
		Play game = new Play().InTown().InBattle();
		game.WaitFor(() => game.Monsters().Any(m => m.transform.position.x < 400), 20);
		Monster_Script monster = game.Monsters().First(m => m.transform.position.x < 400);
		Vector3 p = Camera.main.WorldToScreenPoint(monster.transform.position);
		string touched = game.Do("touch " + p.x + " " + p.y, "wait 0.1", "look");
		Assert.Contains("Touch_fx Prefab(Clone) at", touched);
		Assert.Contains("\" color 0.90,0.27,0.27", touched);
		Assert.True(game.WaitFor(() => Targets(game).Count > 1, 20));
		Dictionary<Monster_Script, Vector2> two = Targets(game).Take(2).ToDictionary(t => t.Key, t => t.Value);
		// Called directly because the touch command gives only one finger; here two fingers land
		// in the same frame and each must hurt its own monster.
		Input.TouchScreen(two.Values.ToArray());
		game.Do("wait 0.1");
		Assert.All(two.Keys, m => Assert.True(m.GetHPRate() < 1));

		SkeletonAnimation knight = Play.Knight().GetComponentInChildren<SkeletonAnimation>();
		// Each touch command is one frame with a tap at 900,500; taps repeat until playBoostScale
		// passes 1, and the knight's animation then runs at 1.4, and at 2 after the next step.
		game.WaitFor(() => { game.Do("touch 900 500"); return GameManager.Inst.playBoostScale > 1; }, 30);
		Assert.Contains("FeverGauge: sprite feverGauge fill 0.50 color 1.00,0.45,0.00", game.Look());
		Assert.Equal(1.4f, knight.timeScale);
		game.WaitFor(() => { game.Do("touch 900 500"); return GameManager.Inst.playBoostScale > 1.4f; }, 30);
		Assert.Equal(2f, knight.timeScale);
		string boosted = game.Do("touch 900 500", "look");
		Assert.Contains("color 1.00,0.00,0.00", boosted);
		string later = game.Do("wait 0.5", "look");
		Assert.Contains("wind at", later);
		// Adding 1 and taking % 1 keeps the change in [0,1) when the offset wraps: a move from
		// 0.95 to 0.10 gives -0.85 + 1 = 0.15, inside the range checked for half a second.
		Assert.InRange((Offset(later, "sky") - Offset(boosted, "sky") + 1) % 1, 0.13f, 0.17f);
		Assert.True(game.WaitFor(() => Regex.Matches(game.Do("touch 900 500", "look"), "wind at").Count > 5, 5));
		// If the boost has not worn off within 30 seconds, the value compared is 0 and the assert
		// fails; otherwise the knight must be back at a time scale of 1.
		Assert.Equal(1f, game.WaitFor(() => GameManager.Inst.playBoostScale == 1, 30) ? knight.timeScale : 0);
	}

	[Fact]
	public void SkillsCastFromTheGaugeAndVibrate()
	{
		Play game = new Play().InTown().InBattle();
		Assert.True(game.WaitFor(() => game.Look().Contains("Skill2Button: sprite s1_on"), 120));
		game.Do("click Skill2Button", "wait 0.3");
		Assert.Equal(400, Play.Knight().GetComponent<CircleCollider2D>().radius);
		Assert.Equal(3, Handheld.vibrations);
		Assert.DoesNotContain("s1_on", game.Look());
		game.Do("wait 2");
		Assert.Equal(230, Play.Knight().GetComponent<CircleCollider2D>().radius);

		Assert.True(game.WaitFor(() => game.Look().Contains("Skill2Button: sprite s2_on"), 240));
		game.WaitFor(() => game.Monsters().Any(m => m.transform.position.x > 100 && !m.IsDead()), 10);
		Monster_Script[] outOfReach = game.Monsters().Where(m => m.transform.position.x > 100 && !m.IsDead()).ToArray();
		Assert.NotEmpty(outOfReach);
		// A strike at world x 1500 leaves every chosen monster unhurt, so the damage depends on
		// the strike's x; the same monsters are hurt once the skill's own strike lands 0.7 seconds
		// after the click.
		GameManager.Inst.SetSkillDamage(1500);
		Assert.All(outOfReach, m => Assert.Equal(1, m.GetHPRate()));
		Assert.Contains("Gauge: sprite skillGauge fill 0.00", game.Do("click Skill2Button", "look"));
		game.Do("wait 0.7");
		Assert.All(outOfReach, m => Assert.True(m.GetHPRate() < 1));
		game.Do("wait 1");
		Assert.Equal(7, Handheld.vibrations);
	}

	[Fact]
	public void NoVibrationWhenItIsOff()
	{
		// A saved option of 20, against Play.Saved's default of 21, is the case where the zero
		// vibration count is expected.
		Play game = Play.Saved(option: 20).InTown().InBattle();
		Assert.True(game.WaitFor(() => game.Look().Contains("Skill2Button: sprite s1_on"), 120));
		game.Do("click Skill2Button", "wait 1");
		Assert.Equal(0, Handheld.vibrations);
	}

	[Fact]
	public void WavesComeEvery120SecondsWithAMiddleBossAt90()
	{
		Play game = Play.Saved(level: 10, currentGate: 1, wave: 6).InTown().InBattle(1, "Ok Button");
		float gauge = Engine.Find("UI Map Gage").transform.localPosition.x;
		// No monster is scaled up during the first 85 seconds, but one is within the next 10, and
		// the map gauge has moved meanwhile.
		game.Do("wait 85");
		Assert.DoesNotContain(game.Monsters(), m => m.transform.localScale.x > 1);
		Assert.True(game.WaitFor(() => game.Monsters().Any(m => m.transform.localScale.x > 1), 10));
		Assert.True(Engine.Find("UI Map Gage").transform.localPosition.x > gauge);
		Assert.DoesNotContain("Skeleton Prefab", game.Look());

		// waveSubCnt reaches 7 within 30 seconds, and only after that do skeletons appear.
		Assert.True(game.WaitFor(() => GameManager.Inst.waveSubCnt == 7, 30));
		Assert.True(game.WaitFor(() => game.Look().Contains("Skeleton Prefab(Clone) at"), 30));
	}

	[Fact]
	public void TheDragonCallsMonstersAsItsHpFallsAndItsDeathStartsTheNextWave()
	{
		Play game = Play.Saved(level: 60, currentGate: 1, wave: 8).InTown().InBattle(1, "Ok Button");
		Assert.True(game.WaitFor(() => game.Look().Contains("Dragon Prefab(Clone) at"), 150));
		// The dragon comes alone; once its HP rate falls below 0.7, more monsters join within 3
		// seconds, and waveSubCnt moves from 8 to 9 only after it dies.
		Assert.Single(game.Monsters());
		Monster_Script dragon = game.Monsters()[0];
		Assert.True(game.WaitFor(() => dragon.GetHPRate() < 0.7f, 60));
		game.Do("wait 3");
		Assert.True(game.Monsters().Count > 1);
		Assert.Equal(8, GameManager.Inst.waveSubCnt);
		Assert.True(game.WaitFor(() => GameManager.Inst.waveSubCnt == 9, 120));
		Assert.True(dragon.IsDead());
	}

	[Fact]
	public void TheThirdDragonTakesTheKnightHomeAndOpensTheNextGate()
	{
		Play game = Play.Saved(level: 99, currentGate: 1, wave: 24).InTown().InBattle(1, "Ok Button");
		Assert.True(game.WaitFor(() => game.Look().Contains("OptionButton: button"), 200));
		string town = game.Do("wait 3", "look");
		Assert.Contains("Knight Prefab(Clone) at 512,150", town);
		Assert.Contains("shop at", town);
		Assert.Equal(2, GameManager.Inst.openGameStep);
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("openGate", 0));
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("currentGate", -1));
		// Splitting the listing on the gate names keeps only the lines between Gate_Ndummy_2 and
		// Gate_Ndummy_3, which must no longer mention Lock.
		Assert.DoesNotContain("Lock", game.Do("click gate", "wait 3", "click Gate_Ndummy_2", "look").Split("Gate_Ndummy_3")[0].Split("Gate_Ndummy_2")[1]);
	}

	[Fact]
	public void PauseStopsTheGameAndStartsItAgain()
	{
		Play game = new Play().InTown().InBattle();
		string paused = game.Do("click PauseButton", "look");
		// A timeScale of 0 makes deltaTime 0 here, so two seconds of frames leave the sky offset
		// where it was.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(Offset(paused, "sky"), Offset(game.Do("wait 2", "look"), "sky"));
		game.Do("click PauseButton");
		Assert.NotEqual(Offset(paused, "sky"), Offset(game.Do("wait 2", "look"), "sky"));
	}

	[Fact]
	public void HomeAsksThenTakesTheKnightHome()
	{
		Play game = new Play().InTown().InBattle();
		Assert.Contains("Message: \"Go to town?\"", game.Do("click HomeButton", "look"));
		string town = game.Do("click Ok Button", "wait 5", "look");
		Assert.Contains("OptionButton: button", town);
		Assert.Contains("Knight Prefab(Clone) at 512,150", town);
		Assert.DoesNotContain("Slime Prefab", town);
	}

	[Fact]
	public void TooManyMonstersStopsTheGameAndGoesHome()
	{
		Play game = Play.Saved(openGate: 5, currentGate: 5, wave: 119).InTown().InBattle(5, "Ok Button");
		Assert.True(game.WaitFor(() => Time.timeScale == 0, 60));
		Assert.Contains("Message: \"Too many monsters!! Going to town.\"", game.Look());
		// The message offers only Ok Button, so going home is the only answer.
		Assert.DoesNotContain("Cancel Button", game.Look());
		string town = game.Do("click Ok Button", "wait 5", "look");
		Assert.Contains("OptionButton: button", town);
		Assert.Contains("Knight Prefab(Clone) at 512,150", town);
	}
}
