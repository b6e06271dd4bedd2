/*
 * Walks the screen-mode state machine in Config through taps and the back key. One test goes from
 * home to the menu, the exchange and the quit page. A theory sets ScreenMode and PreviousMode
 * directly and presses back, checking where each mode leads. The last test checks that going from
 * a round into settings keeps the round.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void HomeLeadsToTheMenuTheExchangeAndTheQuitPageAndBack()
	{
		Game.Start();
		Game.Do("tap playStyle");
		Assert.Equal(Config.MenuMode, Config.ScreenMode);
		Assert.NotNull(Game.Drawn("highScoreStyle"));
		Game.Do("key escape");
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);

		Game.Do("tap ticketsExchangeStyle");
		Assert.NotNull(Game.Drawn("bg_exchange"));
		Game.Do("tap btn_noStyle");
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);

		Game.Do("key escape");
		Assert.Equal(Config.QuitMode, Config.ScreenMode);
		Assert.NotNull(Game.Drawn("exitBtnStyle"));
		Assert.NotNull(Game.Drawn("playTexture"));
		Assert.NotNull(Game.Drawn("recommandIconStyle"));
		Game.Do("tap cannelBtnStyle");
		Assert.NotNull(Game.Drawn("playStyle"));
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);
	}

	[Theory]
	[InlineData(Config.GamePlayMode, 0, Config.SettingMode)]
	[InlineData(Config.SettingMode, 0, Config.MenuMode)]
	[InlineData(Config.MenuMode, 0, Config.HomePageMode)]
	[InlineData(Config.ExChangeMode, Config.HomePageMode, Config.HomePageMode)]
	[InlineData(Config.ExChangeMode, Config.BrokeMode, Config.BrokeMode)]
	[InlineData(Config.ExChangeMode, Config.MenuMode, Config.MenuMode)]
	[InlineData(Config.ExChangeTipMode, 0, Config.ExChangeMode)]
	[InlineData(Config.HomePageMode, 0, Config.QuitMode)]
	[InlineData(Config.QuitMode, 0, Config.HomePageMode)]
	[InlineData(Config.BrokeMode, Config.BrokeMode, Config.MenuMode)]
	[InlineData(Config.RateMode, 0, Config.HomePageMode)]
	[InlineData(Config.GameOverMode, 0, Config.MenuMode)]
	[InlineData(Config.OfflineGiftMode, Config.GamePlayMode, Config.GamePlayMode)]
	[InlineData(Config.OfflineGiftMode, 0, Config.MenuMode)]
	public void BackKeyFollowsItsTableOfScreens(int from, int previous, int to)
	{
		Game.Start();
		// With one token the broke screen doesn't close by itself, so each case sees only the back
		// key's effect.
		Game.Bank.TotalTokens = 1;
		Config.ScreenMode = from;
		Config.PreviousMode = previous;
		// f12 acts as back, like escape elsewhere. From the exchange, PreviousMode picks the
		// destination, and an offline gift over a round returns to play.
		Game.Do("key f12");
		Assert.Equal(to, Config.ScreenMode);
	}

	[Fact]
	public void BackKeyFromARoundOpensSettingsWhoseResumeReturnsToTheSameRound()
	{
		Game.Start();
		Game.Do("tap playStyle", "tap playStyle");
		Game.Wait(3);
		// One throw leaves 8 of 9 balls, and resuming from settings keeps that count. Going to the
		// menu instead restores 9.
		Game.Do("swipe 240 700 240 550", "key escape");
		Assert.True(Config.isGamePlayToSetting);
		Assert.NotNull(Game.Drawn("menuStyle"));
		Game.Do("tap resumeStyle");
		Assert.Equal(Config.GamePlayMode, Config.ScreenMode);
		Assert.Equal(8, Game.Bank.RemainBallCount);

		Game.Do("key escape", "tap menuStyle");
		Assert.Equal(Config.MenuMode, Config.ScreenMode);
		Assert.Equal(9, Game.Bank.RemainBallCount);
	}
}
