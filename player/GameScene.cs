using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the engine would load it: the screens' behaviours, the
/// camera, the machine and its light, the score texts, the ball and ticket prefabs, the lane, the
/// ramp trigger, the rings and the gutter. Art and sounds are blank placeholders named after their
/// fields, filled in generically.
/// </summary>
public static class GameScene
{
	/// <summary>Where a new ball waits: the lane's start, at the height and depth of Config's lane edges.</summary>
	public static readonly Vector3 LaneStart = new Vector3(0, Config.leftVector.y, Config.leftVector.z);
	/// <summary>The ramp: a trigger box across the lane before the machine.</summary>
	public static readonly Vector3 RampPosition = new Vector3(0, Config.leftVector.y, 46), RampSize = new Vector3(40, 6, 6);
	/// <summary>The gutter under the rings, deep enough that a ball in a ring is gone before it falls that far.</summary>
	public static readonly Vector3 GutterPosition = new Vector3(0, -600, 0), GutterSize = new Vector3(400, 1000, 1000);
	public static readonly Vector3 Gravity = new Vector3(0, -110, 0);

	/// <summary>Placeholders that need another size than 100x50 for the layout to hold.</summary>
	static readonly Dictionary<string, int[]> sizes = new Dictionary<string, int[]> {
		{ "bg_setting", new[] { 400, 500 } },
	};

	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

	public static void Build(int width, int height, string dataPath)
	{
		Engine.Reset(width, height, dataPath);
		named.Clear();
		Physics.gravity = Gravity;

		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = Config.homePagePositionCamera;
		camera.transform.rotation = Quaternion.Euler(Config.homePageRotationCamera);

		foreach (string name in new[] { "Config", "HomePage", "Menu", "GamePlay", "Setting", "ExChange", "Rate", "QuitPage", "Offline", "OnKeyDown" })
			new GameObject(name).AddComponent(Type.GetType(name + ", Assembly-CSharp"));
		GameObject.Find("GamePlay").tag = "GamePlay";
		GameObject audio = new GameObject("Audio");
		audio.AddComponent<AudioManager>();
		audio.AddComponent<AudioSource>();

		Named("machineObject").AddComponent<Renderer>();
		GameObject light = new GameObject("Light");
		light.tag = "Light";
		light.AddComponent<Renderer>();
		foreach (string name in new[] { "bonusText", "scoreText", "remainText", "overScoreText" })
			Named(name).AddComponent<TextMesh>();
		Named("ps").AddComponent<ParticleSystem>();

		GameObject ball = Named("ballPre");
		ball.tag = "ball";
		ball.transform.position = LaneStart;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		Engine.Prefab(ball);
		for (int digits = 1; digits <= 2; digits++)
		{
			GameObject ticket = Named("ticketPre" + digits);
			ticket.tag = "Ticket";
			ticket.transform.position = new Vector3(0, 20, 40);
			for (int i = 0; i < digits; i++)
				new GameObject("digit" + i).AddComponent<Renderer>().transform.parent = ticket.transform;
			Engine.Prefab(ticket);
		}

		GameObject lane = new GameObject("Lane");
		lane.AddComponent<Collider>();
		lane.AddComponent<SetFriction>();
		Trigger("SkeeTrigger", RampPosition, RampSize).AddComponent<SkeeTrigger>();
		for (int i = 0; i < Config.HolePositionArrays.Length; i++)
			Trigger("Hole" + (i + 1), Config.HolePositionArrays[i], Config.HoleArrays[i]).AddComponent(Type.GetType("Hole" + (i + 1) + ", Assembly-CSharp"));
		Trigger("Hole7", GutterPosition, GutterSize).AddComponent<Hole7>();

		foreach (MonoBehaviour b in Engine.Behaviours())
			Fill(b, camera);
	}

	static GameObject Named(string name)
	{
		return named[name] = new GameObject(name);
	}

	static GameObject Trigger(string name, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.localScale = size;
		go.AddComponent<Collider>().isTrigger = true;
		return go;
	}

	static Texture2D Placeholder(string name)
	{
		int[] size;
		if (!sizes.TryGetValue(name, out size)) size = new[] { 100, 50 };
		return new Texture2D(size[0], size[1]) { name = name };
	}

	/// <summary>Gives each empty public field its placeholder, style, sound or scene object.</summary>
	static void Fill(MonoBehaviour b, Camera camera)
	{
		foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			object value = null;
			if (f.GetValue(b) != null && !t.IsValueType) continue;
			if (typeof(Texture).IsAssignableFrom(t))
				value = Placeholder(f.Name);
			else if (t.IsArray && typeof(Texture).IsAssignableFrom(t.GetElementType()))
			{
				Array textures = Array.CreateInstance(t.GetElementType(), 10);
				for (int i = 0; i < textures.Length; i++) textures.SetValue(Placeholder(f.Name + i), i);
				value = textures;
			}
			else if (t == typeof(GUIStyle)) value = new GUIStyle { name = f.Name };
			else if (t == typeof(GUISkin)) value = new GUISkin { name = f.Name };
			else if (t == typeof(AudioClip)) value = new AudioClip { name = f.Name };
			else if (t == typeof(Camera)) value = camera;
			else if (t == typeof(GameObject)) value = named[f.Name];
			else if (typeof(Component).IsAssignableFrom(t)) value = named[f.Name].GetComponent(t);
			if (value != null) f.SetValue(b, value);
		}
	}
}
