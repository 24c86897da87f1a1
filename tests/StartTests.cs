/*
 * Checks that a game started from saved progress shows the touch-to-start title, then, after a
 * click and a three-second wait, shows the town with the saved gold and level, its buttons and the
 * knight.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleThenTownWithSavedProgress()
	{
		Play game = Play.Saved(gold: 1234, level: 30);
		Assert.Contains("TitleLabel: \"Touch to Start\"", game.Look());

		string town = game.Do("click TitlePanel", "wait 3", "look");
		Assert.DoesNotContain("Touch to Start", town);
		Assert.Contains("GoldCnt: \"1234\"", town);
		Assert.Contains("LV_V: \"30\"", town);
		Assert.Contains("Face: sprite head2", town);
		Assert.Contains("OptionButton: button", town);
		Assert.Contains("shop at ", town);
		Assert.Contains("gate at ", town);
		Assert.Contains("Knight Prefab(Clone) at 512,150", town);
		// Level 30 is expected to give the knight the skin level2, which is read from its skeleton
		// component.
		Assert.Equal("level2", Play.Knight().GetComponentInChildren<SkeletonAnimation>().initialSkinName);
	}
}
