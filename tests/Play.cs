// Starts the game as the example does: each test on a fresh scene and its own preferences file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public Play(Action savedProgress = null)
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("knight").FullName;
		if (savedProgress != null) savedProgress();
		Scene.Load();
	}

	// The player starts the game again on the same preferences.
	public void Restart() { Scene.Load(); }

	// Past the title, in town.
	public Play InTown()
	{
		Do("click TitlePanel", "wait 3");
		return this;
	}

	// Typed lines, as the player types them; what they print.
	public string Do(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines) Scene.Command(line, output);
		return output.ToString();
	}

	public string Look() { return Do("look"); }
}
