using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in this process as the start does: each Start is a new run of the program, with the
/// static state of the engine stand-in, the game and the scenes as a fresh process has it.
/// </summary>
public static class Run
{
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "bubble-tests-" + Environment.ProcessId + ".json");
	static readonly List<(FieldInfo field, object value)> initial = new List<(FieldInfo, object)>();

	static Run()
	{
		IEnumerable<Type> types = new[] { typeof(Player), typeof(PelneVia), typeof(Scenes) }.SelectMany(a => a.Assembly.GetTypes())
			.Where(t => !t.IsGenericTypeDefinition).Append(typeof(SA_Singleton<SPFacebook>));
		foreach (Type type in types)
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral) initial.Add((f, f.GetValue(null)));
		}
	}

	/// <summary>Starts the program: the first scene is loaded; fresh forgets the saved PlayerPrefs.</summary>
	public static void Start(bool fresh = true)
	{
		foreach ((FieldInfo field, object value) in initial)
		{
			if (!field.IsInitOnly) field.SetValue(null, value);
			if (!(value is Array)) value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
		}
		if (fresh) File.Delete(prefs);
		UnityEngine.PlayerPrefs.FilePath = prefs;
		Player.Out = null;
		UnityEngine.Random.InitState(7);
		Scenes.Register();
		Player.LoadScene(0);
	}

	/// <summary>Starts the program and waits for the splash to hand over to Home.</summary>
	public static void ToHome(bool fresh = true)
	{
		Start(fresh);
		Player.Wait(4.5f);
		Assert.Equal("HomeScene", Application.loadedLevelName);
	}

	public static bool Logged(string text) => Player.Log.Any(line => line.Contains(text));
	public static int Count(string text) => Player.Log.Count(line => line.Contains(text));
	public static void NoException() => Assert.DoesNotContain(Player.Log, line => line.StartsWith("Exception"));

	public static GameObject Find(string name) => Player.ActiveObjects.FirstOrDefault(o => o.name == name);
	public static T Find<T>(string name) => Find(name).GetComponent<T>();
	public static void Click(string name) => Assert.True(Player.Click(name), name + " could not be clicked");
}

/// <summary>Playing a level as a player does: through LevelSelect, with taps aimed at board cells.</summary>
public static class Play
{
	public static GameplayController Game => GameplayController.Instance;
	public static BubbleBoard Board => (BubbleBoard)GameplayController.Instance._bubbleBoard;

	/// <summary>Starts the program and plays a level; levels after the first are unlocked first.</summary>
	public static GameplayController Level(int level, bool fresh = true)
	{
		Run.Start(fresh);
		for (int i = 2; i <= level; i++) Utilities.PlayerPrefs.SetBool("LevelUnlocked-" + i, true);
		Player.Wait(4.5f);
		Run.Click("Play");
		Player.Wait(1f);
		Run.Click("Level" + level);
		Run.Click("PlayLevel");
		Player.Wait(1f);
		for (int i = 0; i < 150 && (Game == null || !Game.gameStarted); i++) Player.Frame();
		Assert.True(Game.gameStarted);
		if (Game.gamePaused)
		{
			// The level's tutorial holds the game until a tap.
			Player.Tap(240, 700);
			Player.Frame();
		}
		return Game;
	}

	public static Bubble At(int x, int y) => Board._bubblesArray[Board.mapData.mapSizeY - y, x];

	/// <summary>Taps where the cell x, y of the board is on the screen, and waits for the shot to settle.</summary>
	public static void ShootAt(int x, int y, float wait = 4f)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(Board.transform.TransformPoint(Board.IndexToPosition(x, y)));
		Player.Tap(screen.x, screen.y);
		Player.Wait(wait);
	}

	/// <summary>Makes the loaded bubble the given colour, as if it had come up that way.</summary>
	public static void Load(int colour)
	{
		Game._loadedBubble.SetBubbleColor(colour);
	}
}
