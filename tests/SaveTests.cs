/*
 * Exercises the save files in the data folder's _Data directory. DataHandler writes each
 * VariableBank as a compressed file named with the version and a counter, keeping four files, and
 * LoadData reads the newest one that parses. The tests call SaveData and LoadData directly,
 * overwrite saves with compressed junk, and convert older zipped plain saves. They also check that
 * settings and activity callbacks survive a restart on the same folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class SaveTests
{
	static string[] Counters(string data)
	{
		// Returns the bare file names sorted, so a test can compare the set of counters.
		return Directory.GetFiles(Path.Combine(data, "_Data")).Select(f => Path.GetFileName(f)).OrderBy(f => f).ToArray();
	}

	[Fact]
	public void SavesRotateThroughFourFilesAndTheNewestReadableOneIsLoaded()
	{
		string data = Game.Start();
		Game.Bank.TotalTickets = 10;
		DataHandler.Current.SaveData(Game.Bank);
		// A single save leaves counters 0 to 3. The next save adds 4 and drops 2, so four files
		// remain.
		Assert.Equal(new[] { 0, 1, 2, 3 }.Select(i => "SkeeBallNew_1_0_1_" + i + ".zip"), Counters(data));
		Game.Bank.TotalTickets = 20;
		Game.Bank.PlayerName = "Zoë";
		DataHandler.Current.SaveData(Game.Bank);
		Assert.Equal(new[] { 0, 1, 3, 4 }.Select(i => "SkeeBallNew_1_0_1_" + i + ".zip"), Counters(data));
		VariableBank loaded = new DataHandler().LoadData();
		Assert.Equal(20, loaded.TotalTickets);
		Assert.Equal("Zoë", loaded.PlayerName);

		// A save that can't be written leaves the four saves as they were.
		Game.Bank.PlayerName = "Bob\u0001";
		DataHandler.Current.SaveData(Game.Bank);
		Assert.Equal(new[] { 0, 1, 3, 4 }.Select(i => "SkeeBallNew_1_0_1_" + i + ".zip"), Counters(data));
		Assert.Equal(20, new DataHandler().LoadData().TotalTickets);

		// Junk compressed with CLZF decompresses but doesn't parse. Loading therefore skips
		// counter 4 and uses 3 (20 tickets); once 3 is junk too, it falls back to the save with
		// 10.
		byte[] damaged = CLZF.Compress(Encoding.UTF8.GetBytes("not a save"));
		File.WriteAllBytes(Path.Combine(data, "_Data", "SkeeBallNew_1_0_1_4.zip"), damaged);
		Assert.Equal(20, new DataHandler().LoadData().TotalTickets);
		File.WriteAllBytes(Path.Combine(data, "_Data", "SkeeBallNew_1_0_1_3.zip"), damaged);
		Assert.Equal(10, new DataHandler().LoadData().TotalTickets);
		// No extra or temporary files are left beside the saves.
		Assert.All(Counters(data), f => Assert.EndsWith(".zip", f));
	}

	[Fact]
	public void OldPasswordZipsOfPlainSavesBecomeReadableNewSaves()
	{
		string data = Game.NewFolder(), old = Game.NewFolder();
		// The plain XML saves are written to a separate DataPath folder. ZipFile packs each one
		// into _Data under the old SkeeBall_ name, with 5, 2048 and the file name as arguments.
		Engine.DataPath = old;
		DataHandler handler = new DataHandler();
		Directory.CreateDirectory(Path.Combine(data, "_Data"));
		StringWriter xml = new StringWriter();
		new XmlSerializer(typeof(VariableBank)).Serialize(xml, new VariableBank { TotalTokens = 77, PlayerName = "Old", CloseGameTime = DateTime.Now, SurplusOnLinRewardTime = 120, RankList = new System.Collections.Generic.List<UserData>() });
		for (int i = 0; i < 4; i++)
		{
			string name = "SkeeBall_1_0_1_" + i, plain = Path.Combine(old, name);
			File.WriteAllText(plain, xml.ToString());
			handler.ZipFile(plain, Path.Combine(data, "_Data", name + ".zip"), 5, 2048, name);
		}

		// Starting on the folder reads the old saves and writes them again as SkeeBallNew_ files,
		// keeping the 77 tokens and the name.
		Game.Start(data);
		Assert.Equal(77, Game.Bank.TotalTokens);
		Assert.Equal("Old", Game.Bank.PlayerName);
		Assert.All(Counters(data), f => Assert.StartsWith("SkeeBallNew_1_0_1_", f));
	}

	[Fact]
	public void SettingsTogglesFlipAndStaySaved()
	{
		string data = Game.Start();
		// Settings opens from the menu. The first toggle plays the button clip and turns particles
		// off, and the scrollbar tap sets volume 0. Leaving with play saves them for the restart
		// to read.
		Game.Do("tap playStyle", "tap settingStyle", "wait 1");
		Assert.Contains("audio PlayOneShot btnClip volume 1", Game.Do("tap btn_style"));
		Assert.Equal("btn_off", Engine.Draws.First(d => d.name == "btn_style").texture.name);
		Game.Do("tap scrollbarStyle");
		Assert.Equal(0, Game.Bank.volume);
		Game.Do("tap playStyle");
		Game.Start(data);
		Assert.False(Game.Bank.IsParticle);
		Assert.True(Game.Bank.IsVibration);
		Assert.Equal(0, Game.Bank.volume);
	}

	[Fact]
	public void ActivityCallbacksCreditBoughtTokensAndSetTheBadgeAndVersion()
	{
		string data = Game.Start();
		GameObject config = GameObject.Find("Config");
		// These calls reach the Config object as activity callbacks. Version 1.0.2 renames new
		// saves to SkeeBallNew_1_0_2_, and the 30 bought coins are saved, so the restart shows 230
		// tokens.
		config.SendMessage("ReturnCheckIAB", "true");
		config.SendMessage("GetVersion", "1.0.2");
		config.SendMessage("ReturnBuyCount", "5");
		config.SendMessage("BuyCoins", "30");
		Assert.True(Config.isSupportIAB);
		Assert.Equal("1.0.2", Config.versionName);
		Assert.Equal(5, Config.wapBuyCount);
		Assert.Contains("SkeeBallNew_1_0_2_0.zip", Counters(data));
		Game.Start(data);
		Assert.Equal(230, Game.Bank.TotalTokens);
	}
}
