using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the player's scene, on a data folder of its own, as a new process
/// would: the game's statics go back to their first values before each start.
/// </summary>
static class Game
{
	static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();

	static Game()
	{
		foreach (Type t in typeof(Config).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.IsGenericTypeDefinition) statics[f] = f.GetValue(null);
	}

	public static string NewFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Starts on the folder (a new one by default) with no promotion server.</summary>
	public static string Start(string data = null, string recommand = null)
	{
		foreach (var s in statics)
			s.Key.SetValue(null, s.Value is System.Collections.IList && !s.Key.FieldType.IsArray ? Activator.CreateInstance(s.Key.FieldType) : s.Value);
		data = data ?? NewFolder();
		RecommandHandler.recommandUrl = recommand ?? new Uri(Path.Combine(data, "none.xml")).AbsoluteUri;
		Player.Start(480, 800, data);
		Engine.TakeLog();
		return data;
	}

	public static VariableBank Bank { get { return VariableBank.Current; } }

	/// <summary>Runs the player's commands; returns the log lines they wrote.</summary>
	public static List<string> Do(params string[] commands)
	{
		foreach (string c in commands) Player.Execute(c);
		return Engine.TakeLog();
	}

	public static void Wait(float seconds) { Engine.Run(seconds); }

	public static GuiItem Drawn(string name)
	{
		return Engine.Draws.FindLast(d => d.name == name);
	}

	public static T Behaviour<T>() where T : MonoBehaviour
	{
		return (T)Engine.Behaviours().Find(b => b is T);
	}
}
