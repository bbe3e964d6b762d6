// Issue 2: the frame loop as the game relies on it (coroutines, WaitForSeconds, async loads, frame time).
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameLoopTests
{
	/// <summary>
	/// Each row pairs a planet and level with the scene name the loading screen must pick. Planet
	/// 2, level 3 gives "Level23", level 11 gives a boss scene, and planet 1 leaves the planet
	/// digit out ("Level3").
	/// </summary>
	[Theory]
	[InlineData(2, 3, "Level23")]
	[InlineData(2, 11, "Boss2")]
	[InlineData(1, 3, "Level3")]
	public void LoadingScreenLoadsTheChosenLevelAFewFramesLater(int planet, int level, string scene)
	{
		Fresh.Game();
		Host.RegisterScene("LoadingScreen", () => Scenes.BuildLoadingScreen());
		Host.RegisterScene(scene, () => Scenes.Go("LevelRoot"));
		LevelSelection.CurrentPlanet = planet;
		LevelSelection.CurrentLevel = level;

		Host.LoadScene("LoadingScreen");
		// One frame after loading, the loading screen is still active. The chosen scene has to
		// appear within the next ten frames.
		Host.Frame();
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Host.Frames(10);

		Assert.Equal(new[] { "LoadingScreen", scene }, Host.SceneLog);
		Assert.NotNull(GameObject.Find("LevelRoot"));
		Assert.Null(Object.FindObjectOfType<LevelLoadingScreen>());
	}

	[Fact]
	public void TimerShowsTheFramesElapsedTimeAndStopsOnStopTimer()
	{
		Fresh.Game();
		Host.RegisterScene("Level1", () => Scenes.Ui("TimerText", Scenes.Ui("Timer", null, typeof(Timer)).transform, typeof(Text)));
		Host.LoadScene("Level1");
		Text text = GameObject.Find("TimerText").GetComponent<Text>();

		// 150 frames giving 2.5 s means each frame advances 1/60 s. The label shows whole seconds,
		// so 2.5 reads "0:02".
		Host.Frames(150);
		Assert.Equal("0:02", text.text);
		Assert.Equal(2.5, Timer.Instance.ElapsedTime.TotalSeconds, 2);

		// Once stopped, 120 more frames (2 s) must change neither the time nor the label.
		Timer.Instance.StopTimer();
		Host.Frames(120);
		Assert.Equal(2.5, Timer.Instance.ElapsedTime.TotalSeconds, 2);
		Assert.Equal("0:02", text.text);
	}
}
