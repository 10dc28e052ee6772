/*
 * Runs the game headless from a script on standard input. It seeds the host, builds the scene and
 * runs one second. Each line that is not blank and does not start with # is echoed. It then
 * becomes an axis, pause, wait or button-press command, followed by one extra frame. Run prints a
 * status line whenever another whole second of real time has passed.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;

/// <summary>
/// Does the engine's part for the game: builds the scene, runs frames at a fixed 1/60 s and
/// delivers the input lines read from standard input.
/// </summary>
public static class Program
{
	private const float frame = 1f / 60f;
	private static TunnelRushScene scene;
	private static int lastStatus;

	public static void Main()
	{
		Host.Seed(1);
		scene = TunnelRushScene.Build();
		Run(1f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (words[0].ToLowerInvariant())
			{
				case "wait":
					Run(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "left":
					Host.SetAxis("Horizontal", -1f);
					break;
				case "right":
					Host.SetAxis("Horizontal", 1f);
					break;
				case "straight":
					Host.SetAxis("Horizontal", 0f);
					break;
				case "background":
					Host.ApplicationPause(true);
					break;
				case "foreground":
					Host.ApplicationPause(false);
					break;
				default:
					Press(words[0]);
					break;
			}
			// Every command, a wait included, gets one more frame, so a press or axis change is
			// handled before the next line is read.
			Host.Step(frame);
		}
	}

	/// <summary>
	/// Presses the named button on the open screen, e.g. "Start" presses StartButton.
	/// </summary>
	public static bool Press(string name)
	{
		GUIScreen screen = MenuControl.CurrentScreen;
		if (screen != null)
		{
			foreach (Button button in screen.GetComponentsInChildren<Button>())
			{
				// The Button suffix is added and case is ignored, so "start" finds StartButton.
				// Only buttons under the current screen are searched, and the first match is
				// clicked.
				if (button.name.Equals(name + "Button", StringComparison.OrdinalIgnoreCase))
				{
					button.onClick.Invoke();
					return true;
				}
			}
		}
		Console.WriteLine("No button " + name + " on " + (screen != null ? screen.name : "no screen"));
		return false;
	}

	private static void Run(float seconds)
	{
		// Stopping half a frame early absorbs float drift in t. For seconds = 1 the loop ends once
		// t passes 0.9917, which gives exactly 60 steps rather than a possible 61.
		for (float t = 0f; t < seconds - 0.5f * frame; t += frame)
		{
			Host.Step(frame);
			// lastStatus starts at 0, so the first status line prints when real time reaches 1 s,
			// and after that at most once per whole second.
			if ((int)Time.realtimeSinceStartup > lastStatus)
			{
				lastStatus = (int)Time.realtimeSinceStartup;
				PrintStatus();
			}
		}
	}

	private static void PrintStatus()
	{
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"[{0,5:0.0}s] state={1} screen={2} distance={3:0}m gems={4} speed={5:0.0} {6}",
			Time.realtimeSinceStartup, GameManager.CurrentState,
			MenuControl.CurrentScreen != null ? MenuControl.CurrentScreen.name : "none",
			scene.levelManager.TotalDistance, scene.gameManager.GemCount, scene.player.Speed,
			scene.player.InsideTunnel ? "inside" : "outside"));
	}
}
