using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds the example's scene afresh and plays the lines a user types into it; the tests
/// of one class run one at a time, as the scene is static.
/// </summary>
public class JobTests
{
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		Console.SetOut(output);
		Host.BuildScene();
	}

	/// <summary>What the program prints for these lines.</summary>
	string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
			Host.Run(line);
		return output.ToString();
	}

	/// <summary>The words of the object's line in a show: NAME SPRITE pos X Y scale X Y alpha A.</summary>
	static string[] Shown(string shown, string name) => shown.Split('\n').FirstOrDefault(line => line.StartsWith(name + " "))?.Split(' ');

	static float Alpha(string shown, string name) => float.Parse(Shown(shown, name)[9], CultureInfo.InvariantCulture);

	static IceCube[] Cubes(string tag = null) => Object.FindObjectsOfType<IceCube>().Where(c => tag == null || c.tag == tag).ToArray();

	static float Width(IceCube cube) => cube.GetComponent<Renderer>().bounds.size.x;

	static readonly string[] press = { "touch 540 960", "wait 0.05", "release" };

	[Fact]
	public void StartUpShowsNothingUntilTheFadeIn()
	{
		string early = Run("touch 540 960", "wait 0.25", "show", "release", "wait 0.02");
		Assert.Null(Shown(early, "Background"));
		Assert.Null(Shown(early, "PushButton"));
		Assert.DoesNotContain("sound", early);
		Assert.InRange(Alpha(Run("wait 0.1", "show"), "Background"), 0.6f, 0.9f);
		string faded = Run("wait 0.5", "show");
		Assert.Equal(1, Alpha(faded, "Background"));
		Assert.Equal(1, Alpha(faded, "PushButton"));
		Assert.Null(Shown(faded, "DrinkButton"));
	}

	[Fact]
	public void TiltGivesGravityOfFiftyTowardTheTilt()
	{
		Assert.Contains("gravity 30.00 40.00", Run("tilt 0.3 0.4 0", "wait 0.1", "show"));
		Assert.Contains("gravity 0.00 0.00", Run("tilt 0 0 -1", "wait 0.1", "show"));
	}

	[Fact]
	public void PushButtonPressGlowsAndDropsFiveCubes()
	{
		// A flat phone: the cubes fall with the dispenser's push alone.
		Run("tilt 0 0 -1", "wait 1");
		string pressed = Run("touch 540 960", "wait 0.25", "show");
		Assert.Contains("sound press", pressed);
		Assert.Equal("3.40", Shown(pressed, "PushButton")[7]);
		Assert.InRange(Alpha(pressed, "Glow"), 0.1f, 0.9f);
		Assert.Equal(2, Cubes().Length);
		string released = Run("release", "wait 0.5", "show");
		Assert.Contains("sound release", released);
		Assert.Equal("3.50", Shown(released, "PushButton")[7]);
		Assert.Equal(1, Alpha(released, "Glow"));
		Run("wait 0.2");
		Assert.Equal(5, Cubes().Length);
		Assert.InRange(Alpha(Run("wait 0.3", "show"), "Glow"), 0.1f, 0.9f);
		Assert.Equal(0, Alpha(Run("wait 0.5", "show"), "Glow"));
	}

	[Fact]
	public void DispenserSkipsATurnWhileACubeSitsBelowTheSpawnPoint()
	{
		// Upside down, the first cube turns back up over the spawn point.
		Run("tilt 0 1 0", "wait 1");
		Run([.. press, "wait 0.25"]);
		Assert.Single(Cubes());
	}

	[Fact]
	public void ShakeBreaksBigCubesIntoFourMediumAndFourSmall()
	{
		Assert.DoesNotContain("sound", Run("tilt 0 0 -1", "wait 1", "tilt 0 0 -3", "wait 0.02"));
		Run(["tilt 0 0 -1", .. press, "wait 0.25"]);
		Assert.Equal(2, Cubes(IceCube.k_iceCubeBig).Length);
		Assert.Contains("sound shakeBig", Run("tilt 0 0 -3", "wait 0.02"));
		Assert.Empty(Cubes(IceCube.k_iceCubeBig));
		Assert.Equal(8, Cubes(IceCube.k_iceCubeMedium).Length);
		Assert.Equal(8, Cubes(IceCube.k_iceCubeSmall).Length);
		Assert.Contains("sound shakeSmall", Run("wait 0.02"));
	}

	[Fact]
	public void IceCubesFitTheViewClinkAndLeaveIt()
	{
		Run(["tilt 0 0 -1", "wait 1", .. press, "wait 0.05"]);
		Assert.Equal(2.5, Width(Cubes().Single()), 2);
		string fallen = Run("wait 2");
		Assert.Contains("sound blink", fallen);
		Assert.Empty(Cubes());
		// The five leave 0.2 s apart; a leave sound does not cut into another one, 0.5 s long.
		Assert.Equal(2, Regex.Matches(fallen, "sound leave").Count);
		Run([.. press, "wait 0.05", "tilt 0 0 -3", "wait 0.02", "tilt 0 0 -1", "wait 0.02"]);
		Assert.Equal(1.25, Width(Cubes(IceCube.k_iceCubeMedium)[0]), 2);
		Assert.Equal(0.625, Width(Cubes(IceCube.k_iceCubeSmall)[0]), 3);
	}

	[Fact]
	public void OnlyBigCubesHittingSomethingButTopClink()
	{
		// Spawned overlapping Top, a cube is silent until it reaches the push button.
		Assert.DoesNotContain("sound blink", Run(["tilt 0 0 -1", "wait 1", .. press]));
		// Kept shaking, every big cube breaks at once, and the pieces pass the button and the ground in silence.
		Assert.DoesNotContain("sound blink", Run("tilt 0 0 -3", "wait 1.5"));
	}

	[Fact]
	public void DrinkModeDropsTwoCubesIntoTheGlass()
	{
		string fading = Run("tilt 0 1 0", "send GameManager setSmoothie 3", "wait 0.35", "show");
		Assert.Equal(["glas_3", "pos", "0.00", "-3.50"], Shown(fading, "Smoothie(Clone)")[1..5]);
		Assert.Equal(Alpha(fading, "Background"), Alpha(fading, "Smoothie(Clone)"));
		Assert.Contains("gravity 0.00 -50.00", fading);
		string pressed = Run(["wait 1", .. press, "wait 0.05", .. press, "wait 0.3", "show"]);
		Assert.Single(Regex.Matches(pressed, "sound press"));
		Assert.DoesNotContain("sound release", pressed);
		Assert.Equal("push_button_blank", Shown(pressed, "PushButton")[1]);
		Assert.Equal(2, Cubes().Length);
		Assert.Contains("gravity 0.00 50.00", pressed);
		Assert.NotNull(Shown(pressed, "DrinkButton"));
	}

	[Fact]
	public void OnlyDrinksZeroToFifteenSwitchToDrinkMode()
	{
		string plain = Run("tilt 1 0 0", "send GameManager setSmoothie 16", "send GameManager setSmoothie -1", "send GameManager setSmoothie x", "wait 0.5", "show");
		Assert.Contains("gravity 50.00 0.00", plain);
		Assert.DoesNotContain("Smoothie", plain);
		string glasses = Run("send GameManager setSmoothie 0", "send GameManager setSmoothie 15", "show");
		Assert.Contains("Smoothie(Clone) glas_0 ", glasses);
		Assert.Contains("Smoothie(Clone) glas_15 ", glasses);
	}

	[Fact]
	public void LocalizationPicksTheDrinkButtonWithEnglishAsFallback()
	{
		Assert.Contains("DrinkButton drinkbutton_de ", Run("send GameManager setLocalization de", "show"));
		Assert.Contains("DrinkButton drinkbutton_en ", Run("send GameManager setLocalization fr", "show"));
	}

	[Fact]
	public void DrinkButtonHandsTheChosenDrinkBackOnlyInDrinkMode()
	{
		Assert.DoesNotContain("presentSmoothieAfterDrink", Run(["wait 1", .. press, "wait 2", "touch 540 480", "wait 0.05", "release", "wait 0.05"]));
		string shown = Run(["send GameManager setSmoothie 3", .. press, "wait 0.5", "show"]);
		Assert.Equal(["pos", "0.00", "-2.50"], Shown(shown, "DrinkButton")[2..5]);
		Assert.Contains("presentSmoothieAfterDrink 3", Run("touch 540 480", "wait 0.05", "release", "wait 0.05"));
	}

	[Fact]
	public void BackgroundStretchesToTheViewBelowTheStatusBar()
	{
		Assert.Equal(["scale", "0.82", "0.78"], Shown(Run("screen 1080 1920 80", "wait 0.5", "show"), "Background")[5..8]);
	}

	[Fact]
	public void DragPullsACubeTowardTheFinger()
	{
		Run(["tilt 0 0 -1", "wait 1", .. press, "wait 0.05"]);
		IceCube cube = Cubes().Single();
		Rigidbody2D body = cube.GetComponent<Rigidbody2D>();
		Run($"touch 540 {(int) ((cube.transform.position.y + 5) * 192)}", "wait 0.05");
		Assert.Equal(20, body.drag);
		// Pixel 800, 1500 of 1080 x 1920 is 1.35, 2.81 in the view, 5.625 x 10 around the origin.
		Run("touch 800 1500", "wait 1");
		Assert.InRange(((Vector2) cube.transform.position - new Vector2(1.35f, 2.81f)).magnitude, 0, 0.5f);
		Run("release", "wait 0.05");
		Assert.Equal(0, body.drag);
	}
}
