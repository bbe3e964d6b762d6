// Issue 7: the example host's walk-through, from the main menu through the tutorial and level 1.
using System.IO;
using Xunit;

public class WalkthroughTests
{
	[Fact]
	public void TheWalkthroughEndsAtTheLevelGridWithLevelOnesResult()
	{
		Fresh.Game();
		WalkthroughResult result = Walkthrough.Run(TextWriter.Null);

		Assert.Equal(new[] { "MainMenu", "Level0", "TutorialCutscene", "PlanetSelection3D", "LoadingScreen", "Level1", "PlanetSelection3D" }, result.Scenes);
		Assert.Equal(5, result.Stamina);
		Assert.Equal(1, result.SolarCoins);
		Assert.Equal(new Collectible(Collectible.CollectibleType.SolarCoin).Value, result.Score);
		Assert.InRange(result.Time, 39, 40);
		Assert.Equal(Level.StarScoreEnum.LevelPassed | Level.StarScoreEnum.TimeBeaten, result.Stars);
	}
}
