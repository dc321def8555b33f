/*
 * Drives the Game scene in this process through InGame. Each test starts a fresh scene with given
 * saved progress, feeds it the same text commands a player's touches and clicks become, steps
 * frames, and then reads live objects, components and shader values. Short-lived effects are
 * caught by polling inside RunUntil and latching flags. Rules such as damage scaling and XP splits
 * are checked by calling components directly on objects the test instantiates. The shared "engine"
 * collection stops xUnit from running these tests side by side, because the scene, PlayerPrefs,
 * singletons and the console redirection are shared by the whole process.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Combat, XP, losing, and the camera and view in the example's Game scene, and the rules
/// they rest on.</summary>
[Collection("engine")]
public class CombatTests
{
	/// <summary>
	/// Two frames to start, a click on Play, then 90 frames. With the tutorial pref at 1 this is
	/// enough to reach kStatePlayLevel (ProgressTests checks that state after the same commands).
	/// </summary>
	const string Play = "run 2; click Play; run 90";

	[Fact]
	public void WeaponsLockFireAndKillsExplodeShakeAndFlingDebris()
	{
		// The pairs after the data folder are saved prefs; "tutorial" 1 is stored with SetInt
		// because the value is an int.
		using (var game = new InGame("tutorial", 1))
		{
			// The touch is held and never released, so the player keeps flying and firing for the
			// whole polling loop.
			game.Do(Play + "; touch 700 240");
			WeaponController weapon = Scenes.PlayerWeapon;
			SpriteRenderer sight = weapon.WeaponSight.GetComponent<SpriteRenderer>();
			ActorHealthComponent health = game.Player.GetHealthComponent();
			Material overlay = GameObject.Find("VFX/DamageOverlay").renderer.material;
			// Each effect may last only a few frames and they happen at different times, so every
			// flag is ORed in and stays true once seen.
			bool locked = false, shaken = false, exploded = false, flung = false, hurt = false, damageText = false, regenerated = false;
			int lowest = health.Health;
			// Polls for up to 400 frames and stops early once every flag has been seen.
			game.RunUntil(() =>
			{
				locked |= weapon.GetTarget() != null && sight.color.a >= 1f;
				shaken |= Camera.main.GetComponent<CameraShakeAnim>().enabled;
				exploded |= InGame.Count("Explosion(Clone)") > 0;
				flung |= InGame.All<Rigidbody2D>().Any(b => b.name == "Debris(Clone)" && b.velocity.magnitude > 0.5f);
				hurt |= health.Health < health.MaxHealth.Value && overlay.GetFloat(Shader.PropertyToID("_Damage")) > 0f;
				// GetIndex() > 0 skips texts still on their first animation frame. The text must
				// start with "-", with red at 1 and green below 0.5.
				damageText |= InGame.All<AnimAutoTextMeshColor>().Select(a => a.GetIndex() > 0 ? a.GetComponent<TextMesh>() : null)
					.Any(t => t != null && t.text.StartsWith("-") && t.color.r == 1f && t.color.g < 0.5f);
				// Compared before lowest is lowered, so a frame counts as regeneration only if
				// health rose above the lowest value seen in an earlier frame.
				regenerated |= health.Health > lowest;
				lowest = Mathf.Min(lowest, health.Health);
				return locked && shaken && exploded && flung && hurt && damageText && regenerated;
			}, 400);
			Assert.True(locked, "sight on a locked target");
			Assert.True(exploded && shaken && flung, "a kill explodes, shakes the camera and flings debris");
			Assert.True(hurt && damageText, "enemy fire hurts the player, with red text after its first frame, and overlay");
			Assert.True(regenerated, "health regenerates");
			// Explosions and debris must also go away by themselves within 100 more frames.
			Assert.True(game.RunUntil(() => InGame.Count("Debris(Clone)") == 0 && InGame.Count("Explosion(Clone)") == 0, 100));
		}
	}

	[Fact]
	public void KillsDropXpThatHomesInAndIsCollected()
	{
		using (var game = new InGame("tutorial", 1))
		{
			// The held touch fights enemies until a kill drops XP.
			game.Do(Play + "; touch 700 240");
			bool dropped = false, halo = false, text = false;
			Assert.True(game.RunUntil(() =>
			{
				// Recorded in the loop but not part of its exit condition, so the loop can end as
				// soon as XP, a halo and "+" text have all been seen.
				dropped |= InGame.All<ActorXpCollectable>().Length > 0;
				halo |= InGame.Count("Halo(Clone)") > 0;
				text |= InGame.All<TextMesh>().Any(t => t.text.StartsWith("+"));
				return PlayerStats.Instance.Xp.Value > 0 && halo && text;
			}, 300));
			Assert.True(dropped);
		}
	}

	[Fact]
	public void CameraFollowsAheadArrowsPointOffViewAndSceneryFillsAhead()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play);
			Transform cam = Camera.main.transform;
			// The camera sits more than one unit ahead of the player, in the flight direction.
			Assert.True(cam.position.x > game.Player.GetPosition().x + 1);
			// The world's right edge reaches at least 6.6 units past the camera centre.
			Assert.True(EnviromentController.Instance.RightBoundary >= cam.position.x + 6.6f);
			Assert.True(game.RunUntil(() => InGame.Count("Arrow(Clone)") > 0, 50));
			GameObject arrow = InGame.All<GameObject>().First(g => g.name == "Arrow(Clone)");
			// More than 4 units right of the camera means the arrow marks an enemy that is still
			// off view.
			Assert.True(arrow.transform.position.x > cam.position.x + 4);
			// Passes once there are fewer arrows than AIController's enemy count.
			Assert.True(game.RunUntil(() => InGame.Count("Arrow(Clone)") < AIController.Instance.iEnemyCount, 200));
			float left = EnviromentController.Instance.LeftBoundary;
			game.Do("run 50");
			Assert.True(EnviromentController.Instance.LeftBoundary > left);
			float[] before = InGame.All<GameObject>().Where(g => g.name == "Clouds(Clone)").Select(g => g.transform.position.x).ToArray();
			float camBefore = cam.position.x;
			game.Do("run 10");
			// Compares the rightmost cloud before and after 10 frames.
			float moved = InGame.All<GameObject>().Where(g => g.name == "Clouds(Clone)").Select(g => g.transform.position.x).Max() - before.Max();
			// Clouds move at 0.8 of the camera's speed, checked to one decimal place. If the
			// camera moved 5 units, the clouds should move 4.
			Assert.Equal(0.8f * (cam.position.x - camBefore), moved, 1);
		}
	}

	[Fact]
	public void WeaponFiresInClipsAndReloads()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2; click Play; run 2");
			// Turns off the player's input and forces the weapons on, so firing depends only on
			// the weapon's own timing.
			InputController.Instance.iIsActive = false;
			game.Player.WeaponsActive = true;
			var shots = new System.Collections.Generic.List<int>();
			var bullets = new System.Collections.Generic.HashSet<int>();
			for (int frame = 0; frame < 60; frame++)
			{
				Engine.Step();
				// HashSet.Add is true only for an unseen instance ID, so a frame counts as a shot
				// when at least one new Bullet appears.
				if (InGame.All<Bullet>().Count(b => bullets.Add(b.GetInstanceID())) > 0) shots.Add(frame);
			}
			var gaps = shots.Zip(shots.Skip(1), (a, b) => b - a).ToArray();
			// Four shots three frames apart, then a 13-frame reload. For example, shots at frames
			// 0, 3, 6, 9, 22, 25, 28, 31, 44, 47 give exactly these nine gaps.
			Assert.Equal(new[] { 3, 3, 3, 13, 3, 3, 3, 13, 3 }, gaps.Take(9));
		}
	}

	[Fact]
	public void DamageScalesWithDifficultyAndFirepower()
	{
		// m_firepower_level 25 is saved before start, so DamageModifier is 10 after one frame.
		using (var game = new InGame("tutorial", 1, "m_firepower_level", 25))
		{
			game.Do("run 1");
			Assert.Equal(10f, Scenes.PlayerWeapon.DamageModifier.Value);
			var bullet = new GameObject("b").AddComponent<Bullet>();
			bullet.ScaleDamage(1.5f, 2.5f);
			// 10 equals 5 × 1.5 + 2.5, using the multiplier and bonus from ScaleDamage.
			Assert.Equal(10, bullet.CalculateDamage(5));
			bullet.ScaleDamage(1f, -20f);
			// A bonus of −20 would give −15, but the result does not go below 0.
			Assert.Equal(0, bullet.CalculateDamage(5));

			GameObject enemy = Object.Instantiate(AIController.Instance.EnemyList[0]) as GameObject;
			DifficultyDescriptor dd = enemy.GetComponent<DifficultyDescriptor>();
			WeaponController enemyWeapon = enemy.GetComponentInChildren<WeaponController>();
			// Difficulty 0 gives a damage multiplier of 1 and 10 max health. Difficulty 100
			// doubles both.
			dd.AssignDifficulty(0);
			Assert.Equal(1f, enemyWeapon.DamageMultiplier.Value);
			Assert.Equal(10, enemy.GetComponent<ActorHealthComponent>().MaxHealth.Value);
			dd.AssignDifficulty(100);
			Assert.Equal(2f, enemyWeapon.DamageMultiplier.Value);
			// Health is read here, not MaxHealth, so assigning difficulty also sets current health
			// to 20.
			Assert.Equal(20, enemy.GetComponent<ActorHealthComponent>().Health);
		}
	}

	[Fact]
	public void XpSplitsAcrossDropsAndEnemiesCannotCollectTheirOwn()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 1");
			GameObject enemy = Object.Instantiate(AIController.Instance.EnemyList[0]) as GameObject;
			DifficultyDescriptor dd = enemy.GetComponent<DifficultyDescriptor>();
			dd.AssignDifficulty(50);
			// At difficulty 50 the enemy splits its XP over two drops.
			Assert.Equal(2, dd.GetNumberOfDrops());
			int total = dd.CalculateXpPoints();
			int first = dd.GetXpDrop(), second = dd.GetXpDrop();
			// The first drop takes half rounded down plus one, and the second takes the rest. With
			// 9 XP the drops would be 5 and 4, and a third call returns 0.
			Assert.Equal(total / 2 + 1, first);
			Assert.Equal(total, first + second);
			Assert.Equal(0, dd.GetXpDrop());

			// DebreeList[1] of the first enemy type is used as an XP drop prefab.
			ActorXpCollectable drop = (Object.Instantiate(AIController.Instance.EnemyList[0].GetComponent<DebreeGenerator>().DebreeList[1]) as GameObject).GetComponent<ActorXpCollectable>();
			// The second argument, 7, is the XP the player receives on collection.
			drop.Setup(1, 7);
			// The enemy collecting the drop must leave the player's XP unchanged at 0.
			drop.OnCollect(enemy.GetComponent<ActorController>());
			Assert.Equal(0, PlayerStats.Instance.Xp.Value);
			drop.OnCollect(game.Player);
			Assert.Equal(7, PlayerStats.Instance.Xp.Value);
		}
	}

	[Fact]
	public void CameraStaysInsideTheWorldAndRightOfTheLeftBoundary()
	{
		using (var game = new InGame("tutorial", 1))
		{
			// A touch near the top left is held for 15 frames and then released, which makes the
			// player climb.
			game.Do(Play + "; touch 100 400; run 15; release");
			Transform cam = Camera.main.transform;
			Assert.True(game.RunUntil(() => game.Player.GetPosition().y > 2f, 100));
			game.Do("run 1");
			// With the player above y 2, the camera stops at y 1, to two decimal places.
			Assert.Equal(1f, cam.position.y, 2);
			Assert.True(game.RunUntil(() => game.Player.GetPosition().y >= 6f, 150));
			// At y 6 or higher the player's rotation must be 270.
			Assert.Equal(270f, game.Player.GetRotation());
			// Teleports the player 30 units past the left boundary and low down. Two frames later
			// the camera must stay at least 6.6 right of that boundary, with its y clamped at −1.
			game.Player.SetPosition(new Vector3(EnviromentController.Instance.LeftBoundary - 30, -6, 0));
			game.Do("run 2");
			Assert.True(cam.position.x >= EnviromentController.Instance.LeftBoundary + 6.6f);
			Assert.Equal(-1f, cam.position.y, 2);
		}
	}

	[Fact]
	public void EachProjectileKindHitsInItsOwnWay()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play);
			// An enemy four units ahead, with its AI off and held still, so it cannot dodge or
			// fire.
			GameObject enemy = StateController.CreateNoOffset(AIController.Instance.EnemyList[0], game.Player.GetPosition() + new Vector3(4, 0, 0), Quaternion.identity) as GameObject;
			enemy.GetComponent<EnemyAI>().enabled = false;
			enemy.GetComponent<ActorController>().IsStationary = true;
			ActorHealthComponent health = enemy.GetComponent<ActorHealthComponent>();
			game.Do("run 2");
			// Health is set after the two frames so start-up does not overwrite it. Each hit below
			// is then read as a fall from 100.
			health.Health = 100;
			WeaponController weapon = Scenes.PlayerWeapon;
			Assert.Equal(enemy, weapon.GetTarget());
			// One projectile prefab per enemy type, indexed 0 to 3 in EnemyList order.
			GameObject[] kinds = AIController.Instance.EnemyList.Select(e => e.GetComponentInChildren<WeaponController>().ProjectileEntity).ToArray();
			WeaponProjectile Fire(int kind, Vector3 at)
			{
				WeaponProjectile p = (StateController.Create(kinds[kind]) as GameObject).GetComponent<WeaponProjectile>();
				// A multiplier of 1 and no bonus, so each kind's own damage shows: 3 for the beam,
				// 4 for the instant hit, 5 for the bullet and 15 for the bomb.
				p.ScaleDamage(1, 0);
				p.SetupProjectile(weapon, at, 0);
				return p;
			}

			WeaponProjectile beam = Fire(1, weapon.transform.position);
			// The beam hits in the same call, before any frame runs.
			Assert.Equal(97, health.Health);
			float reach = (enemy.transform.position - weapon.transform.position).magnitude;
			// The beam is stretched along x to the distance to the enemy, within 0.75.
			Assert.InRange(beam.transform.localScale.x, reach - 0.75f, reach + 0.75f);
			WeaponProjectile instant = Fire(2, weapon.transform.position);
			Assert.Equal(93, health.Health);
			// The instant hit sticks to the enemy as its child.
			Assert.Equal(enemy.transform, instant.transform.parent);
			WeaponProjectile bullet = Fire(0, weapon.transform.position);
			// Unity's == treats a destroyed object as null, so this waits for the bullet to hit
			// and be destroyed.
			Assert.True(game.RunUntil(() => bullet == null, 20));
			Assert.Equal(88, health.Health);
			WeaponProjectile bomb = Fire(3, enemy.transform.position);
			game.Do("run 1");
			Assert.Equal(73, health.Health);
			Assert.True(bomb == null);
			// The same bomb kind placed 3 units above the enemy still exists after 70 frames, is
			// gone within 10 more, and does no damage.
			WeaponProjectile stray = Fire(3, enemy.transform.position + new Vector3(0, 3, 0));
			game.Do("run 70");
			Assert.True(stray != null);
			Assert.True(game.RunUntil(() => stray == null, 10));
			Assert.Equal(73, health.Health);
		}
	}

	[Fact]
	public void ATargetKilledSilentlyLeavesTheWeaponAtTheNextStateChange()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play);
			GameObject enemy = StateController.CreateNoOffset(AIController.Instance.EnemyList[0], game.Player.GetPosition() + new Vector3(4, 0, 0), Quaternion.identity) as GameObject;
			game.Do("run 2");
			Assert.Equal(enemy, Scenes.PlayerWeapon.GetTarget());
			enemy.GetComponent<ActorController>().SilentKill();
			game.Do("run 1");
			// Runs on a worker task with a 10-second limit, so a hang in the state change fails
			// the test instead of blocking it.
			var change = System.Threading.Tasks.Task.Run(() => StateController.Instance.ChangeStateNow(GameStates.kStateOutcomeLevel));
			Assert.True(change.Wait(10000), "the state change completes");
			GameObject target = Scenes.PlayerWeapon.GetTarget();
			// Passes when the target is truly null or still alive. It fails when the weapon keeps
			// a reference that Unity's == reports as destroyed.
			Assert.True(ReferenceEquals(target, null) || target != null);
		}
	}

	[Fact]
	public void CrashingLosesTheLevelAndTheNextOneFollows()
	{
		// 300f is not an int, so InGame saves "difficulty" with SetFloat.
		using (var game = new InGame("tutorial", 1, "difficulty", 300f))
		{
			game.Do(Play + "; touch 700 240");
			Assert.True(game.RunUntil(() => PlayerStats.Instance.Xp.Value > 0, 300));
			// Stops attacking, then holds a touch near the bottom left for 25 frames to dive into
			// a crash.
			game.Do("release; touch 100 50; run 25; release");
			Assert.True(game.RunUntil(() => game.Player.IsGhost, 200));
			Assert.Contains(Scenes.Gui.StoryboardText.text, new[] { "Shot down!", "Mayday!" });
			Assert.True(game.RunUntil(() => !game.Player.IsGhost, 200));
			// Difficulty after the loss is (300 − XP) / 10, checked to three places. With 20 XP it
			// would be 28.
			Assert.Equal((300 - PlayerStats.Instance.Xp.Value) / 10f, PlayerStats.Instance.GetDifficultyLevel(), 3);
			Assert.True(game.RunUntil(() => StateController.Instance.GetCurrentState() == GameStates.kStatePlayLevel, 5));
			Assert.Equal(0f, game.Player.GetRotation());
			string output = game.Output.ToString();
			Assert.Contains("[analytics] player death", output);
			// Exactly two level starts are logged: the lost level and the one that follows it.
			Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("[analytics] player start level")));
		}
	}

	[Fact]
	public void EnemiesLeftBehindRespawnAheadAndALostLevelVoidsItsDrops()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play);
			ActorController enemy = InGame.All<EnemyAI>().First().GetComponent<ActorController>();
			// An enemy moved 5 units behind the left boundary is placed again more than 6 units
			// ahead of the camera within one frame.
			enemy.SetPosition(new Vector3(EnviromentController.Instance.LeftBoundary - 5, 0, 0));
			game.Do("run 1");
			Assert.True(enemy.GetPosition().x > Camera.main.transform.position.x + 6);

			GameObject drop = StateController.CreateNoOffset(AIController.Instance.EnemyList[0].GetComponent<DebreeGenerator>().DebreeList[1],
				new Vector3(-500, 50, 0), Quaternion.identity) as GameObject;
			drop.GetComponent<ActorXpCollectable>().Setup(1, 9);
			game.Do("touch 100 50; run 25; release");
			Assert.True(game.RunUntil(() => game.Player.IsGhost, 200));
			Assert.True(game.RunUntil(() => StateController.Instance.GetCurrentState() == GameStates.kStateLoadNextLevel, 100));
			int xp = PlayerStats.Instance.Xp.Value;
			// Collecting after the level is lost, once the next level is loading, must add none of
			// its 9 XP.
			drop.GetComponent<ActorXpCollectable>().OnCollect(game.Player);
			Assert.Equal(xp, PlayerStats.Instance.Xp.Value);
		}
	}
}
