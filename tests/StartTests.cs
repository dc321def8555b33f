/*
 * Drives the example program through scripted command strings with GameRun and checks the
 * snapshots and console lines it returns. Each "status" command adds one snapshot, so run[i] is
 * the i-th status in script order, and run.Output holds every printed line. The tests cover
 * start-up on autopilot, the tutorial, winning a level and steering by touch. The tutorial test
 * passes first.Data into a second run, so what the first run stored shapes how the second one
 * starts.
 */
using System.Linq;
using Xunit;

/// <summary>Start-up, the tutorial, the level cycle and flying, played through the example
/// program.</summary>
public class StartTests
{
	[Fact]
	public void StartUpLoadsTheGameAndFliesOnAutopilot()
	{
		var run = new GameRun("status; run 30; status; run 25; status");
		Assert.Equal("splash", run[0]["state"]);
		Assert.Equal("kStateNewGame", run[1]["state"]);
		Assert.Equal("Title", run[1]["shown"]);
		Assert.Equal("False", run[1]["controllable"]);
		// No input is given, so a gain of more than 2 in the player reading between the first two
		// snapshots shows the autopilot flying.
		Assert.True(GameRun.X(run[2], "player") > GameRun.X(run[1], "player") + 2);
		Assert.Contains("[audio] music playlist started", run.Output);
		Assert.Contains("[ads] initialised", run.Output);
	}

	[Fact]
	public void TutorialRunsOnceAndIsStored()
	{
		var first = new GameRun("run 30; click Play; run 2; status; click ArrowDown; click ArrowUp; status; "
			+ "touch 100 400; run 10; status; release; click ArrowDown; status; click Target; run 2; status; run 20; status");
		Assert.Equal("kTutorialState", first[0]["state"]);
		Assert.Contains("Tutorial", first[0]["shown"]);
		Assert.Equal("True", first[0]["controllable"]);
		// ArrowDown is refused before ArrowUp has been clicked, so the tutorial steps can only be
		// taken in their order.
		Assert.Contains("cannot click ArrowDown", first.Output);
		Assert.Equal("tap here to turn clockwise", first[1]["tutorial"]);
		Assert.True(GameRun.X(first[2], "heading") > 10);
		Assert.Equal("tap here to shoot", first[3]["tutorial"]);
		Assert.Equal("kStateOutcomeLevel", first[4]["state"]);
		Assert.DoesNotContain("Tutorial", first[4]["shown"]);
		Assert.DoesNotContain("Title", first[5]["shown"]);

		// Reusing the first run's data folder is what makes Play skip the tutorial and go straight
		// to the storyboard.
		var second = new GameRun("run 30; click Play; run 2; status", first.Data);
		Assert.Equal("kStateOutcomeLevel", second[0]["state"]);
		Assert.Contains("Storyboard", second[0]["shown"]);
	}

	[Fact]
	public void LevelIsPlannedSpawnedAndWon()
	{
		var run = new GameRun("run 30; click Play; run 2; click ArrowUp; click ArrowDown; click Target; run 2; status; "
			+ "run 88; status; touch 700 240; run 200; status; release; run 100; status");
		Assert.NotEqual("", run[0]["story"]);
		Assert.Equal("kStatePlayLevel", run[1]["state"]);
		Assert.Equal("Level Meadow(Clone) difficulty 0", run[1]["level"]);
		Assert.True(int.Parse(run[1]["enemies"]) > 0);
		Assert.Contains("[analytics] player win level", run.Output);
		Assert.True(GameRun.X(run[2], "level", -1) > 0);
		Assert.Equal("kStatePlayLevel", run[3]["state"]);
		// At least two "start level" lines show that another level began after the win.
		Assert.True(run.Output.Split('\n').Count(l => l.StartsWith("[analytics] player start level")) >= 2);
	}

	[Fact]
	public void TouchesSteerShootAndEscapeQuits()
	{
		var run = new GameRun(GameRun.ToFirstLevel + "; status; touch 100 400; run 10; status; release; run 1; status; "
			+ "touch 100 50; run 10; status; release; touch 700 100; run 3; status; release; run 20; status; key Escape; run 1; status");
		Assert.True(GameRun.X(run[1], "heading") > 20 && GameRun.X(run[1], "player", 1) > GameRun.X(run[0], "player", 1));
		// DeltaAngle gives the signed shortest difference, so a heading that wraps past 0/360
		// still yields a turn below -20 for the opposite direction.
		float turn = UnityEngine.Mathf.DeltaAngle(GameRun.X(run[2], "heading"), GameRun.X(run[3], "heading"));
		Assert.True(turn < -20);
		Assert.True(int.Parse(run[4]["projectiles"]) > 0);
		// The script has seven status commands, but the last one follows Escape and is never
		// taken, so only six snapshots exist.
		Assert.Equal(6, run.Statuses.Count);

		// ControlReverse in the pause menu switches to the mirrored scheme, so a lower-right touch
		// now turns the way a lower-left touch did.
		var mirrored = new GameRun(GameRun.ToFirstLevel + "; click Pause; run 8; click ControlReverse; click Pause; run 1; status; "
			+ "touch 700 400; run 10; status");
		Assert.Equal("kControllScheme2", mirrored[0]["control scheme"]);
		Assert.True(GameRun.X(mirrored[1], "heading") > 20);
	}
}
