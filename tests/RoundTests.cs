/*
 * Plays rounds through swipes, and through OnTriggerEnter messages sent straight to ring objects.
 * It then checks the score, bonus, streak, ticket and ranking rules kept in the VariableBank.
 * StartRound taps play twice, which spends two tokens and starts a round, then waits three
 * seconds. FinishRound ends a round by zeroing the remaining balls and waiting for game over.
 * Engine.TakeLog is called per step, so each assertion sees only that step's lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	static void StartRound()
	{
		Game.Start();
		// The first play tap opens the menu and the second starts the round. The three-second wait
		// comes before any throw.
		Game.Do("tap playStyle", "tap playStyle");
		Game.Wait(3);
	}

	static void FinishRound(int score)
	{
		StartRound();
		Game.Bank.Score = score;
		// With no balls left the round ends, and 15 seconds covers the time until game over and
		// the ticket payout.
		Game.Bank.RemainBallCount = 0;
		Game.Wait(15);
	}

	[Fact]
	public void NineThrowsScoreByTheRingTheyReachThenTheGameOverCreditsTickets()
	{
		StartRound();
		Assert.Equal(198, Game.Bank.TotalTokens);
		// Every swipe starts near the bottom of the 480x800 screen. Its length and where it ends
		// pick the ring, and the expected clip and points go with it. The longest straight swipe
		// (to y 350) scores only 10, and ends at x 94 or 386 reach the 100-point rings.
		var throws = new[] {
			("swipe 240 700 240 650", "audio30Clip", 30), ("swipe 240 700 240 550", "audio40Clip", 40),
			("swipe 240 700 240 450", "audio50Clip", 50), ("swipe 240 700 240 350", "audio10Clip", 10),
			("swipe 94 700 94 450", "audio100Clip", 100), ("swipe 386 700 386 450", "audio100Clip", 100),
			("swipe 240 700 300 450", "audio10Clip", 10), ("swipe 220 700 220 550", "audio40Clip", 40),
			("swipe 240 700 240 650", "audio30Clip", 30) };
		int score = 0;
		foreach (var (swipe, sound, points) in throws)
		{
			// BonusHole is cleared before each throw, so no lit ring changes the points.
			Game.Bank.BonusHole = 0;
			Game.Do(swipe);
			Game.Wait(3);
			List<string> log = Engine.TakeLog();
			Assert.Contains("audio PlayOneShot " + sound + " volume 1", log);
			score += points;
			// The score text is zero-padded to four digits, so 30 shows as 0030.
			Assert.Equal(score.ToString("0000"), GameObject.Find("scoreText").GetComponent<TextMesh>().text);
		}
		Game.Wait(15);
		Assert.Equal(Config.GameOverMode, Config.ScreenMode);
		foreach (string name in new[] { "replayStyle", "menuStyle", "submitStyle" })
			Assert.NotNull(Game.Drawn(name));
		Assert.Contains(Engine.Draws, d => d.kind == "field" && d.text == "Player1");
		// The nine throws total 410, so 410 / 50 gives 8 tickets and a single ranking entry of
		// 410.
		Assert.Equal(score / 50, Game.Bank.TotalTickets);
		Assert.Equal(score, Game.Bank.RankList.Single().score);
	}

	[Fact]
	public void ABonusRingRaisesTheMultiplierAndTheGutterPutsTheLightOut()
	{
		StartRound();
		// A collider on a new object named pinball9 is passed to the rings' OnTriggerEnter, which
		// scores as a ball entering them.
		Collider ball = new GameObject("pinball9").AddComponent<Collider>();
		// Entering the lit ring 3 raises the multiplier to 2 and brings the score to 100. A new
		// lit ring from 1 to 5 is then chosen, the light moves over it and a vibration is logged.
		Game.Bank.BonusHole = 3;
		GameObject.Find("Hole3").SendMessage("OnTriggerEnter", ball);
		Assert.Equal(2, Game.Bank.CurrentBonus);
		Assert.Equal(100, Game.Bank.Score);
		Assert.InRange(Game.Bank.BonusHole, 1, 5);
		GameObject light = GameObject.FindGameObjectWithTag("Light");
		Assert.True(light.renderer.enabled);
		Assert.Equal(Config.HolePositionArrays[Game.Bank.BonusHole - 1].z, light.transform.position.z);
		Assert.Contains("Handheld.Vibrate", Engine.TakeLog());
		Game.Wait(0.1f);
		Assert.Equal("x2", GameObject.Find("bonusText").GetComponent<TextMesh>().text);

		// Hole7 adds 20, clears BonusHole and switches the light off.
		GameObject.Find("Hole7").SendMessage("OnTriggerEnter", ball);
		Assert.Equal(120, Game.Bank.Score);
		Assert.Equal(0, Game.Bank.BonusHole);
		Assert.False(light.renderer.enabled);
	}

	[Fact]
	public void HundredPointRingsInARowPlayTheStreakAnimationUntilAnotherRingBreaksIt()
	{
		StartRound();
		Collider ball = new GameObject("pinball9").AddComponent<Collider>();
		// Hole1, Hole2, Hole1 in a row, with no ring lit, build a streak of 3. That draws the
		// streak texture named for count 3.
		for (int i = 0; i < 3; i++)
		{
			Game.Bank.BonusHole = 0;
			GameObject.Find(i == 1 ? "Hole2" : "Hole1").SendMessage("OnTriggerEnter", ball);
		}
		Assert.Equal(3, Game.Bank.Score100ContinueGoalCount);
		Game.Wait(0.5f);
		Assert.StartsWith("Score100ContinueGoalCount3", Engine.Draws.Last(d => d.kind == "texture" && d.name.StartsWith("Score100")).name);
		Game.Wait(2);
		Assert.False(Game.Bank.IsPlayScore100Animation);
		// After the animation flag goes off, Hole4 breaks the streak and resets it to 0.
		GameObject.Find("Hole4").SendMessage("OnTriggerEnter", ball);
		Assert.Equal(0, Game.Bank.Score100ContinueGoalCount);
	}

	[Theory]
	[InlineData(130, 2)]
	[InlineData(40, 0)]
	public void GameOverDispensesOneTicketPerFiftyPoints(int score, int tickets)
	{
		// 130 points give 2 tickets (130 / 50, rounded down) and 40 give none. The count appears
		// both as spawned Ticket objects and as the bank total.
		FinishRound(score);
		Assert.Equal(tickets, GameObject.FindGameObjectsWithTag("Ticket").Length);
		Assert.Equal(tickets, Game.Bank.TotalTickets);
	}

	[Fact]
	public void TheRankingKeepsTheTenBestFirstWithoutRepeats()
	{
		Game.Start();
		GamePlay gamePlay = Game.Behaviour<GamePlay>();
		for (int i = 1; i <= 12; i++)
			gamePlay.addUserData(new UserData { name = "P" + i, score = i * 10 });
		// Twelve scores from 10 to 120 are added, then P12's 120 again. The list keeps the ten
		// best, 120 down to 30, with no second P12.
		gamePlay.addUserData(new UserData { name = "P12", score = 120 });
		Assert.Equal(Enumerable.Range(3, 10).Reverse().Select(i => i * 10), Game.Bank.RankList.Select(u => u.score));
	}

	[Fact]
	public void SubmitSendsTheRankingAndAnEmptyNameIsSavedAsPlayer1()
	{
		FinishRound(300);
		List<string> log = Game.Do("type Bob", "tap submitStyle", "tap menuStyle", "tap highScoreStyle");
		// The score and the best are sent together with the typed name followed by #.
		Assert.Contains("activity submitScore(300, 300,Bob#)", log);
		Assert.Contains("activity startActivity0(300,Bob#)", log);

		Game.Do("tap playStyle");
		Game.Wait(3);
		Game.Bank.Score = 500;
		Game.Bank.RemainBallCount = 0;
		while (Config.ScreenMode != Config.GameOverMode) Game.Wait(0.02f);
		Game.Wait(0.8f);
		Assert.True(Game.Drawn("newRecordTexture").rect.x > 0);
		Game.Do("type  ", "tap submitStyle");
		Assert.Equal("Player1", Game.Bank.PlayerName);
		Assert.Equal(new[] { "Player1", "Bob" }, Game.Bank.RankList.Select(u => u.name));
	}
}
