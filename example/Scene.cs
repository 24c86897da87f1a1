// The start: stands in for the Unity player loading the game's scene (a camera and the GameManager),
// then runs frames and turns typed lines into input until the game quits.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Scene
{
	public static void Load()
	{
		Engine.Reset();
		GameObject gameCamera = new GameObject("GameCamera");
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.transform.parent = gameCamera.transform;
		mainCamera.AddComponent<Camera>();
		new GameObject("GameManager").AddComponent<GameManager>();
		Engine.Frame();
	}

	// click NAME, touch X Y, key escape, wait S, look, quit.
	public static void Command(string line, TextWriter output)
	{
		// Splitting only at the first space keeps names with spaces, such as "Ok Button", whole in
		// rest.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
				GameObject target = Engine.Find(rest);
				if (target == null) { output.WriteLine("nothing named " + rest); return; }
				// Both messages go out, so a component that handles either one answers a click.
				target.SendMessage("OnClick");
				target.SendMessage("OnMouseUp");
				break;
			case "touch":
				string[] xy = rest.Split(' ');
				float x, y;
				// A missing or unreadable coordinate prints the command list and runs no frame.
				if (xy.Length < 2 || !Number(xy[0], out x) || !Number(xy[1], out y)) goto default;
				Input.TouchScreen(new Vector2(x, y));
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key)) goto default;
				Input.PressKey(key);
				break;
			case "wait":
				float seconds;
				if (!Number(rest, out seconds)) goto default;
				for (int i = Mathf.RoundToInt(seconds * 30); i > 1 && !Application.hasQuit; i--) Engine.Frame();
				break;
			case "look":
				foreach (string shown in Engine.Look()) output.WriteLine(shown);
				return;
			case "quit":
				Application.Quit();
				return;
			case "":
				return;
			default:
				output.WriteLine("commands: click NAME, touch X Y, key escape, wait S, look, quit");
				return;
		}
		// Only click, touch, key and wait reach here, so each of them advances at least one frame.
		if (!Application.hasQuit) Engine.Frame();
	}

	/// <summary>
	/// The invariant culture makes "0.1" parse the same on every machine locale.
	/// </summary>
	static bool Number(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

	static void Main()
	{
		Load();
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null) Command(line, Console.Out);
		Application.Quit();
	}
}
