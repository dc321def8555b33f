using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5, 6 and 11 in the example's Game scene, and the rules they rest on.</summary>
[Collection("engine")]
public class CombatJobTests
{
	const string Play = "run 2; click Play; run 90";

	[Fact]
	public void WeaponsLockFireAndKillsExplodeShakeAndFlingDebris()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play + "; touch 700 240");
			WeaponController weapon = Scenes.PlayerWeapon;
			SpriteRenderer sight = weapon.WeaponSight.GetComponent<SpriteRenderer>();
			ActorHealthComponent health = game.Player.GetHealthComponent();
			Material overlay = GameObject.Find("VFX/DamageOverlay").renderer.material;
			bool locked = false, shaken = false, exploded = false, flung = false, hurt = false, damageText = false, regenerated = false;
			int lowest = health.Health;
			game.RunUntil(() =>
			{
				locked |= weapon.GetTarget() != null && sight.color.a >= 1f;
				shaken |= Camera.main.GetComponent<CameraShakeAnim>().enabled;
				exploded |= InGame.Count("Explosion(Clone)") > 0;
				flung |= InGame.All<Rigidbody2D>().Any(b => b.name == "Debris(Clone)" && b.velocity.magnitude > 0.5f);
				hurt |= health.Health < health.MaxHealth.Value && overlay.GetFloat("_Damage") > 0f;
				damageText |= InGame.All<TextMesh>().Any(t => t.text.StartsWith("-"));
				regenerated |= health.Health > lowest;
				lowest = Mathf.Min(lowest, health.Health);
				return locked && shaken && exploded && flung && hurt && damageText && regenerated;
			}, 400);
			Assert.True(locked, "sight on a locked target");
			Assert.True(exploded && shaken && flung, "a kill explodes, shakes the camera and flings debris");
			Assert.True(hurt && damageText, "enemy fire hurts the player, with text and overlay");
			Assert.True(regenerated, "health regenerates");
			Assert.True(game.RunUntil(() => InGame.Count("Debris(Clone)") == 0 && InGame.Count("Explosion(Clone)") == 0, 100));
		}
	}

	[Fact]
	public void KillsDropXpThatHomesInAndIsCollected()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do(Play + "; touch 700 240");
			bool dropped = false, halo = false, text = false;
			Assert.True(game.RunUntil(() =>
			{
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
			Assert.True(cam.position.x > game.Player.GetPosition().x + 1);
			Assert.True(EnviromentController.Instance.RightBoundary >= cam.position.x + 6.6f);
			Assert.True(game.RunUntil(() => InGame.Count("Arrow(Clone)") > 0, 50));
			GameObject arrow = InGame.All<GameObject>().First(g => g.name == "Arrow(Clone)");
			Assert.True(arrow.transform.position.x > cam.position.x + 4);
			Assert.True(game.RunUntil(() => InGame.Count("Arrow(Clone)") < AIController.Instance.iEnemyCount, 200));
			float left = EnviromentController.Instance.LeftBoundary;
			game.Do("run 50");
			Assert.True(EnviromentController.Instance.LeftBoundary > left);
			float[] before = InGame.All<GameObject>().Where(g => g.name == "Clouds(Clone)").Select(g => g.transform.position.x).ToArray();
			float camBefore = cam.position.x;
			game.Do("run 10");
			float moved = InGame.All<GameObject>().Where(g => g.name == "Clouds(Clone)").Select(g => g.transform.position.x).Max() - before.Max();
			Assert.Equal(0.8f * (cam.position.x - camBefore), moved, 1);
		}
	}

	[Fact]
	public void WeaponFiresInClipsAndReloads()
	{
		using (var game = new InGame("tutorial", 1))
		{
			game.Do("run 2; click Play; run 2");
			InputController.Instance.iIsActive = false;
			game.Player.WeaponsActive = true;
			var shots = new System.Collections.Generic.List<int>();
			var bullets = new System.Collections.Generic.HashSet<int>();
			for (int frame = 0; frame < 60; frame++)
			{
				Engine.Step();
				if (InGame.All<Bullet>().Count(b => bullets.Add(b.GetInstanceID())) > 0) shots.Add(frame);
			}
			var gaps = shots.Zip(shots.Skip(1), (a, b) => b - a).ToArray();
			Assert.Equal(new[] { 3, 3, 3, 13, 3, 3, 3, 13, 3 }, gaps.Take(9));
		}
	}

	[Fact]
	public void DamageScalesWithDifficultyAndFirepower()
	{
		using (var game = new InGame("tutorial", 1, "m_firepower_level", 25))
		{
			game.Do("run 1");
			Assert.Equal(10f, Scenes.PlayerWeapon.DamageModifier.Value);
			var bullet = new GameObject("b").AddComponent<Bullet>();
			bullet.ScaleDamage(1.5f, 2.5f);
			Assert.Equal(10, bullet.CalculateDamage(5));
			bullet.ScaleDamage(1f, -20f);
			Assert.Equal(0, bullet.CalculateDamage(5));

			GameObject enemy = Object.Instantiate(AIController.Instance.EnemyList[0]) as GameObject;
			DifficultyDescriptor dd = enemy.GetComponent<DifficultyDescriptor>();
			WeaponController enemyWeapon = enemy.GetComponentInChildren<WeaponController>();
			dd.AssignDifficulty(0);
			Assert.Equal(1f, enemyWeapon.DamageMultiplier.Value);
			Assert.Equal(10, enemy.GetComponent<ActorHealthComponent>().MaxHealth.Value);
			dd.AssignDifficulty(100);
			Assert.Equal(2f, enemyWeapon.DamageMultiplier.Value);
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
			Assert.Equal(2, dd.GetNumberOfDrops());
			int total = dd.CalculateXpPoints();
			int first = dd.GetXpDrop(), second = dd.GetXpDrop();
			Assert.Equal(total / 2 + 1, first);
			Assert.Equal(total, first + second);
			Assert.Equal(0, dd.GetXpDrop());

			ActorXpCollectable drop = (Object.Instantiate(AIController.Instance.EnemyList[0].GetComponent<DebreeGenerator>().DebreeList[1]) as GameObject).GetComponent<ActorXpCollectable>();
			drop.Setup(1, 7);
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
			game.Do(Play + "; touch 100 400; run 15; release");
			Transform cam = Camera.main.transform;
			Assert.True(game.RunUntil(() => game.Player.GetPosition().y > 2f, 100));
			game.Do("run 1");
			Assert.Equal(1f, cam.position.y, 2);
			game.Player.SetPosition(new Vector3(EnviromentController.Instance.LeftBoundary - 30, -6, 0));
			game.Do("run 2");
			Assert.True(cam.position.x >= EnviromentController.Instance.LeftBoundary + 6.6f);
			Assert.Equal(-1f, cam.position.y, 2);
		}
	}
}
