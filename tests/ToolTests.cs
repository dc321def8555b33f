/*
 * Tests input recording and replay, the debug log, animation components and scene helpers. GameRun
 * plays a script in a separate run with command-line flags, while InGame runs the game in the test
 * process and gives direct access to its objects. The Scenes flags Record, RecordName and Log are
 * static and shared, so every test that sets them restores them in finally. The "engine"
 * collection keeps these tests from running in parallel with one another in xUnit.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Input recording and replay, the debug log, animations and effects, scene helpers, and
/// the rules they rest on.</summary>
[Collection("engine")]
public class ToolTests
{
	/// <summary>
	/// The script reaches the first level and then steers and shoots with touches, taking three
	/// snapshots along the way.
	/// </summary>
	const string Flight = "run 30; click Play; run 2; click ArrowUp; click ArrowDown; click Target; run 90; "
		+ "touch 100 400; run 20; status; touch 700 240; run 100; status; release; touch 100 50; run 30; release; run 50; status";

	/// <summary>
	/// Drops every "touch" and "release" command, so "touch 100 400; run 20" becomes "run 20" and a
	/// replay can only steer from its input file.
	/// </summary>
	static string WithoutTouches(string script)
	{
		return string.Join("; ", script.Split(new[] { "; " }, System.StringSplitOptions.None).Where(c => !c.StartsWith("touch") && c != "release"));
	}

	[Fact]
	public void AReplayFliesTheRecordedPath()
	{
		var recorded = new GameRun(Flight, null, "--record", "flight");
		string replayData = GameRun.NewDataFolder();
		File.Copy(Path.Combine(recorded.Data, "flight.input"), Path.Combine(replayData, "flight.input"));
		// The replay runs in a fresh data folder that holds only the copied input file.
		var replayed = new GameRun(WithoutTouches(Flight), replayData, "--replay", "flight");
		Assert.Equal(3, replayed.Statuses.Count);
		for (int i = 0; i < 3; i++)
			foreach (string key in new[] { "player", "heading", "health", "enemies" })
				Assert.Equal(recorded[i][key], replayed[i][key]);
		// The same script without touches and without replay ends somewhere else, so the matching
		// snapshots above come from the replayed input.
		Assert.NotEqual(recorded[0]["player"], new GameRun(WithoutTouches(Flight))[0]["player"]);
	}

	[Fact]
	public void ARecordingWithoutKeysReplaysItsSeeds()
	{
		// Joins each actor's position and rotation, sorted by name and then by x, so two runs can
		// be compared as one string whatever their object order.
		string Flown(InGame game)
		{
			game.Do("run 2; click Play; run 250");
			return string.Join(" ", InGame.All<ActorController>().OrderBy(a => a.iName).ThenBy(a => a.GetPosition().x)
				.Select(a => a.GetPosition() + "/" + a.GetRotation()));
		}
		Scenes.RecordName = "demo";
		try
		{
			Scenes.Record = true;
			string recorded, data;
			using (var game = new InGame("tutorial", 1)) { recorded = Flown(game); data = game.Data; Engine.Quit(); }
			// Keys begin at index 7 of the file, so a file of exactly 7 lines holds the seeds and
			// no key entries.
			Assert.Equal(7, File.ReadAllLines(Path.Combine(data, "demo.input")).Length);
			Scenes.Record = false;
			string replayData = GameRun.NewDataFolder();
			File.Copy(Path.Combine(data, "demo.input"), Path.Combine(replayData, "demo.input"));
			using (var game = new InGame(replayData, new object[] { "tutorial", 1 }))
			{
				Assert.Equal(recorded, Flown(game));
				Assert.DoesNotContain("Exception", game.Output.ToString());
			}
		}
		finally { Scenes.RecordName = ""; Scenes.Record = false; }
	}

	[Fact]
	public void TheRecordingKeepsSeedsThenKeysInFrameOrder()
	{
		var run = new GameRun("run 30; click Play; run 2; click ArrowUp; click ArrowDown; click Target; run 90; touch 100 400; run 3; "
			+ "release; touch 700 240; run 2; release; run 5", null, "--record", "keys");
		string[] lines = File.ReadAllLines(Path.Combine(run.Data, "keys.input"));
		Assert.Equal("rand0".GetHashCode().ToString(), lines[1]);
		Assert.Equal("0", lines[2]);
		Assert.Equal("rand1".GetHashCode().ToString(), lines[4]);
		// The keys after index 7 form pairs of key code and frame, so a 17-line file yields (17 -
		// 7) / 2 = 5 pairs.
		var keys = Enumerable.Range(0, (lines.Length - 7) / 2).Select(i => new { key = int.Parse(lines[7 + 2 * i]), frame = int.Parse(lines[8 + 2 * i]) }).ToArray();
		Assert.Equal(new[] { 'U', 'U', 'U', 'S', 'S' }.Select(c => (int)c), keys.Select(k => k.key));
		// Each key entry lands two frames after the one before, including across the release
		// between the two touches.
		Assert.Equal(new[] { 2, 2, 2, 2 }, keys.Zip(keys.Skip(1), (a, b) => b.frame - a.frame));
	}

	[Fact]
	public void TheDebugLogTakesLinesAndFailedAssertsAndClosesOnQuit()
	{
		var run = new GameRun("run 40", null, "--log", "--record", "r");
		// With --log there is exactly one l_*.txt file, and the run without it below has none.
		string log = Directory.GetFiles(run.Data, "l_*.txt").Single();
		Assert.Contains("Input recording in file:r.input", File.ReadAllText(log));
		Assert.Empty(Directory.GetFiles(new GameRun("run 40").Data, "l_*.txt"));

		Scenes.Log = true;
		try
		{
			using (var game = new InGame())
			{
				game.Do("run 1");
				dbg.log("a line");
				// dbg.assert returns true when the condition fails and logs the message, and a
				// passing assert writes nothing.
				Assert.True(dbg.assert(false, "broken rule"));
				Assert.False(dbg.assert(true, "kept rule"));
				// The log file is read only after Engine.Quit closes it. Its text includes this
				// test's name, so a failed assert records its caller.
				Engine.Quit();
				string text = File.ReadAllText(Directory.GetFiles(game.Data, "l_*.txt").Single());
				Assert.Contains("a line", text);
				Assert.Contains("[assert failed]:broken rule", text);
				Assert.Contains("TheDebugLogTakesLinesAndFailedAssertsAndClosesOnQuit", text);
				Assert.DoesNotContain("kept rule", text);
			}
		}
		finally { Scenes.Log = false; }
	}

	[Fact]
	public void SceneTextsAnimationsAndBankingRun()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2");
			AutoTextMesh text = VFXManager.Instance.CreateSceneText("+5", new Vector3(3, 1, 0), 0.05f, Color.red);
			TextMesh mesh = text.GetComponent<TextMesh>(), shadow = text.transform.GetChild(0).GetComponent<TextMesh>();
			// The child shadow copies the text and font size, and for a red text its colour is
			// (0.2, 0, 0, 1).
			Assert.Equal(24, mesh.fontSize);
			Assert.Equal(24, shadow.fontSize);
			Assert.Equal("+5", shadow.text);
			Assert.Equal(new Color(0.2f, 0, 0, 1), shadow.color);
			float y = text.transform.position.y;
			game.Do("run 13");
			Assert.True(text.GetComponent<MeshRenderer>().enabled);
			Assert.True(text.transform.position.y > y + 0.3f && mesh.color.a < 1f);
			game.Do("run 13");
			// After 26 steps in all the text has risen, faded and been destroyed, which Unity's
			// null comparison reports.
			Assert.True(text == null);

			game.Player.SetRotation(45);
			game.Do("run 2");
			// After the 45-degree rotation the wing shrinks on y, and the body is counter-rotated
			// to 315 degrees.
			Assert.Equal(0.7475f, game.Player.transform.Find("Wing").localScale.y, 3);
			Assert.Equal(360f - 45f, game.Player.transform.Find("Body").localRotation.eulerAngles.z, 1);
		}
	}

	[Fact]
	public void AnimationLoopsCallBackEachLoopAndStop()
	{
		using (var game = new InGame())
		{
			GameObject o = new GameObject("Looping");
			// Unity delays Awake and OnEnable on an inactive object, so the loop settings are in
			// place before the animation starts.
			o.SetActive(false);
			o.AddComponent<CountingCallback>();
			AnimPositionLoop anim = o.AddComponent<AnimPositionLoop>();
			anim.DeltaPosition = new Vector3(1, 0, 0);
			anim.Duration = 0.2f;
			anim.LoopCount = 2;
			anim.Callback = true;
			o.SetActive(true);
			int frames = 0;
			// The 100-step cap makes an animation that never stops fail the test instead of
			// hanging it.
			while (anim.enabled && frames < 100) { Engine.Step(); frames++; }
			Assert.Equal(3, o.GetComponent<CountingCallback>().Calls);
			Assert.InRange(frames, 15, 18);
			Assert.Equal(1f, o.transform.position.x, 3);
		}
	}

	/// <summary>
	/// Counts OnAnimEnd calls. The loop test expects 3 calls for LoopCount 2.
	/// </summary>
	class CountingCallback : AnimCallback
	{
		public int Calls;
		public override void OnAnimEnd() { Calls++; }
	}

	[Fact]
	public void SceneHelpersActivateLayOutFollowAndFit()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2; click Play; run 90");
			GameObject gate = GameObject.Find("Activator");
			GameObject bonus = gate.GetComponent<ActivatorScript>().ObjectList[0];
			// Moving the player to x = 39 passes the gate, which switches on its first listed
			// object and destroys itself.
			game.Player.SetPosition(new Vector3(39, 0, 0));
			game.Do("run 5");
			Assert.True(bonus.activeSelf);
			Assert.True(gate == null);
			Vector3 at = bonus.transform.position;
			// Clicking the sign turns it past 90 degrees without moving it, and 13 steps later it
			// is hidden.
			game.Do("click Bonus Sign; run 13");
			Assert.True(bonus.transform.eulerAngles.z > 90f);
			Assert.Equal(at, bonus.transform.position);
			game.Do("run 13");
			Assert.False(bonus.activeSelf);

			Transform table = GameObject.Find("IGM/Menu/Objectives").transform;
			Assert.Equal(new[] { "element00", "element01", "element02" }, Enumerable.Range(0, table.childCount).Select(i => table.GetChild(i).name));
			game.Do("click Pause; run 8; click element01");
			// Clicking element01 marks only that objective as done and shows it at full alpha.
			Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => table.GetChild(i).GetComponent<Objective>().Done));
			Assert.Equal(1f, table.GetChild(1).GetComponent<UISprite>().alpha);

			game.Do("click Tab Three; status");
			// The selected tab is drawn at depth 6, above the unselected tabs at depth 4.
			Assert.Equal(6, GameObject.Find("IGM/Menu/Tabs/Tab Three").GetComponent<UISprite>().depth);
			Assert.Equal(4, GameObject.Find("IGM/Menu/Tabs/Tab Two").GetComponent<UISprite>().depth);
			foreach (string line in new[] { "sign: hidden", "objectives: 1/3 done", "tab: Tab Three" }) Assert.Contains(line, game.Output.ToString());
			game.Do("click Pause");

			Vector3 cam = Camera.main.transform.position;
			Assert.Equal(cam.x, GameObject.Find("ScrollerFollowCamera").transform.position.x);
			// The shadow keeps a fixed offset of (0, -0.4, 1) from the player.
			Assert.Equal(game.Player.transform.position + new Vector3(0, -0.4f, 1), GameObject.Find("Plane Shadow").transform.position);
			Camera minimap = GameObject.Find("Minimap Camera").GetComponent<Camera>();
			Assert.Equal(0.725f, minimap.rect.x, 3);
			Assert.Equal(0.725f, minimap.rect.y, 3);
			Assert.Equal(0.2625f, minimap.rect.width, 3);
			Assert.Equal(2.5f, minimap.orthographicSize, 3);
		}
	}
}
