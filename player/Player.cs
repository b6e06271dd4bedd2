using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs its start, then takes one command a line from standard input
/// and prints the log lines and the last frame's screen after each. See README.md for the commands.
/// </summary>
public static class Player
{
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	public static int Main(string[] args)
	{
		string data = "data";
		int width = 480, height = 800;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--recommand") RecommandHandler.recommandUrl = args[i + 1];
			else if (args[i] == "--screen")
			{
				string[] size = args[i + 1].Split('x');
				width = int.Parse(size[0]);
				height = int.Parse(size[1]);
			}
			else
			{
				Console.Error.WriteLine("usage: player [--data DIR] [--screen WxH] [--recommand URL]");
				return 2;
			}
		}
		Start(width, height, Path.GetFullPath(data));
		Console.Write(Print());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Execute(line);
			Console.Write(Print());
			if (Engine.QuitRequested) return 0;
		}
		Engine.Pause(true);
		Console.Write(Print());
		return 0;
	}

	/// <summary>Builds the scene and runs its start and first frame.</summary>
	public static void Start(int width, int height, string dataPath)
	{
		GameScene.Build(width, height, dataPath);
		Engine.StartScene();
		Engine.Frame();
	}

	static float Number(string s) { return float.Parse(s, invariant); }

	/// <summary>Runs one command; each runs at least one frame.</summary>
	public static void Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "tap":
				if (w.Length == 3)
					GUI.Tap(Number(w[1]), Number(w[2]));
				else
				{
					GuiItem button = Engine.Draws.Find(d => d.kind == "button" && d.name == w[1]);
					if (button == null) Engine.Write("no button " + w[1] + " on the screen");
					else GUI.Tap(button.rect.x + button.rect.width / 2, button.rect.y + button.rect.height / 2);
				}
				// The tap's frame, then one that shows its outcome.
				Engine.Frame();
				Engine.Frame();
				break;
			case "swipe":
				float x1 = Number(w[1]), y1 = Screen.height - Number(w[2]), x2 = Number(w[3]), y2 = Screen.height - Number(w[4]);
				for (int i = 0; i <= 5; i++)
				{
					Input.SetMouse(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5, true);
					Engine.Frame();
				}
				Input.SetMouse(x2, y2, false);
				Engine.Frame();
				break;
			case "key":
				Input.PressKey(w[1] == "f12" ? KeyCode.F12 : KeyCode.Escape);
				Engine.Frame();
				break;
			case "type":
				GUI.Type(line.Trim().Length > 5 ? line.Trim().Substring(5) : string.Empty);
				Engine.Frame();
				break;
			case "wait":
				// Frames at the host's pace, so work on other threads (downloads) keeps up as on a device.
				System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
				for (int i = 1; i <= Math.Round(Number(w[1]) / Engine.FixedStep); i++)
				{
					Engine.Frame();
					int ahead = (int)(i * Engine.FixedStep * 1000 - clock.ElapsedMilliseconds);
					if (ahead > 0) System.Threading.Thread.Sleep(ahead);
				}
				break;
			case "pause":
			case "resume":
				Engine.Pause(w[0] == "pause");
				Engine.Frame();
				break;
			case "ad":
				if (w[1] == "show") GoogleAdmobView.showAdmob(int.Parse(w[2]));
				else GoogleAdmobView.hideAdmob();
				Engine.Frame();
				break;
			case "iap":
				IAPView.showInAppPurchaseView();
				Engine.Frame();
				break;
			default:
				Engine.Write("unknown command: " + line);
				break;
		}
	}

	static string Rect(Rect r)
	{
		return string.Format(invariant, "{0:0} {1:0} {2:0} {3:0}", r.x, r.y, r.width, r.height);
	}

	/// <summary>The log lines since the last print, then the last frame's screen, one item a line.</summary>
	public static string Print()
	{
		StringWriter o = new StringWriter();
		foreach (string line in Engine.TakeLog()) o.WriteLine(line);
		o.WriteLine("--- screen");
		foreach (GuiItem d in Engine.Draws)
		{
			if (d.kind == "texture") o.WriteLine("texture {0} {1}", d.name, Rect(d.rect));
			else if (d.kind == "button")
				o.WriteLine("button {0} {1}{2}", d.name, Rect(d.rect), d.texture == null ? "" :
					string.Format(" {0} {1}x{2}", d.texture.name.Length > 0 ? d.texture.name : "-", d.texture.width, d.texture.height));
			else o.WriteLine("{0} \"{1}\" {2}", d.kind, d.text, Rect(d.rect));
		}
		foreach (TextMesh t in Engine.FindAll<TextMesh>()) o.WriteLine("text {0} \"{1}\"", t.name, t.text);
		return o.ToString();
	}
}
