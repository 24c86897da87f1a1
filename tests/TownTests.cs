/*
 * Drives the town screen through scripted steps, then checks the text returned by a trailing look
 * step along with values held in GameManager and EncryptedPlayerPrefs. Each test builds a fresh
 * Play, often seeded with Play.Saved, and moves it into town before acting. The steps given to one
 * Do call run in order. Waits follow the clicks that open the shop, a gate or a stage, so the
 * later look sees the screen that results. The tests cover options, quitting, the back key, shop
 * purchases and their limits, gate selection, continuing a saved stage and the level buttons.
 */
using UnityEngine;
using Xunit;

public class TownTests
{
	[Fact]
	public void OptionsFlipAndComeBackAtTheNextStart()
	{
		Play game = new Play().InTown();
		// Turning off BGM and vibration leaves sound on, which shows that each button flips only
		// its own setting.
		string options = game.Do("click OptionButton", "click UI_BGMButton", "click UI_VibrationButton", "look");
		Assert.Contains("BGM_Label: \"OFF\"", options);
		Assert.Contains("UI_BGMButton: sprite optionBtOff", options);
		Assert.Contains("Sound_Label: \"ON\"", options);
		Assert.Contains("Vibration_Label: \"OFF\"", options);
		// The panel closes both through its cancel button and through a click on the panel prefab
		// itself.
		Assert.DoesNotContain("BGM_Label", game.Do("click CancelButton", "look"));
		Assert.DoesNotContain("BGM_Label", game.Do("click OptionButton", "click UI Option Prefab(Clone)", "look"));

		// Quitting stores the settings under the option key. With BGM and vibration off and sound
		// on, the stored value is 4. A result of -1 would mean nothing was saved.
		game.Do("quit");
		Assert.Equal(4, EncryptedPlayerPrefs.GetInt("option", -1));
		// After a restart the options panel opens again with the same three labels, read back from
		// that key.
		game.Restart();
		string again = game.InTown().Do("click OptionButton", "look");
		Assert.Contains("BGM_Label: \"OFF\"", again);
		Assert.Contains("Sound_Label: \"ON\"", again);
		Assert.Contains("Vibration_Label: \"OFF\"", again);
	}

	[Fact]
	public void QuitAsksThenSavesAndQuitsAfterItsFade()
	{
		Play game = new Play().InTown();
		// A new game starts at level 1, so one level-up click makes the saved characterLV 2 and
		// shows that the quit path saves.
		game.Do("click LvUpButton");
		Assert.Contains("Message: \"Do you want quit the game?\"", game.Do("click OptionButton", "click QuitButton", "look"));
		// Half a second after confirming, the black fade is showing and the app has not quit. One
		// more second later it has quit.
		game.Do("click Ok Button", "wait 0.5");
		Assert.False(Application.hasQuit);
		Assert.Contains("Black: sprite black", game.Look());
		game.Do("wait 1");
		Assert.True(Application.hasQuit);
		Assert.Equal(2, EncryptedPlayerPrefs.GetInt("characterLV", 0));
	}

	[Fact]
	public void BackKeyClosesWhatIsOpenElseOpensOptions()
	{
		Play game = new Play().InTown();
		Assert.Contains("BGM_Label", game.Do("key escape", "look"));
		Assert.DoesNotContain("BGM_Label", game.Do("key escape", "look"));

		// With the quit popup over the options panel, the first escape closes only the options
		// panel. The next escape closes the popup, and the game has still not quit two seconds
		// later.
		game.Do("click OptionButton", "click QuitButton", "key escape");
		string popup = game.Look();
		Assert.DoesNotContain("BGM_Label", popup);
		Assert.Contains("Do you want quit the game?", popup);
		Assert.DoesNotContain("Do you want quit the game?", game.Do("key escape", "wait 2", "look"));
		Assert.False(Application.hasQuit);

		// Escape also closes the shop once it has opened.
		game.Do("click shop", "wait 3");
		Assert.DoesNotContain("CurLVLabel", game.Do("key escape", "look"));
	}

