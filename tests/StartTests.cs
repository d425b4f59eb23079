/*
 * Checks how the program starts. The splash hands over to Home between 3.9 and 4.2 seconds with
 * the menu music playing. Sound settings survive a start that keeps prefs, and AsyncLoadScene
 * passes through TransitionScene with or without its loading canvas.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheSplashHandsOverToHomeWithTheMenuMusic()
	{
		Run.Start();
		Player.Wait(3.9f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Player.Wait(0.3f);
		Assert.Equal("HomeScene", Application.loadedLevelName);
		Assert.True(AudioClipManager.instance.musicSource.isPlaying);
		Run.NoException();
	}

	[Fact]
	public void SoundAndMusicGoOffTogetherAndStayOffAtTheNextStart()
	{
		Run.ToHome();
		// Both toggles are turned off. The next start with fresh false must still have them off,
		// with the music button showing music_off.
		Run.Click("MusicToggle");
		Run.Click("SFXToggle");
		Assert.False(AudioClipManager.instance.musicSource.isPlaying);
		Assert.False(AudioClipManager.isSound);

		Run.ToHome(fresh: false);
		Assert.False(AudioClipManager.instance.musicSource.isPlaying);
		Assert.False(AudioClipManager.isSound);
		Assert.Equal("music_off", Run.Find<UnityEngine.UI.Image>("MusicToggle").sprite.name);
		Run.Click("MusicToggle");
		Run.Click("SFXToggle");
		Assert.True(AudioClipManager.instance.musicSource.isPlaying);
		Assert.True(AudioClipManager.isSound);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AsyncLoadSceneGoesThroughTheTransitionScene(bool graphic)
	{
		Run.ToHome();
		LoadingSceneController.AsyncLoadScene("LevelSelect", graphic);
		// Two frames pass before TransitionScene is the loaded scene; the target scene follows
		// within a second.
		Player.Frame();
		Player.Frame();
		Assert.Equal("TransitionScene", Application.loadedLevelName);
		Assert.Equal(graphic, GameObject.Find("LoadingCanvas") != null);
		Player.Wait(1f);
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Run.NoException();
	}
}
