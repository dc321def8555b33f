/*
 * Checks levels, upgrades, saved progress, pause, menus, volumes and ads. Some tests start the
 * Game scene in this process through InGame with chosen saved prefs and read singletons such as
 * PlayerStats, StateController and the GUI directly. Others start GameRun processes that share one
 * data folder and compare the key-value lines their status commands print, so each restart reads
 * what the earlier run saved. Analytics are checked by counting the "[analytics]" lines in the
 * captured console output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Progression, saved progress, pause and settings, ads and analytics, and the rules they
/// rest on.</summary>
[Collection("engine")]
public class ProgressTests
{
	[Fact]
	public void XpLevelsUpAndPointsBuyUpgradesThatScaleThePlayer()
	{
		// 400 saved XP puts the player at level 20.
		using (var game = new InGame("tutorial", 1, "Xp", 400))
		{
			game.Do("run 2; click Play; run 90");
			UpdateGUI gui = Scenes.Gui;
			PlayerStats stats = PlayerStats.Instance;
			Assert.Equal(20, stats.Level.Value);
			Assert.Equal("20", gui.OSDCurrentLevel.text);
			// The menu shows current XP over the XP needed for level 21.
			Assert.Equal("400/" + stats.GetXpForLevel(21), gui.MenuCurrentXP.text);
			// The pause button shows the level-up icon while points are left to spend.
			Assert.Equal("ic_level_up", gui.PauseButton.spriteName);

			game.Do("click Pause; run 8; click Upgrade Armor; click Upgrade Speed; click Upgrade Agility; click Upgrade Firepower");
			// The four upgrade clicks take AssignedXpPoints to 5.
			Assert.Equal(5, stats.AssignedXpPoints);
			// One level in each stat gives 104 health, speed 3.12, rotation speed 93.6 and a
			// damage modifier of 0.4.
			Assert.Equal(104, game.Player.GetHealthComponent().MaxHealth.Value);
			Assert.Equal(3.12f, game.Player.Speed.Value, 3);
			Assert.Equal(93.6f, game.Player.RotationSpeed.Value, 3);
			Assert.Equal(0.4f, Scenes.PlayerWeapon.DamageModifier.Value, 3);
			for (int i = 0; i < 20; i++) game.Do("click Upgrade Armor");
			// Twenty more clicks would give 25, but assigned points stop at 20, the same as Level
			// here, and the armor button's collider is turned off.
			Assert.Equal(20, stats.AssignedXpPoints);
			Assert.False(gui.UpgradeArmor.GetComponent<BoxCollider>().enabled);
			game.Do("click Pause; run 2");
			Assert.Equal("ic_pause", gui.PauseButton.spriteName);
		}
	}

	[Fact]
	public void LevelHundredEndsTheGameAtTheNextLevelEnd()
	{
		using (var game = new InGame("tutorial", 1, "Xp", 10000))
		{
			game.Do("run 2");
			Assert.Equal(100, PlayerStats.Instance.Level.Value);
			game.Do("click Play; run 90");
			// Level 100 ends the game once the first level ends, and XP and level go back to 0 and
			// 1.
			Assert.Equal(GameStates.kStateEndGame, StateController.Instance.GetCurrentState());
			Assert.True(Scenes.Gui.End.gameObject.activeInHierarchy);
			Assert.Equal(0, PlayerStats.Instance.Xp.Value);
			Assert.Equal(1, PlayerStats.Instance.Level.Value);
		}
	}

	[Fact]
	public void LevelsFollowTheCurveAndUpgradesNeedPointsAndHeadroom()
	{
		using (var game = new InGame("tutorial", 1, "Xp", 9000, "AssignedPoints", 10, "m_armor_level", 25))
		{
			game.Do("run 1");
			PlayerStats stats = PlayerStats.Instance;
			// The XP curve is checked at levels 2, 3 and 100. With 9000 XP the level is 94.
			Assert.Equal(1, stats.GetXpForLevel(2));
			Assert.Equal(4, stats.GetXpForLevel(3));
			Assert.Equal(10000, stats.GetXpForLevel(100));
			Assert.Equal(94, stats.Level.Value);
			// Armor is already at 25, so it cannot rise. Speed can, because there are assigned
			// points left to use.
			Assert.False(stats.add_armor_level());
			Assert.True(stats.add_speed_level());
			stats.AddXp(5000);
			// XP is capped at 10000, and a large negative AddXp stops at 0 without lowering the
			// level.
			Assert.Equal(10000, stats.Xp.Value);
			Assert.Equal(100, stats.Level.Value);
			stats.AddXp(-20000);
			Assert.Equal(0, stats.Xp.Value);
			Assert.Equal(100, stats.Level.Value);
			stats.ResetStats();
			Assert.Equal(1, stats.Level.Value);
			// After ResetStats no points remain, so upgrades are refused.
			Assert.False(stats.add_speed_level());
		}
	}

	[Fact]
	public void ProgressAndSettingsSurviveARestartAndResetBringsTheTutorialBack()
	{
		// The first process sets volumes and the control scheme, flies for 200 frames and prints a
		// status. The three later runs reuse its data folder.
		var first = new GameRun(GameRun.ToFirstLevel + "; click Pause; run 8; slide VolumeBGM 0.3; slide VolumeSFX 0.2; click ControlReverse; "
			+ "click Pause; touch 100 240; run 200; release; run 100; status");
		var second = new GameRun("run 30; status; click Play; run 92; click Pause; run 8; click Upgrade Firepower; click Pause; status", first.Data);
		string[] kept = { "stats", "music volume", "sfx volume", "control scheme" };
		foreach (string key in kept) Assert.Equal(first[0][key], second[0][key]);
		// GameRun.X with index −1 reads the last space-separated token of the "level" line.
		Assert.Equal(GameRun.X(first[0], "level", -1), GameRun.X(second[0], "level", -1));
		Assert.Equal("kStatePlayLevel", second[1]["state"]);

		var third = new GameRun("run 30; status; click Play; run 92; click Pause; run 8; click Reset; click Pause; run 1; status", first.Data);
		// The third run's start-up status already shows the firepower bought in the second run.
		Assert.Contains("firepower 1", third[0]["stats"]);
		Assert.Contains("[analytics] player reset xp -1", third.Output);
		Assert.Equal("xp 0 level 1 points 1 armor 0 agility 0 firepower 0 speed 0", third[1]["stats"]);
		var fourth = new GameRun("run 30; click Play; run 2; status", first.Data);
		// After Reset, the next start goes back to the tutorial with the default control scheme.
		Assert.Equal("kTutorialState", fourth[0]["state"]);
		Assert.Equal("kControllScheme1", fourth[0]["control scheme"]);
	}

	[Fact]
	public void ClicksReachOnlyWhatTheScreenShows()
	{
		using (var game = new InGame("tutorial", 1))
		{
			// During play the menu's controls and the ad are not on screen, so each command is
			// refused and logged.
			game.Do("run 2; click Play; run 90; click Play; click Reset; slide VolumeBGM 0.5; click Ad; run 1");
			foreach (string refused in new[] { "cannot click Play", "cannot click Reset", "cannot slide VolumeBGM", "cannot click Ad" })
				Assert.Contains(refused, game.Output.ToString());
			Assert.Equal(GameStates.kStatePlayLevel, StateController.Instance.GetCurrentState());
			// The two defaults differ (0 here, 1 below), so each read shows a stored value rather
			// than the default.
			Assert.Equal(1, PlayerPrefs.GetInt("tutorial", 0));
			game.Do("click Pause; run 8; click Reset");
			Assert.Equal(0, PlayerPrefs.GetInt("tutorial", 1));
		}
	}

	[Fact]
	public void AMenuTheGameClosesLeavesThePauseButtonWorking()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2; click Play; run 90");
			// Opens and then closes the in-game menu from code, not through the button.
			Scenes.Gui.SetIGMVisibleWithPause(true);
			game.Do("run 8");
			Scenes.Gui.SetIGMVisibleWithPause(false);
			game.Do("run 8; click Pause; run 1");
			// A later click on Pause must still pause and open the menu.
			Assert.True(TimeExtension.isPaused);
			Assert.True(Scenes.Gui.IsIGMOpen);
		}
	}

	[Fact]
	public void PauseStopsTheGameAndSlidersSetTheVolumes()
	{
		var run = new GameRun(GameRun.ToFirstLevel + "; click Pause; status; run 20; status; slide VolumeBGM 0.25; slide VolumeSFX 0.5; "
			+ "click Pause; run 5; status");
		Assert.Equal("True", run[0]["paused"]);
		Assert.Contains("IGM", run[1]["shown"]);
		// Twenty frames while paused leave the player and projectiles unchanged. After resuming,
		// the player moves.
		Assert.Equal(run[0]["player"], run[1]["player"]);
		Assert.Equal(run[0]["projectiles"], run[1]["projectiles"]);
		Assert.Equal("False", run[2]["paused"]);
		Assert.NotEqual(run[1]["player"], run[2]["player"]);
		Assert.Equal("0.25", run[2]["music volume"]);
		Assert.Equal("0.5", run[2]["sfx volume"]);
	}

	[Fact]
	public void AnInterstitialHoldsTheNextLevelUntilItClosesAndReportsAClick()
	{
		using (var game = new InGame("tutorial", 1))
		{
			// An ad after every level with 100% probability.
			UIController.Instance.LevelsUntilAdsAreShown = 1;
			UIController.Instance.AdsProbabily = 100;
			game.Do("run 2; click Play; run 80");
			Assert.True(GoogleMobileAd.IsInterstitialShown);
			// The interstitial holds the state at kStateOutcomeLevel until the ad is clicked.
			Assert.Equal(GameStates.kStateOutcomeLevel, StateController.Instance.GetCurrentState());
			game.Do("click Ad; run 5");
			Assert.False(GoogleMobileAd.IsInterstitialShown);
			Assert.Equal(GameStates.kStatePlayLevel, StateController.Instance.GetCurrentState());
			string output = game.Output.ToString();
			Assert.Contains("[analytics] Ads Opened", output);
			Assert.Contains("[analytics] Ads Clicked", output);
			Assert.Equal(1, output.Split('\n').Count(l => l.StartsWith("[analytics] player start level")));
			game.Do("run 30");
			// Exactly one start-level line is logged, both right after the ad closes and 30 frames
			// later.
			Assert.Equal(1, game.Output.ToString().Split('\n').Count(l => l.StartsWith("[analytics] player start level")));
		}
	}

	[Fact]
	public void AdsWaitForTheirCountAndALostLevelShowsNone()
	{
		using (var game = new InGame("tutorial", 1))
		{
			UIController.Instance.AdsProbabily = 100;
			// With the default ad count, the first finished level shows no ad even at 100%.
			game.Do("run 2; click Play; run 80");
			Assert.False(GoogleMobileAd.IsInterstitialShown);
			Assert.Equal(GameStates.kStatePlayLevel, StateController.Instance.GetCurrentState());
			game.Do("touch 100 50; run 25; release");
			Assert.True(game.RunUntil(() => game.Player.IsGhost, 200));
			game.Do("run 80");
			Assert.False(GoogleMobileAd.IsInterstitialShown);
			// A lost level shows no ad either, though the next level starts.
			Assert.Equal(2, game.Output.ToString().Split('\n').Count(l => l.StartsWith("[analytics] player start level")));
			Assert.DoesNotContain("Ads Opened", game.Output.ToString());
		}
	}
}
