/*
 * Drives the home, menu, exchange, quit, rate and token-shop screens through Game.Start and
 * Game.Do. Each test checks the log lines its taps write and the GUI items recorded in
 * Engine.Draws. Game.Start resets the statics and opens a new data folder, so every test starts on
 * the home screen with a fresh bank. The promotion tests point the promotion URL at a file URI:
 * either a list serialized here or the default missing none.xml. Drawn returns the latest draw of
 * a name, so it reflects the frame after the commands run before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class PageTests
{
	/// <summary>
	/// Writes a file holding only the PNG signature and the start of IHDR, and returns the file's
	/// URI. Width and height fill the last two bytes of their four-byte big-endian fields, so sizes
	/// above 65535 lose their high bytes. For example, 346 becomes 0x01, 0x5A. The tests read back
	/// only the drawn texture's width and height.
	/// </summary>
	static string Png(string dir, string name, int width, int height)
	{
		byte[] header = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R',
			0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height };
		File.WriteAllBytes(Path.Combine(dir, name), header);
		return new Uri(Path.Combine(dir, name)).AbsoluteUri;
	}

	[Fact]
	public void ThePromotionListGivesTheBannersTheirIconsAndLink()
	{
		string server = Game.NewFolder();
		// icon and icon2 have different sizes (165 and 346 wide), so the width of the drawn banner
		// shows which one is in use.
		var list = new List<FieldModel> {
			new FieldModel { id = "1", name = "Dice", icon = Png(server, "a.png", 165, 225), icon2 = Png(server, "b.png", 346, 200), url = "http://games.example/dice" } };
		using (FileStream f = File.Create(Path.Combine(server, "list.xml")))
			new XmlSerializer(typeof(List<FieldModel>)).Serialize(f, list);

		Game.Start(recommand: new Uri(Path.Combine(server, "list.xml")).AbsoluteUri);
		// The icon arrives over later frames, so frames are pumped with 20 ms sleeps. The loop
		// makes up to 250 tries, about five seconds, and stops once the banner's texture is 165
		// wide.
		for (int i = 0; i < 250 && Game.Drawn("recommandIconStyle").texture.width != 165; i++)
		{
			Thread.Sleep(20);
			Engine.Frame();
		}
		Assert.Equal(225, Game.Drawn("recommandIconStyle").texture.height);
		Assert.Contains("OpenURL http://games.example/dice", Game.Do("tap recommandIconStyle"));
		// Escape moves from home to the quit page, whose last banner draw uses the second icon,
		// 346 wide.
		Game.Do("key escape");
		Assert.Equal(346, Engine.Draws.Last(d => d.name == "recommandIconStyle").texture.width);
	}

	[Fact]
	public void WithoutTheServerTheDefaultIconKeepsItsStoreLink()
	{
		Game.Start();
		// Game.Start aimed the promotion URL at a missing none.xml, so the list fetch fails. The
		// wait, the sleep and the extra frame give that failure time to land before the banner is
		// checked.
		Game.Wait(0.5f);
		Thread.Sleep(200);
		List<string> log = Game.Do("wait 0.1", "tap recommandIconStyle");
		// The field list stays empty, so the banner keeps its default texture and the store link.
		Assert.Empty(RecommandModel.fieldList);
		Assert.Equal("defaultRecommandIcon1", Game.Drawn("recommandIconStyle").texture.name);
		Assert.Contains(log, l => l.StartsWith("OpenURL http://market.android.com/"));
	}

	[Fact]
	public void HomeButtonsHandOnToTheActivityTheStoreAndTheRatePanel()
	{
		Game.Start();
		List<string> log = Game.Do("tap contactUsStyle", "tap buyTokenStyle", "tap melrarelStyle");
		Assert.Contains("activity sendEmail()", log);
		Assert.Contains("activity showStore()", log);
		Assert.Contains("OpenURL http://www.studio.example/moregames/index.html", log);
		// None of these taps spends tokens, so the fresh-start 200 remain.
		Assert.Equal(200, Game.Bank.TotalTokens);

		// The rate panel is drawn after a short wait. Ok opens a store details link, and no
		// returns to home with the play button drawn again.
		Game.Do("tap rateUsStyle");
		Game.Wait(0.5f);
		Assert.NotNull(Game.Drawn("bg_rateusTexture"));
		Assert.Contains(Game.Do("tap btn_okStyle"), l => l.StartsWith("OpenURL market://details"));
		Game.Do("tap btn_noStyle");
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);
		Assert.NotNull(Game.Drawn("playStyle"));
	}

	[Fact]
	public void MenuButtonsHandOnToTheActivityAndShowThePurchaseBadge()
	{
		Game.Start();
		Game.Do("tap playStyle");
		// ReturnBuyCount is sent to the Config object as an activity callback would be. Its count
		// is then drawn on the menu as the label 3.
		GameObject.Find("Config").SendMessage("ReturnBuyCount", "3");
		List<string> log = Game.Do("tap buyStyle", "tap shoppingCartStyle", "tap highScoreStyle");
		Assert.Contains("activity showStore()", log);
		Assert.Contains("activity showCar()", log);
		Assert.Contains("activity startActivity0()", log);
		Assert.Contains(Engine.Draws, d => d.kind == "label" && d.text == "3");
		Game.Do("tap exchangeStyle");
		Assert.Equal(Config.ExChangeMode, Config.ScreenMode);
		Game.Do("tap btn_noStyle", "tap settingStyle");
		Assert.Equal(Config.SettingMode, Config.ScreenMode);
	}

	[Fact]
	public void WithoutTwoTokensPlayOpensTheTokenShopWhichClosesOnceTheyAreBack()
	{
		Game.Start();
		Game.Do("tap playStyle");
		Game.Bank.TotalTokens = 1;
		// The first play tap only opened the menu. This one would start a round, which costs two
		// tokens, so with one token the broke screen opens instead.
		Game.Do("tap playStyle");
		Assert.NotNull(Game.Drawn("brokeTexture"));
		Assert.Contains("activity showStore()", Game.Do("tap btn_buytokensStyle"));
		Assert.Contains("OpenURL http://games.example/moregames/index.html", Game.Do("tap btn_melrarelStyle"));
		Assert.Equal(Config.BrokeMode, Config.ScreenMode);
		// BuyCoins with 1 brings the bank back to two tokens. After a short wait the broke screen
		// returns to the menu by itself.
		GameObject.Find("Config").SendMessage("BuyCoins", "1");
		Game.Wait(0.1f);
		Assert.Equal(Config.MenuMode, Config.ScreenMode);
	}

	[Fact]
	public void ExchangeTakesTicketsForTokensOnlyWhenThereAreEnough()
	{
		Game.Start();
		// A fresh start has too few tickets, so confirming shows the sorry panel and the tokens
		// stay at 200.
		Game.Do("tap ticketsExchangeStyle", "tap btn_yesStyle");
		Assert.NotNull(Game.Drawn("bg_sorry"));
		Assert.Equal(200, Game.Bank.TotalTokens);

		Game.Do("key escape");
		Game.Wait(1);
		Game.Bank.TotalTickets = 100;
		// The exchange is reopened by tapping a screen point instead of a style name. 100 tickets
		// become 4 tokens: the label shows 4, tickets fall to 0 and tokens rise to 204.
		Game.Do("tap 128 483", "tap btn_yesStyle");
		Assert.NotNull(Game.Drawn("bg_yes"));
		Assert.Contains(Engine.Draws, d => d.kind == "label" && d.text == "4");
		Assert.Equal(0, Game.Bank.TotalTickets);
		Assert.Equal(204, Game.Bank.TotalTokens);
		Game.Do("tap btn_yesStyle", "wait 1", "tap btn_noStyle");
		Assert.Equal(Config.HomePageMode, Config.ScreenMode);
	}

	[Fact]
	public void QuitPageTriesTheOfferExitsWithASaveOrCancels()
	{
		string data = Game.Start();
		Game.Do("key escape");
		Assert.Contains("OpenURL http://market.android.com/details?id=com.melrarel.games.freecell", Game.Do("tap tryBtnStyle"));
		Game.Bank.TotalTickets = 7;
		// Exit saves before asking to quit, so a restart on the same folder reads back the 7
		// tickets.
		Game.Do("tap exitBtnStyle");
		Assert.True(Engine.QuitRequested);
		Game.Start(data);
		Assert.Equal(7, Game.Bank.TotalTickets);
	}
}
