/*
 * Checks a first start and a restart on the same folder, then runs the player as its own dotnet
 * process fed commands through standard input. A fresh start shows home with 200 tokens and
 * version 1.0.1. Pausing writes four compressed saves whose decompressed text lacks the
 * VariableBank type name, and a restart reads the changed values back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FreshStartGives200TokensAndHomeThenASaveComesBackCompressedAndScrambled()
	{
		string data = Game.Start();
		Assert.Equal(200, Game.Bank.TotalTokens);
		Assert.Equal("1.0.1", Config.versionName);
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);
		Assert.Equal("V1.0.1", Engine.Draws.Find(d => d.kind == "label").text);

		Game.Bank.TotalTokens = 150;
		Game.Bank.PlayerName = "Ann";
		// The pause triggers the save that the file checks below read.
		Engine.Pause(true);
		string[] saves = Directory.GetFiles(Path.Combine(data, "_Data"));
		Assert.Equal(4, saves.Length);
		Assert.All(saves, f => Assert.EndsWith(".zip", f));
		string inside = System.Text.Encoding.UTF8.GetString(CLZF.Decompress(File.ReadAllBytes(saves[0])));
		Assert.DoesNotContain("VariableBank", inside);

		Game.Start(data);
		Assert.Equal(150, Game.Bank.TotalTokens);
		Assert.Equal("Ann", Game.Bank.PlayerName);
	}

	[Fact]
	public void PlayerRunsTheCommandsAndTheNativeStandIn()
	{
		string data = Game.NewFolder();
		// The player takes its data folder and promotion URL as arguments, here a file URI to a
		// missing list.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", typeof(Player).Assembly.Location + " --data " + data + " --recommand file:///none.xml")
		{ RedirectStandardInput = true, RedirectStandardOutput = true };
		using (Process p = Process.Start(info))
		{
			p.StandardInput.Write("ad show 2\nad hide\niap\n");
			// Closing standard input ends the commands, so the process exits and ReadToEnd
			// returns.
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
			Assert.Contains("activity getVersionName()", output);
			Assert.Contains("button playStyle", output);
			Assert.Contains("label \"V1.0.1\"", output);
			Assert.Contains("_showAdmob(2)", output);
			Assert.Contains("_hideAdmob()", output);
			Assert.Contains("showIAPView()", output);
			Assert.Equal(4, Directory.GetFiles(Path.Combine(data, "_Data")).Length);
		}
	}
}
