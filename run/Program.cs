/*
 * A console driver. It reads an optional seed, starts the world and prints the scene, then runs
 * one text command per input line. After each command that succeeds, it prints the scene name and
 * every non-empty text again. A malformed line prints "? line: message" and the loop moves on. The
 * loop stops on end of input, on "quit" or when Host reports a quit request, and Host.End always
 * follows.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts scene 0 and reads one command a line: key KeyName [frames], mouse dx dy [frames],
/// wait frames, click name, hover name, quit. After each it prints the scene and the screen's texts.
/// </summary>
static class Program
{
	static int Main (string[] args)
	{
		int i = Array.IndexOf (args, "--seed");
		// Without "--seed" the seed is 0.
		World.Start (i >= 0 ? int.Parse (args [i + 1]) : 0);
		Show ();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine ()) != null) {
			string[] w = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			try {
				if (!Run (w))
					break;
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.WriteLine ("? " + line + ": " + e.Message);
				continue;
			}
			Show ();
		}
		Host.End ();
		return 0;
	}

	/// <summary>
	/// A missing count means one frame, so "wait" alone steps once.
	/// </summary>
	static int Frames (string[] w, int at) { return w.Length > at ? int.Parse (w [at]) : 1; }

	static bool Run (string[] w)
	{
		switch (w [0]) {
		case "key":
			var key = (KeyCode)Enum.Parse (typeof(KeyCode), w [1]);
			Host.Press (key);
			// "key Space 3" holds for 3 frames, releases, then steps once more: 4 frames in all.
			Host.Step (Frames (w, 2));
			Host.Release (key);
			Host.Step (1);
			break;
		case "mouse":
			// "mouse 5 0 10" moves by (5, 0) ten times, one frame each; the invariant culture
			// parses "0.5" the same in every locale.
			for (int f = Frames (w, 3); f > 0; f--) {
				Host.MoveMouse (float.Parse (w [1], CultureInfo.InvariantCulture), float.Parse (w [2], CultureInfo.InvariantCulture));
				Host.Step (1);
			}
			break;
		case "wait":
			Host.Step (Frames (w, 1));
			break;
		case "click":
			// Rejoining the words lets a name contain spaces.
			Host.Click (string.Join (" ", w.Skip (1)));
			Host.Step (1);
			break;
		case "hover":
			Host.Hover (string.Join (" ", w.Skip (1)));
			Host.Step (1);
			break;
		case "quit":
			return false;
		default:
			throw new ArgumentException ("unknown command");
		}
		return true;
	}

	static void Show ()
	{
		Console.WriteLine ("== " + Host.SceneName);
		foreach (string text in World.Screen ())
			Console.WriteLine (text);
	}
}
