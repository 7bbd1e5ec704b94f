using System;
using Xunit;

/// <summary>The menus and screens, tapped through as a user would (issue: menus and screens).</summary>
public class MenuTests
{
	[Fact]
	public void StartLoadsTheSplashScreenByItself()
	{
		string look = new Play().Do("look");
		Assert.Contains("scene splashScreen", look);
		Assert.Contains("button boutonJouer", look);
		Assert.Contains("button boutonReglages", look);
		Assert.Contains("button boutonUnivers", look);
	}
}
