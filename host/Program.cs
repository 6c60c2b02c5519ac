// The start: plays Unity's part for the game. Maps build indices to the scenes' root prefabs, loads scene 0, then runs
// frames while it reads one command a line from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The host's scene map and commands, also driven by tests.</summary>
public static class HostCommands
{
	/// <summary>Build index -> root prefab (Resources path): 0 splash, 1 menu, 2 game.</summary>
	public static readonly string[] Scenes = { "Scenes/Splash", "Scenes/Menu", "Scenes/Game" };

	/// <summary>Maps the build indices and loads scene 0 in a first frame.</summary>
	public static void Start()
	{
		EngineHost.SetScenes(Scenes);
		Application.LoadLevel(0);
		EngineHost.Frame();
	}

	/// <summary>Runs one command, then one frame; false once the program should end (quit, or the game quit).</summary>
	public static bool Run(string line, TextWriter output)
	{
		string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch(parts.Length > 0 ? parts[0] : "")
		{
			case "":
				break;
			case "tap":
				EngineHost.Tap();
				break;
			case "click":
				Click(arg, output);
				break;
			case "back":
				EngineHost.PressKey(KeyCode.Escape);
				break;
			case "wait":
				EngineHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "show":
				Show(output);
				break;
			case "quit":
				return false;
			default:
				output.WriteLine("unknown command: " + line.Trim());
				break;
		}
		EngineHost.Frame();
		return !EngineHost.QuitRequested;
	}

	/// <summary>Invokes onClick of the active, interactable Button, or flips the Toggle, under an enabled Canvas, whose GameObject has that name.</summary>
	private static void Click(string name, TextWriter output)
	{
		foreach(Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>())
		{
			Canvas canvas = selectable.GetComponentInParent<Canvas>();
			if(selectable is ISubmitHandler submitHandler && selectable.gameObject.name == name && selectable.isActiveAndEnabled && selectable.IsInteractable() && canvas != null && canvas.enabled)
			{
				submitHandler.OnSubmit(null);
				return;
			}
		}
		output.WriteLine("no active, interactable button " + name);
	}

	/// <summary>Prints each active Text under an active Canvas with its GameObject path, in hierarchy order.</summary>
	private static void Show(TextWriter output)
	{
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if(t.parent == null)
			{
				ShowTree(t, t.name, output);
			}
		}
	}

	private static void ShowTree(Transform t, string path, TextWriter output)
	{
		Text text = t.GetComponent<Text>();
		Canvas canvas = t.GetComponentInParent<Canvas>();
		if(text != null && text.enabled && canvas != null && canvas.enabled)
		{
			output.WriteLine(path + ": " + (text.text ?? "").Replace("\n", "\\n"));
		}
		for(int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if(child.gameObject.activeInHierarchy)
			{
				ShowTree(child, path + "/" + child.name, output);
			}
		}
	}
}

public static class Program
{
	public static int Main()
	{
		HostCommands.Start();
		string line;
		while(!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && HostCommands.Run(line, Console.Out))
		{
		}
		EngineHost.Quit();
		return 0;
	}
}
