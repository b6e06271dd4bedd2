// Stand-in for the Unity engine's immediate-mode GUI: each frame's draws are recorded in order;
// a host's tap is delivered to the first button of the next OnGUI whose rect holds the point.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
	}

	public class GUISkin : Object { }

	/// <summary>One recorded draw: kind is texture, button, label or field.</summary>
	public class GuiItem
	{
		public string kind, name, text;
		public Rect rect;
		public Texture texture;
	}

	public static class GUI
	{
		public static GUISkin skin;
		static List<GuiItem> items = new List<GuiItem>();
		static bool tapPending;
		static float tapX, tapY;
		static string typed;

		internal static void Reset() { tapPending = false; typed = null; items = new List<GuiItem>(); skin = null; }

		internal static void Begin() { items = new List<GuiItem>(); }

		internal static List<GuiItem> End() { tapPending = false; return items; }

		/// <summary>The host taps the GUI point x, y (origin top left) in the next frame.</summary>
		public static void Tap(float x, float y) { tapPending = true; tapX = x; tapY = y; }

		/// <summary>The host types text into the text field drawn next.</summary>
		public static void Type(string text) { typed = text; }

		static void Add(string kind, Rect rect, string name, string text, Texture texture)
		{
			items.Add(new GuiItem { kind = kind, rect = rect, name = name, text = text, texture = texture });
		}

		public static void DrawTexture(Rect position, Texture image) { Add("texture", position, image.name, null, image); }

		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text, null, style); }

		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, null, image, style); }

		static bool Button(Rect position, string text, Texture image, GUIStyle style)
		{
			Add("button", position, style.name, text, image);
			if (!tapPending || !position.Contains(tapX, tapY)) return false;
			tapPending = false;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Add("label", position, style.name, text, null); }

		public static string TextField(Rect position, string text, GUIStyle style)
		{
			if (typed != null) { text = typed; typed = null; }
			Add("field", position, style.name, text, null);
			return text;
		}
	}
}