	[Fact]
	public void ShopUpgradesSpendTheirCost()
	{
		Play game = Play.Saved(gold: 1000000, level: 25).InTown();
		// Opening the shop moves the knight to 152,150 and sets the shop sprite to shop_o. Closing
		// the shop sets it back to shop_c.
		string shop = game.Do("click shop", "wait 3", "look");
		Assert.Contains("Knight Prefab(Clone) at 152,150", shop);
		Assert.Contains("shop at 172,315 shop_o", shop);
		Assert.Contains("CurLVLabel: \"LEVEL 25\"", shop);
		Assert.Contains("NextLVLabel: \"LEVEL 26\"", shop);
		// The expected price comes from GetLevelUpCost, read before buying, so the test follows
		// the game's own cost formula.
		long cost = GameManager.Inst.GetLevelUpCost();
		Assert.Contains("LVUpGoldCnt: \"" + cost + "\"", shop);

		Assert.Contains("Message: \"Are you sure?\"", game.Do("click LVUpButton", "look"));
		string bought = game.Do("click Ok Button", "look");
		Assert.Contains("LV_V: \"26\"", bought);
		Assert.Contains("Face: sprite head2", bought);
		// Going from level 25 to 26 keeps the head2 face, and characterLevelStep is expected to be
		// 1.
		Assert.Equal(1, GameManager.Inst.characterLevelStep);
		Assert.Contains("GoldCnt: \"" + (1000000 - cost) + "\"", bought);
		Assert.Contains("CurLVLabel: \"LEVEL 26\"", bought);

		// Both costs are read before their purchases, so the final gold can be checked as 1000000
		// minus all three costs.
		long skillCost = GameManager.Inst.GetSkillUpCost(), touchCost = GameManager.Inst.GetTouchUpCost();
		game.Do("click SkillUpButton", "click Ok Button", "click TouchUpButton", "click Ok Button");
		Assert.Equal(2, GameManager.Inst.skillLevel);
		Assert.Equal(2, GameManager.Inst.touchLevel);
		Assert.Equal(1000000 - cost - skillCost - touchCost, GameManager.Inst.gold);

		string closed = game.Do("click UI Shop Prefab(Clone)", "look");
		Assert.DoesNotContain("CurLVLabel", closed);
		Assert.Contains("shop at 172,315 shop_c", closed);
	}

	[Fact]
	public void ShopDisablesWhatCannotBeBought()
	{
		// With 1 gold, every upgrade button is disabled.
		string poor = Play.Saved(gold: 1).InTown().Do("click shop", "wait 3", "look");
		Assert.Contains("LVUpButton: button (disabled)", poor);
		Assert.Contains("SkillUpButton: button (disabled)", poor);
		Assert.Contains("TouchUpButton: button (disabled)", poor);

		// At level 99 and skill 25, the level and skill upgrades show as capped and are disabled.
		// The touch upgrade stays enabled with this much gold.
		Play top = Play.Saved(gold: 99999999999, level: 99, skill: 25).InTown();
		string max = top.Do("click shop", "wait 3", "look");
		Assert.Contains("CurLVLabel: \"MAX\"", max);
		Assert.Contains("NextLVLabel: \"MAX\"", max);
		Assert.Contains("LVUpButton: button (disabled)", max);
		Assert.Contains("SkillUpButton: button (disabled)", max);
		Assert.DoesNotContain("TouchUpButton: button (disabled)", max);
	}

	[Fact]
	public void GateOpensStagesUpToTheOpenGate()
	{
		// With openGate 2, gate 3 cannot be selected but gate 2 can. A second click on the
		// selected gate starts stage 2 at waveSubCnt 25.
		Play game = Play.Saved(openGate: 2).InTown();
		string gate = game.Do("click gate", "wait 3", "look");
		Assert.Contains("Knight Prefab(Clone) at 862,150", gate);
		Assert.Contains("Gate_Ndummy_3", gate);
		Assert.DoesNotContain("Select", game.Do("click Gate_Ndummy_3", "look"));
		Assert.Contains("Select", game.Do("click Gate_Ndummy_2", "look"));

		string battle = game.Do("click Gate_Ndummy_2", "wait 4", "look");
		Assert.Contains("PauseButton: button", battle);
		Assert.DoesNotContain("OptionButton", battle);
		Assert.Equal(2, GameManager.Inst.currentGameStep);
		Assert.Equal(25, GameManager.Inst.waveSubCnt);
	}

	/// <summary>
	/// Answering Ok resumes at the saved wave 6. Answering Cancel starts again at wave 1.
	/// </summary>
	[Theory]
	[InlineData("Ok Button", 6)]
	[InlineData("Cancel Button", 1)]
	public void SavedStageAsksToContinue(string answer, int wave)
	{
		Play game = Play.Saved(openGate: 2, currentGate: 1, wave: 6).InTown();
		// The first click selects gate 1. The second click asks whether to continue, because
		// currentGate 1 holds a saved wave.
		game.Do("click gate", "wait 3", "click Gate_Ndummy_1");
		string popup = game.Do("click Gate_Ndummy_1", "look");
		Assert.Contains("Message: \"Continue from your last save?\"", popup);
		Assert.Contains("OkLabel: \"Yes\"", popup);
		Assert.Contains("CancelLabel: \"No\"", popup);
		game.Do("click " + answer, "wait 4");
		Assert.Equal(wave, GameManager.Inst.waveSubCnt);
	}

	[Fact]
	public void LevelButtonsStayWithinOneTo99()
	{
		Play game = new Play().InTown();
		// Starting from 1, two up clicks give 3 and three down clicks stop at 1. An up click at 99
		// stays at 99.
		Assert.Contains("LV_V: \"3\"", game.Do("click LvUpButton", "click LvUpButton", "look"));
		Assert.Contains("LV_V: \"1\"", game.Do("click LvDownButton", "click LvDownButton", "click LvDownButton", "look"));
		Assert.Contains("LV_V: \"99\"", Play.Saved(level: 99).InTown().Do("click LvUpButton", "look"));
	}
}
