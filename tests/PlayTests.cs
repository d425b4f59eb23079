/*
 * Plays levels 1 to 7 through Play, aiming taps at board cells. Each test then reads back the
 * board array, the GameplayController counters, the on-screen objects and the log. Each test
 * begins its own run, so statics and saved prefs from other tests do not carry over. Play.Load
 * recolours the loaded bubble before a shot, so the outcome does not depend on which colour came
 * up; the constants are the ids compared with Bubble.ID.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	const int Blue = 0, Red = 1, Yellow = 2, Green = 3;

	[Fact]
	public void LevelSelectOpensTheUnlockedLevelsAndPlaysTheChosenOne()
	{
		Run.ToHome();
		// Only levels 1 and 3 are open, so level 2's button is not interactable.
		Utilities.PlayerPrefs.SetBool("LevelUnlocked-3", true);
		Run.Click("Play");
		Player.Wait(1f);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.True(Run.Find<Button>("Level1").interactable);
		Assert.False(Run.Find<Button>("Level2").interactable);
		Run.Click("Level3");
		Assert.Equal("Level 3", Run.Find<Text>("LevelText").text);
		// Selecting a level records it as LastVisit, and PlayLevel then loads the Play scene with
		// that level current.
		Assert.Equal(3, LevelSelectController.LastVisit);
		Run.Click("PlayLevel");
		Player.Wait(1f);
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(3, GlobalData.GetCurrentLevel());
		Run.NoException();
	}

	[Fact]
	public void SavingEveryKidWinsOnceWithStarsAndOpensTheNextLevel()
	{
		GameplayController game = Play.Level(1);
		// Level 1 starts with 20 shots.
		Assert.Equal(20, game.remainingBubble);
		Play.ShootAt(2, 2);
		Assert.Equal(1, GameManager.currentInstance.result);
		// The first shot sets result to 1 and clears the bubble at 4,2.
		Assert.Null(Play.At(4, 2));
		Play.Load(Blue);
		Play.ShootAt(9, 2);
		Play.Load(Yellow);
		// The last shot is taken with no wait, so the loop below can watch the score change as the
		// game ends.
		Play.ShootAt(10, 1, 0f);
		int score = game.score;
		// Frames run until the game ends, keeping the score seen before the last frame; the end
		// must add exactly 1000 to it.
		while (!game.gameEnded)
		{
			score = game.score;
			Player.Frame();
		}
		Assert.Equal(score + 1000, game.score);
		// After six seconds the board is empty and the win menu shows the final score and a star.
		// Level 2 is also unlocked, and level 1 shows no rate popup.
		Player.Wait(6f);
		Assert.Empty(Play.Board.GetBubbleList());
		Assert.True(Run.Find("WinMenu").activeSelf);
		Assert.Equal(game.score.ToString(), Run.Find<Text>("WinScore").text);
		Assert.NotNull(Run.Find("Star1"));
		Assert.True(Utilities.PlayerPrefs.GetBool("LevelUnlocked-2"));
		Assert.Null(Run.Find("RateMenu"));
		// Three kid clones are expected under KitList.
		Assert.Equal(3, Player.ActiveObjects.Count(o => o.name == "kid(Clone)" && o.transform.parent?.name == "KitList"));
		// Announcing victory again must not play the victory sound again, so it is logged once in
		// all.
		game.AnnounceVictory();
		Player.Wait(4f);
		Assert.Equal(1, Run.Count("[sound] sfxVictory3"));
		Run.NoException();
	}

	[Fact]
	public void OutOfShotsOffersTenMoreAndDecliningLosesOnce()
	{
		GameplayController game = Play.Level(1);
		// Taking 19 of the 20 shots away leaves one, so the next shot runs out and offers ten
		// more.
		GameplayController.AddExtraShoot(-19);
		Play.Load(Blue);
		Play.ShootAt(6, 3);
		Assert.True(Run.Find("_10ExtraPopup").activeSelf);
		Run.Click("CloseAddExtraBubble");
		Player.Wait(1.5f);
		Assert.True(Run.Find("LoseMenu").activeSelf);
		// As with victory, repeated defeat calls must log the failure sound only once.
		game.AnnounceDefeated();
		game.ShowLoseMenu();
		Player.Wait(2f);
		Assert.Equal(1, Run.Count("[sound] sfxFailed1"));
		Run.Click("Replay");
		Player.Wait(3f);
		// Replay starts the level again with the full 20 shots.
		Assert.Equal(20, Play.Game.remainingBubble);
		Run.NoException();
	}

	[Fact]
	public void AShotSnapsToTheCellItReachesAndTwoOfAColourStay()
	{
		Play.Level(1);
		Play.Load(Red);
		// Two reds snapped at 6,3 and 6,2 stay; a third red at 7,2 pops them both, and result
		// stays 0.
		Play.ShootAt(6, 3);
		Assert.Equal(Red, Play.At(6, 3).ID);
		Play.Load(Red);
		Play.ShootAt(6, 2);
		Assert.Equal(Red, Play.At(6, 2).ID);
		Play.Load(Red);
		Play.ShootAt(7, 2);
		Assert.Null(Play.At(6, 3));
		Assert.Null(Play.At(6, 2));
		Assert.Equal(0, GameManager.currentInstance.result);
		Run.NoException();
	}

	[Fact]
	public void MetalDropsWithWhatHoldsItAndASpikePopsAShotThatTouchesOnlyIt()
	{
		Play.Level(2);
		Play.Load(Red);
		Play.ShootAt(2, 2);
		// On level 2 a red shot at 2,2 makes the bubble at 3,1 fall, and a green shot touching
		// only the spike at 5,1 is popped there with the spike sound.
		Assert.Null(Play.At(3, 1));
		Play.Load(Green);
		Play.ShootAt(5, 1);
		Assert.Null(Play.At(5, 1));
		Assert.True(Run.Logged("[sound] sfxSpikeHit"));
		Run.NoException();
	}

	[Fact]
	public void IceThawsToThePoppedColourAndMorphBubblesChangeAfterEachShot()
	{
		Play.Level(3);
		// Level 3 has two morph bubbles; their ids are saved so each can be checked as changed
		// after one shot.
		int[] morph = Play.Game.lstQuestion.Select(b => b.ID).ToArray();
		Assert.Equal(2, morph.Length);
		Play.Load(Red);
		Play.ShootAt(2, 2);
		// The ice at 4,2 takes red, the popped colour, and its frosted state returns to 0.
		Assert.Equal(Red, Play.At(4, 2).ID);
		Assert.Equal(0, Play.At(4, 2).FrostedState);
		Assert.All(Play.Game.lstQuestion.Select(b => b.ID).Zip(morph), pair => Assert.NotEqual(pair.First, pair.Second));
		Assert.True(Run.Logged("[sound] sfxMorphChange"));
		Run.NoException();
	}

	[Fact]
	public void PoppingALockFreesItsChains()
	{
		Play.Level(4);
		Play.Load(Red);
		Play.ShootAt(2, 1);
		// Popping the lock at 3,2 leaves its neighbours in place with their colours, and 2,2 is no
		// longer chained.
		Assert.Null(Play.At(3, 2));
		Assert.Equal(Blue, Play.At(2, 2).ID);
		Assert.Equal(Green, Play.At(4, 2).ID);
		Assert.False(Play.At(2, 2).IsChain());
		Run.NoException();
	}

	[Fact]
	public void ABumperSendsTheBubbleBack()
	{
		Play.Level(5);
		// The bumper sends the shot back: the bubble count is unchanged, one shot is used and
		// shooting has ended.
		int bubbles = Play.Board.GetBubbleList().Count;
		Play.ShootAt(5, 2);
		Assert.Equal(bubbles, Play.Board.GetBubbleList().Count);
		Assert.Equal(19, Play.Game.remainingBubble);
		Assert.False(Play.Game.isShooting);
		Run.NoException();
	}

	[Fact]
	public void TheDogTakesTwoShotsAndThePlusGivesTwo()
	{
		GameplayController game = Play.Level(6);
		Play.Load(Red);
		Play.ShootAt(2, 2);
		// Hitting the dog costs two shots besides the shot itself, 20 to 17, and counts once in
		// ReduedShootBubble. The plus at 9,2 then gives two back, 17 to 18 after its own shot.
		Assert.Equal(17, game.remainingBubble);
		Assert.Equal(1, game.ReduedShootBubble);
		Play.Load(Blue);
		Play.ShootAt(9, 2);
		Assert.Equal(18, game.remainingBubble);
		Assert.Equal(1, game.AddedShootBubble);
		Run.NoException();
	}

	[Fact]
	public void TheDogTakingTheLastShotsEndsTheLevelAsALastShotDoes()
	{
		GameplayController game = Play.Level(6);
		// Taking 17 away leaves 3: the shot uses one and the dog two, reaching 0, which must open
		// the same offer as a last shot does.
		GameplayController.AddExtraShoot(-17);
		Play.Load(Red);
		Play.ShootAt(2, 2);
		Assert.Equal(0, game.remainingBubble);
		Assert.True(Run.Find("_10ExtraPopup").activeSelf);
		Run.NoException();
	}

	[Fact]
	public void TouchingOnlyADeathBubbleEndsTheLevelAtOnce()
	{
		GameplayController game = Play.Level(7);
		// The shot touching only a death bubble ends the game at once, with no ten-shot offer.
		Play.ShootAt(5, 2);
		Assert.True(Run.Logged("[sound] sfxDeathActive"));
		Assert.True(game.gameEnded);
		Assert.True(Run.Find("LoseMenu").activeSelf);
		Assert.Null(Run.Find("_10ExtraPopup"));
		Run.NoException();
	}
}
