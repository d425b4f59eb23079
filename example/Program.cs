// The start: does the Unity player's part. It registers the game's scenes, loads the first one and
// runs the frame loop on the commands read from standard input (see README.md).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Player.LoadScene(0);
		string line;
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (words[0])
				{
					case "wait": Player.Wait(Number(words[1])); break;
					case "click": Player.Click(words[1]); break;
					case "tap": Player.Tap(Number(words[1]), Number(words[2])); break;
					case "slide": Player.Slide(words[1], Number(words[2])); break;
					case "show": Console.Write(Player.Show()); break;
					case "quit": return;
					default: Console.WriteLine("unknown command; use wait S, click NAME, tap X Y, slide NAME VALUE, show, quit"); break;
				}
			}
			catch (IndexOutOfRangeException) { Console.WriteLine("missing argument"); }
			catch (FormatException) { Console.WriteLine("not a number"); }
		}
	}

	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
}
