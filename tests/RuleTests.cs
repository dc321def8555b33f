/*
 * Checks engine-level rules in this process. Most tests reset the engine and build bare
 * GameObjects, and the rest start the Game scene through InGame. Each test reads results straight
 * from the objects: state-change order and pause holds, purging, the vector container, angle
 * wrapping, scale chains that drive scalable values, singleton lookup, and health events.
 * Engine.Step runs one frame, so each test can check what happens now and what waits for the next
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Rules the game rests on, run in this process on the engine stand-in.</summary>
[Collection("engine")]
public class RuleTests
{
	/// <summary>
	/// Builds a bare scene with only a StateController. TimeExtension.isPaused is static and would
	/// otherwise carry over from an earlier test.
	/// </summary>
	static StateController NewStateController()
	{
		Engine.Reset();
		TimeExtension.isPaused = false;
		GameObject game = new GameObject("Game");
		game.AddComponent<dbg>();
		return game.AddComponent<StateController>();
	}

	[Fact]
	public void StateChangesCountSessionsAndNowCancelsNext()
	{
		StateController sc = NewStateController();
		var log = new List<string>();
		sc.OnStateChangeBegin += (s, o, n) => log.Add("begin " + s + " " + n);
		sc.OnStateChange += (s, o, n) => log.Add(s + " " + o + ">" + n);

		sc.ChangeStateNext(GameStates.kStateNewGame);
		// ChangeStateNext waits for the next frame.
		Assert.Equal(GameStates.kStateNone, sc.GetCurrentState());
		Engine.Step();
		Assert.Equal(GameStates.kStateNewGame, sc.GetCurrentState());

		sc.ChangeStateNext(GameStates.kStatePlayLevel);
		// ChangeStateNow applies at once and drops the pending PlayLevel, which never appears in
		// the log.
		sc.ChangeStateNow(GameStates.kStateOutcomeLevel);
		Engine.Step();
		Assert.Equal(GameStates.kStateOutcomeLevel, sc.GetCurrentState());
		// The first handler argument counts the changes made: 0, then 1.
		Assert.Equal(new[] { "begin 0 kStateNewGame", "0 kStateNone>kStateNewGame",
			"begin 1 kStateOutcomeLevel", "1 kStateNewGame>kStateOutcomeLevel" }, log);
	}

	[Fact]
	public void PauseHoldsThePendingStateUntilResumed()
	{
		StateController sc = NewStateController();
		bool? paused = null;
		sc.OnPauseState += p => paused = p;
		sc.ChangeStateNext(GameStates.kStateNewGame);
		sc.SetGamePause(true);
		Engine.Step();
		Assert.True(TimeExtension.isPaused);
		Assert.True(paused);
		// While paused, the pending state change waits. It applies on the first frame after
		// resuming.
		Assert.Equal(GameStates.kStateNone, sc.GetCurrentState());
		sc.SetGamePause(false);
		Engine.Step();
		Assert.False(paused);
		Assert.Equal(GameStates.kStateNewGame, sc.GetCurrentState());
	}

	[Fact]
	public void PurgeRunsCleanupsAndTheObjectGoesAfterTheFrame()
	{
		StateController sc = NewStateController();
		GameObject o = new GameObject("Doomed");
		int cleaned = 0;
		sc.OnDestroyGameObject.Register(o, () => cleaned++);
		// Purge runs the cleanups registered for the object at once, but the object lives until
		// the end of the frame. Purging an unregistered object runs none.
		StateController.Purge(o);
		Assert.Equal(1, cleaned);
		Assert.True(o != null);
		Engine.Step();
		Assert.True(o == null);
		StateController.Purge(new GameObject("Unregistered"));
		Assert.Equal(1, cleaned);
	}

	[Fact]
	public void VectorRemovalKeepsOrderAndFindMissesAtSize()
	{
		var v = new cVector<int>();
		foreach (int i in new[] { 5, 6, 7, 8 }) v.push_back(i);
		// find gives the index of a value, or size when the value is absent.
		Assert.Equal(2, v.find(7));
		Assert.Equal(v.size, v.find(9));
		// remove by index returns the removed value and keeps the order of the rest.
		Assert.Equal(6, v.remove(1));
		Assert.Equal(new[] { 5, 7, 8 }, new[] { v.at(0), v.at(1), v.at(2) });
		// pop(0) returns 5 and moves the last element into its place, giving [8, 7].
		Assert.Equal(5, v.pop(0));
		Assert.Equal(new[] { 8, 7 }, new[] { v.at(0), v.at(1) });
		// From [8, 7] the predicate overload leaves one element, 8.
		v.remove(x => x > 7);
		Assert.Equal(1, v.size);
		Assert.Equal(8, v.at(0));
		var names = new cVector<string>();
		names.push_back("a");
		names.push_back("b");
		// Removing a value that is not present changes nothing.
		names.remove("c");
		Assert.Equal(2, names.size);
		Assert.True(new cVector<int>(new cVector<int>()).isEmpty());
	}

	[Fact]
	public void AnglesWrapIntoOneTurn()
	{
		// Angles wrap into 0 to 360: −90 becomes 270 and 720 becomes 0.
		Assert.Equal(270f, (-90f).NormalizeEulerAngle());
		Assert.Equal(0f, 720f.NormalizeEulerAngle());
		Assert.Equal(340f, 30f.LeftEulerAngle(10f));
		Assert.Equal(20f, 30f.RightEulerAngle(10f));
	}

	[Fact]
	public void ScaleChainDrivesAScalableInt()
	{
		var range = new IntScalableRange { MinValue = 100, MaxValue = 200 };
		var health = new ScalableInt();
		var changes = new List<string>();
		health.OnValueChange += (o, n) => changes.Add(o + ">" + n);
		health.Value = 50;
		// Attaching the range sets the value to the range's minimum, 100. The base value stays at
		// 50.
		health.SetScale(range);
		Assert.Equal(100, health.Value);
		// Calculate(0.5) gives 100 + 0.5 × 100 = 150 and pushes it into health.
		Assert.Equal(150, range.Calculate(0.5f));
		Assert.Equal(150, health.Value);
		// Adds a curve that multiplies by 2 everywhere, so Calculate(1) gives 200 × 2 = 400.
		range.Add(new AnimationCurveCalculatorMul(new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 2)), 0));
		range.Calculate(1f);
		Assert.Equal(400, health.Value);
		Assert.Equal(50, health.GetBaseValue());
		// Every change is logged as old > new, starting from 0.
		Assert.Equal(new[] { "0>50", "50>100", "100>150", "150>400" }, changes);

		var agility = new IntScalableRange { MinValue = 100, MaxValue = 200 };
		var turn = new ScalableFloat();
		var turns = new List<string>();
		turn.OnValueChange += (o, n) => turns.Add(o + ">" + n);
		turn.SetScale(agility);
		agility.Calculate(0.5f);
		Assert.Equal(150f, turn.Value);
		Assert.Equal(new[] { "0>100", "100>150" }, turns);
	}

	[Fact]
	public void ScaleChainsForwardAndKeepTheirHeadWhenItIsRemoved()
	{
		var doubled = new AnimationCurveCalculatorMul(new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 2)), 0);
		// forward() evaluates both the int and float overloads. Doubling 10 gives 20.
		Assert.Equal(20, doubled.forward().Evaluate(10));
		Assert.Equal(20f, doubled.forward().Evaluate(10f));

		var head = new iScale();
		var armor = new IntScalableRange { MinValue = 100, MaxValue = 200 };
		head.Add(doubled);
		head.Add(armor);
		// Remove hands back the chain's head, doubled.
		Assert.Same(doubled, head.Remove());
		var health = new ScalableInt { Value = 1 };
		health.SetScale(doubled);
		// A value scaled through the removed head still follows armor: 100 at first, then 150 once
		// armor calculates at 0.5.
		Assert.Equal(100, health.Value);
		armor.Calculate(0.5f);
		Assert.Equal(150, health.Value);
		Assert.Null(new iScale().Remove());
	}

	[Fact]
	public void APersistentSingletonLookedUpBeforeItsAwakeKeepsItsObject()
	{
		Engine.Reset();
		AdManager found = null;
		Engine.RegisterScene("Ads", () =>
		{
			new GameObject("Ads").AddComponent<AdManager>();
			// Looks up Instance inside the scene callback, right after AddComponent. After
			// loading, Instance must still be that same object.
			found = CustomUnitySingletonPersistent<AdManager>.Instance;
		});
		Engine.LoadScene("Ads");
		Assert.True(found != null);
		Assert.Same(found, CustomUnitySingletonPersistent<AdManager>.Instance);
	}

	[Fact]
	public void InputWithoutItsActorSwitchesItselfOff()
	{
		NewStateController();
		InputController input = new GameObject("Input").AddComponent<InputController>();
		// One frame with no actor for the input to drive is enough for it to turn itself off.
		Engine.Step();
		Assert.False(input.enabled);
	}

	[Fact]
	public void ActorsStartWithoutHealthAndFinishATurnAcrossZero()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2; click Play; run 90");
			GameObject glider = new GameObject("Glider");
			glider.AddComponent<BoxCollider2D>();
			// An actor with no health component must run a frame without any exception reaching
			// the output.
			glider.AddComponent<ActorController>();
			game.Do("run 1");
			Assert.DoesNotContain("Exception", game.Output.ToString());

			// Turns player input off so the touch handling cannot change the turn.
			InputController.Instance.enabled = false;
			PlayerActorController player = game.Player;
			player.SetRotation(350f);
			player.MoveToAngle(20f, true);
			Assert.True(game.RunUntil(() => !player.IsTurning(), 50));
			// A turn from 350 ends at 10, which is 350 + 20 wrapped past 360.
			Assert.Equal(10f, player.GetRotation(), 3);
		}
	}

	[Fact]
	public void AWaveThatNoFormationTakesSpawnsSingly()
	{
		using (var game = new InGame("tutorial", 1))
		{
			foreach (GameObject formation in AIController.Instance.AllFormations)
				formation.GetComponent<FormationDescriptor>().AllowedTypes = new[] { FormationType.kStandardLeftIdle };
			// Runs on a worker task with a 10-second limit, so a hang while planning fails the
			// test instead of blocking it.
			var play = System.Threading.Tasks.Task.Run(() => game.Do("run 2; click Play; run 90"));
			Assert.True(play.Wait(10000), "the wave is planned");
			Assert.True(game.RunUntil(() => InGame.All<EnemyAI>().Length > 0, 100));
		}
	}

	[Fact]
	public void HealthTakesHitsRegeneratesAndKillsOnce()
	{
		Engine.Reset();
		var health = new GameObject("Actor").AddComponent<ActorHealthComponent>();
		health.MaxHealth.Value = 100;
		health.SetFullHealth();
		var events = new List<string>();
		health.OnHitDelegate += (by, d, wp) => events.Add("hit " + d);
		health.OnRegenHealth += full => events.Add("regen " + full);
		health.OnKillDelegate += (by, at) => events.Add("kill");

		health.HitObject(30, null, Vector3.zero);
		// Negative damage heals. Going 70 → 80 reports regen not full, and −50 stops at 100 and
		// reports full.
		health.HitObject(-10, null, Vector3.zero);
		health.HitObject(-50, null, Vector3.zero);
		Assert.Equal(100, health.Health);
		// Exactly lethal damage counts as death.
		Assert.True(health.WillDieOnHit(100));
		health.HitObject(150, null, Vector3.zero);
		health.HitObject(10, null, Vector3.zero);
		// The kill fires once and disables the component. The later hit of 10 adds no event.
		Assert.Equal(0, health.Health);
		Assert.False(health.enabled);
		Assert.Equal(new[] { "hit 30", "regen False", "regen True", "hit 150", "kill" }, events);
	}
}
