// Starts the game as the example does: each test on a fresh scene and its own preferences file.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public Play() : this(null) { }

	Play(Action savedProgress)
	{
		// The preferences file lives here, so each test gets its own. This path is static and
		// shared by all tests, which is why they run one at a time.
		Application.persistentDataPath = Directory.CreateTempSubdirectory("knight").FullName;
		// The progress is written before Load so that the game reads it at its start.
		if (savedProgress != null) savedProgress();
		Scene.Load();
	}

	// Progress saved before the start, as the game saves it.
	public static Play Saved(long gold = 0, int level = 1, int skill = 1, int openGate = 1, int currentGate = 0, int wave = 0, int option = 21)
	{
		return new Play(() =>
		{
			EncryptedPlayerPrefs.SetString("gold", gold.ToString());
			EncryptedPlayerPrefs.SetInt("characterLV", level);
			EncryptedPlayerPrefs.SetInt("skillLV", skill);
			EncryptedPlayerPrefs.SetInt("openGate", openGate);
			EncryptedPlayerPrefs.SetInt("currentGate", currentGate);
			EncryptedPlayerPrefs.SetInt("waveSubCnt", wave);
			EncryptedPlayerPrefs.SetInt("option", option);
		});
	}

	// The player starts the game again on the same preferences.
	public void Restart() { Scene.Load(); }

	// Past the title, in town.
	public Play InTown()
	{
		Do("click TitlePanel", "wait 3");
		return this;
	}

	// Typed lines, as the player types them; what they print.
	public string Do(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines) Scene.Command(line, output);
		return output.ToString();
	}

	public string Look() { return Do("look"); }

	// Frames pass until the condition holds, for at most that many seconds of game time.
	public bool WaitFor(Func<bool> condition, float seconds)
	{
		// The condition is checked before each 0.1 s (3 frames) and once more after the last, so a
		// condition met right at the limit still counts.
		for (float waited = 0; waited < seconds; waited += 0.1f)
		{
			if (condition()) return true;
			Do("wait 0.1");
		}
		return condition();
	}

	// Through the gate into that stage's battle.
	public Play InBattle(int stage = 1, string answer = null)
	{
		// The first click selects the stage and the second goes in. Some stages then ask a
		// question, which answer replies to.
		Do("click gate", "wait 3", "click Gate_Ndummy_" + stage, "click Gate_Ndummy_" + stage);
		if (answer != null) Do("click " + answer);
		Do("wait 4");
		return this;
	}

	// The knight, as the game names its copy.
	public static GameObject Knight() { return Engine.Find("Knight Prefab(Clone)"); }

	// The monster that a tap at that screen point finds, or null.
	public static Monster_Script TappedAt(Vector3 point)
	{
		Ray ray = Camera.main.ScreenPointToRay(point);
		Collider2D hit = Physics2D.Raycast(ray.origin, ray.direction).collider;
		return hit != null ? hit.GetComponent<Monster_Script>() : null;
	}

	// The monsters on screen, found as a tap finds them.
	public List<Monster_Script> Monsters()
	{
		List<Monster_Script> found = new List<Monster_Script>();
		foreach (Match m in Regex.Matches(Look(), @"^(Slime|Skeleton|Orc|Werwolf|Dragon) Prefab\(Clone\) at (\d+),(\d+)", RegexOptions.Multiline))
		{
			// If another monster covers this point, the tap finds that one instead, so a covered
			// monster can be missed. The same monster found twice is kept once.
			Monster_Script monster = TappedAt(new Vector3(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), 0));
			if (monster != null && !found.Contains(monster)) found.Add(monster);
		}
		return found;
	}
}
