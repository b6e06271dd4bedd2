/*
 * Checks the timed token rewards and the audio manager by setting bank fields directly, then
 * advancing time with Game.Wait or pausing and resuming. Online rewards count
 * SurplusOnLinRewardTime down to a token. Offline rewards are worked out from CloseGameTime on
 * resume, and both stop at 200 tokens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RewardTests
{
	[Fact]
	public void BelowTwoHundredTokensOneIsGivenEach120SecondsOnline()
	{
		Game.Start();
		Game.Bank.TotalTokens = 150;
		// With 3 seconds left, 3.5 seconds of waiting passes the countdown: one token is added,
		// the timer restarts at 120, and both clips play.
		Game.Bank.SurplusOnLinRewardTime = 3;
		Game.Wait(3.5f);
		Assert.Equal(151, Game.Bank.TotalTokens);
		Assert.Equal(120, Game.Bank.SurplusOnLinRewardTime);
		List<string> log = Engine.TakeLog();
		Assert.Contains("audio PlayOneShot daojishiClip volume 1", log);
		Assert.Contains("audio PlayOneShot giftClip volume 1", log);

		// At 200 tokens the timer doesn't run, so it is still 120 two seconds later.
		Game.Bank.TotalTokens = 200;
		Game.Wait(2);
		Assert.Equal(120, Game.Bank.SurplusOnLinRewardTime);
	}

	[Theory]
	[InlineData(198, 30, 2)]
	[InlineData(150, 25, 2)]
	[InlineData(150, 5, 0)]
	[InlineData(200, 60, 0)]
	public void TimeAwayGivesATokenPerTenMinutesUpTo200InAPopup(int tokens, int minutes, int gift)
	{
		Game.Start();
		Game.Bank.TotalTokens = tokens;
		Engine.Pause(true);
		// The close time is set between pause and resume, so the absence is measured from it.
		// Traced cases: 150 tokens and 25 minutes gives 2; 198 tokens and 30 minutes gives 2,
		// capped at 200; 5 minutes gives 0; and 200 tokens gives 0.
		Game.Bank.CloseGameTime = DateTime.Now.AddMinutes(-minutes);
		Game.Do("resume");
		Assert.Equal(tokens + gift, Game.Bank.TotalTokens);
		if (gift == 0)
		{
			Assert.Equal(Config.HomePageMode, Config.ScreenMode);
			return;
		}
		Assert.Contains(Engine.Draws, d => d.name == "offlineTextStyle" && d.text == gift.ToString());
		Assert.Contains("activity changePositionBottom()", Game.Do("tap btnOkStyle"));
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);
	}

	[Fact]
	public void SoundsPlayAClipPerEventAtTheSetVolumeAndStop()
	{
		Game.Start();
		// audio_hole6 plays audio20Clip as a one-shot, while audio_tupiao uses Play. Both report
		// the volume of 0.
		Game.Bank.volume = 0;
		Game.Wait(0.1f);
		GameObject audio = GameObject.Find("Audio");
		audio.SendMessage("PlayAudio", AudioManager.audio_hole6);
		audio.SendMessage("PlayAudio", AudioManager.audio_tupiao);
		audio.SendMessage("StopAudio");
		Assert.Equal(new[] { "audio PlayOneShot audio20Clip volume 0", "audio Play volume 0", "audio Stop" }, Engine.TakeLog().FindAll(l => l.StartsWith("audio")));
	}
}
