/*
 * Checks a few components by their visible effect. On Home these are the title colour and the
 * frame-rate text. On level 6 they are the fire effect's cleanup, the squirrel on the win menu,
 * and the wall positions and scale after a replay on a wider screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallComponentTests
{
	[Fact]
	public void HomeColoursItsTitleAndShowsTheFrameRate()
	{
		Run.ToHome();
		Color title = Run.Find<Text>("GameTitle").color;
		// The title's green channel is 200 out of 255, compared to three places.
		Assert.Equal(200 / 255f, title.g, 3);
		Assert.StartsWith("FPS: ", Run.Find<Text>("Text").text);
	}

	[Fact]
	public void PlayScalesItsWallsRemovesFinishedEffectsAndBringsInTheSquirrelOnAWin()
	{
		Play.Level(6);
		Run.Click("bottleRed");
		Player.Wait(3f);
		Play.ShootAt(5, 3, 1.5f);
		Assert.Contains(Player.ActiveObjects, o => o.name == "fire_effect(Clone)");
		Player.Wait(4f);
		Assert.DoesNotContain(Player.ActiveObjects, o => o.name == "fire_effect(Clone)");
		// Frames run, up to 600, until the win menu appears.
		for (int i = 0; i < 600 && Run.Find("WinMenu") == null; i++) Player.Frame();
		Assert.NotNull(Run.Find("SquirrelFace"));
		Player.Wait(0.2f);
		Assert.True(Run.Logged("[animator] Canvas/WinMenu/SquirrelFace: End"));
		Player.Wait(5f);
		Assert.Null(Run.Find("SquirrelFace"));
		// The width is set before Replay, so the new level computes walls at ±3.35 and a scale of
		// 1.25 from 600 pixels.
		Screen.width = 600;
		Run.Click("Replay");
		Player.Wait(2f);
		Assert.Equal(-3.35f, GameplayController.LeftWall, 2);
		Assert.Equal(3.35f, GameplayController.RightWall, 2);
		Assert.Equal(1.25f, GameplayController.scaleRate, 2);
		Run.NoException();
	}
}
