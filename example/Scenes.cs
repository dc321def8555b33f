// The start's scenes, built in code with the field values a designer would set in the editor:
// Splash loads Game after a short wait; Game holds the camera, the game object, the environment,
// the player, the UI and the prefabs. Missing art is a blank sprite.
using System;
using UnityEngine;

/// <summary>
/// Builds both scenes in code through callbacks given to Engine.RegisterScene; its static fields
/// carry Program's options into BuildGame and hand back the objects that Program.Status reads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set by Program.Main before Start and read in BuildGame by InputController and dbg; with no
	/// options RecordName stays empty and Record and Log stay false.
	/// </summary>
	public static string RecordName = "";
	public static bool Record;
	public static bool Log;

	// What the status lines read, kept as the scene is built.
	public static UpdateGUI Gui;
	public static UILabel TutorialText;
	public static WeaponController PlayerWeapon;
	/// <summary>
	/// Kept by reference because the sign starts inactive, and GameObject.Find would not find it.
	/// </summary>
	public static GameObject BonusSign;

	/// <summary>
	/// These are the names Program passes to Engine.LoadScene and that the Splash loader's
	/// LevelName uses.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("Splash", BuildSplash);
		Engine.RegisterScene("Game", BuildGame);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to it: Obj("Left", vee,
	/// 1.5f, 1.2f) sits 1.5 along x and 1.2 up from the formation's origin. Layer and tag change
	/// only when given.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string layer = null, string tag = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		if (layer != null) g.layer = LayerMask.NameToLayer(layer);
		if (tag != null) g.tag = tag;
		return g;
	}

	/// <summary>
	/// Every prefab made here gets a SpriteRenderer and a scale of sx by sy with z at 1, and gets a
	/// layer only when one is named.
	/// </summary>
	static GameObject Prefab(string name, string layer = null, float sx = 1, float sy = 1)
	{
		GameObject g = Engine.Prefab(name);
		if (layer != null) g.layer = LayerMask.NameToLayer(layer);
		g.transform.localScale = new Vector3(sx, sy, 1);
		g.AddComponent<SpriteRenderer>();
		return g;
	}

	/// <summary>
	/// Runs the optional setter on the new component before returning it; this is how each field
	/// below gets the value a designer would set.
	/// </summary>
	static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		if (set != null) set(c);
		return c;
	}

	/// <summary>
	/// Curves over time 0 to 1: Flat holds v, Line runs from a to b, and Modifier pairs a Line
	/// multiplier with a Flat addend, so Modifier(1, 2) goes from 1 to 2 with nothing added.
	/// </summary>
	static AnimationCurve Flat(float v) { return new AnimationCurve(new Keyframe(0, v), new Keyframe(1, v)); }
	static AnimationCurve Line(float a, float b) { return AnimationCurve.Linear(0, a, 1, b); }
	static DifficultyModifier Modifier(float mul0, float mul1, float add = 0)
	{
		return new DifficultyModifier { Multiplier = Line(mul0, mul1), Modifier = Flat(add) };
	}

	static void BuildSplash()
	{
		GameObject splash = Obj("Splash");
		Add<SplashScreen>(splash);
		// Splash hands over to the scene registered as Game after a one-second wait.
		Add<LevelAsyncLoader>(splash, l => { l.LevelName = "Game"; l.WaitTime = 1.0f; l.DestroyOnLoad = true; });
	}

	/// <summary>
	/// Prefabs are made first because enemies, levels, formations and the controllers on Game take
	/// references to them; BuildUI runs last.
	/// </summary>
	static void BuildGame()
	{
		// ---- prefabs --------------------------------------------------------------------------
		GameObject explosion = Prefab("Explosion", null, 2, 2);
		// Each animated prefab that sets Callback also carries an AnimDestroyCallback, or, for
		// fragments, an AnimDestroyCallbackWithObject.
		Add<AnimScale>(explosion, a => { a.DeltaScale = new Vector3(1, 1, 0); a.Duration = 0.5f; a.Callback = true; });
		Add<AnimDestroyCallback>(explosion);

		GameObject sceneText = Engine.Prefab("SceneText");
		sceneText.transform.localPosition = new Vector3(0, 0.5f, -2);
		Add<TextMesh>(sceneText);
		Add<MeshRenderer>(sceneText, r => r.enabled = false);
		Add<StartMeshRendererOnUpdate>(sceneText);
		// The shadow copy sits 0.02 right, 0.02 down and 0.1 farther from the camera than the
		// text.
		GameObject shadow = Obj("Shadow", sceneText, 0.02f, -0.02f, 0.1f);
		Add<TextMesh>(shadow);
		Add<AnimTextMeshColor>(shadow, a => { a.TargetColor = new Color(0, 0, 0, 0); a.Duration = 1f; });
		Add<AutoTextMeshDynamic>(sceneText, t => { t.TargetSize = 0.05f; t.ShadowColorMultiply = new Color(0.2f, 0.2f, 0.2f, 1); t.DeltaEpsilon = 0.5f; });
		Add<AnimPosition>(sceneText, a => { a.DeltaPosition = new Vector3(0, 1, 0); a.Duration = 1f; a.Callback = true; });
		// The fade waits one fixed step, the same value Program.Start gives Time.fixedDeltaTime.
		Add<AnimAutoTextMeshColor>(sceneText, a => { a.TargetColor = new Color(1, 1, 1, 0); a.Duration = 1f; a.Delay = TimeExtension.gameDeltaFixed; });
		Add<AnimDestroyCallback>(sceneText);

		GameObject halo = Prefab("Halo", null, 0.5f, 0.5f);
		Add<AnimGlobalScale>(halo, a => { a.Scale = new Vector3(2, 2, 1); a.Duration = 0.4f; a.Callback = true; });
		Add<AnimSpriteColor>(halo, a => { a.TargetColor = new Color(1, 1, 0, 0); a.Duration = 0.4f; a.LoopCount = 0; });
		Add<AnimDestroyCallback>(halo);

		GameObject arrow = Prefab("Arrow", null, 0.5f, 0.5f);
		arrow.transform.localPosition = new Vector3(0, 0, -3);
		GameObject sight = Prefab("Sight");
		sight.transform.localPosition = new Vector3(0, 0, -1);
		sight.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 0);
		Add<SightController>(sight, s => s.FadeSpeed = 4);
		GameObject shootEffect = Prefab("ShootEffect", null, 0.3f, 0.3f);

		GameObject debris = Prefab("Debris", null, 0.3f, 0.3f);
		Add<Rigidbody2D>(debris, b => b.drag = 1);
		Add<DebreeImpulsGenerator>(debris, d => { d.MinForce = 1; d.MaxForce = 3; d.Lifetime = 1.5f; });
		GameObject fragment = Prefab("Fragment", null, 0.2f, 0.2f);
		Add<Rigidbody2D>(fragment, b => b.drag = 1);
		Add<StartImpulse2D>(fragment, d => { d.MinForce = 1; d.MaxForce = 2; });
		Add<AnimScale>(fragment, a => { a.DeltaScale = new Vector3(-0.2f, -0.2f, 0); a.Duration = 1f; a.Callback = true; });
		Add<AnimDestroyCallbackWithObject>(fragment, c => c.InstanceObject = explosion);

		// XP pickups use the Collectable layer and the Session tag, float with gravity 0 and drag
		// 2, and start with their position-and-scale animation disabled.
		GameObject xp = Prefab("XP", "Collectable", 0.4f, 0.4f);
		xp.tag = "Session";
		Add<CircleCollider2D>(xp, c => c.radius = 0.5f);
		Add<Rigidbody2D>(xp, b => { b.gravityScale = 0; b.drag = 2; });
		Add<ActorXpCollectable>(xp);
		Add<MoveToActor>(xp, m => { m.Range = 5; m.Speed = 8; });
		Add<PlayerAttractor>(xp, p => { p.Range = 3; p.ForceOverRange = 5; });
		Add<AnimPositionAndScale>(xp, a => { a.DeltaPosition = new Vector3(0, 0.5f, 0); a.DeltaScale = new Vector3(-0.4f, -0.4f, 0); a.Duration = 0.2f; a.Callback = true; a.enabled = false; });
		Add<AnimDestroyCallback>(xp);

		// All four projectile prefabs use the Projectile layer; only Bullet has a Speed, and
		// damage is 5, 3, 4 and 15 for Bullet, Beam, InstantBullet and Bomb.
		GameObject bullet = Prefab("Bullet", "Projectile", 0.2f, 0.1f);
		Add<BoxCollider2D>(bullet);
		Add<Bullet>(bullet, b => { b.Speed = 20; b.Damage = 5; b.Lifetime = 1.0f; });
		GameObject beam = Prefab("Beam", "Projectile", 1, 0.05f);
		Add<Beam>(beam, b => { b.Damage = 3; b.Lifetime = 0.12f; });
		GameObject instant = Prefab("InstantBullet", "Projectile", 0.2f, 0.2f);
		Add<InstantBullet>(instant, b => { b.Damage = 4; b.Lifetime = 0.2f; });
		GameObject bomb = Prefab("Bomb", "Projectile", 0.4f, 0.4f);
		Add<CircleCollider2D>(bomb);
		Add<Bomb>(bomb, b => { b.Damage = 15; b.Lifetime = 3; });

		// Arguments after the name: projectile, shoot cooldown, clip, formation, difficulty range,
		// debris, XP drop and shoot effect. Minimum difficulty steps 0, 20, 40 and 60 and every
		// range ends at 100. The Sniper drops no XP and the Bomber has no shoot effect.
		GameObject[] enemies = {
			Enemy("Fighter", bullet, 0.15f, 3, FormationType.kStandardRightFormation, 0, 100, debris, xp, shootEffect),
			Enemy("Gunship", beam, 0.5f, 1, FormationType.kStandardRightFormation, 20, 100, debris, xp, shootEffect),
			Enemy("Sniper", instant, 0.8f, 1, FormationType.kStandardLeftIdle, 40, 100, debris, null, shootEffect),
			Enemy("Bomber", bomb, 1.5f, 1, FormationType.kStandardLeftIdle, 60, 100, fragment, xp, null),
		};

		// A formation's slots are its children's local positions: the V has a lead at the origin
		// and two wings 1.5 along x, 1.2 above and below. The pair has slots 1 above and 1 below.
		GameObject vee = Engine.Prefab("Formation V");
		Add<FormationDescriptor>(vee, f => { f.AllowedTypes = new[] { FormationType.kStandardRightFormation, FormationType.kStandardLeftIdle }; f.AttackInFormation = true; });
		Obj("Lead", vee, 0, 0);
		Obj("Left", vee, 1.5f, 1.2f);
		Obj("Right", vee, 1.5f, -1.2f);
		GameObject pair = Engine.Prefab("Formation Pair");
		Add<FormationDescriptor>(pair, f => { f.AllowedTypes = new[] { FormationType.kStandardRightFormation, FormationType.kStandardLeftIdle }; });
		Obj("Top", pair, 0, 1);
		Obj("Bottom", pair, 0, -1);

		// The difficulty ranges 0-35, 35-70 and 70-100 meet end to end, required population rises
		// 4, 5, 6, and only the last level has an XP drop.
		GameObject[] levels = {
			Level("Level Meadow", 0, 35, 4),
			Level("Level Canyon", 35, 70, 5),
			Level("Level Storm", 70, 100, 6, xp),
		};

		// Hills and clouds sit behind the player at z 5 and 8, as seen from the camera at z -10,
		// and become the pieces of the two scrolling layers below.
		GameObject hills = Prefab("Hills", null, 12, 3);
		hills.transform.localPosition = new Vector3(0, -3.5f, 5);
		GameObject clouds = Prefab("Clouds", null, 9, 2);
		clouds.transform.localPosition = new Vector3(0, 3.5f, 8);

		// ---- the game object -------------------------------------------------------------------
		GameObject game = Obj("Game");
		Add<dbg>(game, d => d.IsActive = Log);
		Add<GameScripts>(game);
		Add<StateController>(game);
		// The recording options from the command line reach InputController here; iActorName
		// matches the player's object name and iName.
		Add<InputController>(game, i => { i.iActorName = "Player"; i.iIsActive = true; i.iRecordName = RecordName; i.iRecord = Record; });
		Add<BundleData>(game, b => { b.UseAds = true; b.AppName = "Example"; });
		Add<GameController>(game);
		Add<PlayerStats>(game, p =>
		{
			p.MaxDifficulty = 1000;
			p.DifficultyCurve = Line(0, 1);
			p.MaxXp = 10000;
			// Keyframes are time, value, in-tangent and out-tangent: the curve leaves (0, 0) flat
			// and reaches (1, 1) with slope 2, so leveling starts slowly and steepens.
			p.Leveling = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 0));
			p.Level.Value = 1;
			p.MaxLevel = 100;
			p.ArmorLevel.MinValue = 100; p.ArmorLevel.MaxValue = 200;
			p.AgilityLevel.MinValue = 90; p.AgilityLevel.MaxValue = 180;
			p.FirepowerLevel.MinValue = 0; p.FirepowerLevel.MaxValue = 10;
			p.SpeedLevel.MinValue = 3; p.SpeedLevel.MaxValue = 6;
			// The health, damage and XP multipliers rise from 1 to 2 across the curve, while
			// population stays at 1.
			p.HealthModifier = Modifier(1, 2);
			p.DamageModifier = Modifier(1, 2);
			p.PopulationModifier = Modifier(1, 1);
			p.XpModifier = Modifier(1, 2);
		});
		Add<LevelSelector>(game, l => l.Levels = levels);
		Add<AIController>(game, a =>
		{
			a.ArrowPrefab = arrow; a.EnemyList = enemies; a.AllFormations = new[] { vee, pair }; a.iActorName = "Player";
		});
		Add<UIController>(game, u =>
		{
			u.LevelsUntilAdsAreShown = 3; u.AdsProbabily = 50;
			u.LevelCompleteStrings = new[] { "Level complete!", "The sky is yours!", "Well flown!" };
			u.DieStrings = new[] { "Shot down!", "Mayday!" };
		});
		Add<VFXManager>(game, v => { v.ExplosionPrefab = explosion; v.SceneText = sceneText; v.HaloEffect = halo; });

		// ---- camera, environment, scenery ---------------------------------------------------------
		GameObject cam = Obj("Main Camera", null, 0, 0, -10, null, "MainCamera");
		// Tagged MainCamera, so Camera.main finds it for Program.Status and Program.Shown; an
		// orthographic size of 4 shows 8 units from bottom to top.
		Add<Camera>(cam, c => c.orthographicSize = 4);
		Add<BoxCollider2D>(cam);
		Add<CameraShakeAnim>(cam, s => { s.Intensity = 0.3f; s.Duration = 0.1f; s.LoopCount = 2; s.enabled = false; });
		Add<CameraController>(cam, c => { c.CameraDistance = 10; c.ForwardDistance = 3; c.SpeedToDistance = 4; c.ForwardDistanceCurve = 1; });

		GameObject env = Obj("Environment");
		Add<EnviromentController>(env, e => { e.WorldHeight = 10; e.iHeightRestoreDistance = 1; e.LeftBoundary = -12; });
		// Two layers on one object. A layer's offset is camera x times its factor, so with the
		// camera at x 10 the hills shift 5 and the clouds 8, and the clouds keep up with the
		// camera more closely.
		Add<ScrollingController>(env, s => { s.Pieces = new[] { hills }; s.ParalaxFactor = 0.5f; });
		Add<ScrollingController>(env, s => { s.Pieces = new[] { clouds }; s.ParalaxFactor = 0.8f; });

		GameObject ground = Obj("Ground", null, 0, -6.5f, 0, "EnvCollision");
		// Centred at y -6.5 and 1.2 high, so its top is at -5.9; it is a million units wide.
		Add<BoxCollider2D>(ground, b => b.size = new Vector2(1000000, 1.2f));

		// The sign sits at x 45, starts inactive, and is listed in the ObjectList of the Activator
		// at x 40, a strip 1 unit wide and 20 tall.
		GameObject bonus = BonusSign = Obj("Bonus Sign", null, 45, 3);
		Add<SpriteRenderer>(bonus);
		Add<AnimPositionLoop>(bonus, a => { a.Id = 0; a.DeltaPosition = new Vector3(0, 0.5f, 0); a.Duration = 0.5f; a.LoopCount = 3; });
		Add<AnimRotation2D>(bonus, a => { a.Id = 1; a.Duration = 1f; a.LoopCount = 0; a.Callback = true; });
		AnimController anims = Add<AnimController>(bonus);
		Add<AnimSetInactiveActiveCallback>(bonus);
		// The BoxCollider and UIButton let Program.Click reach the sign. Its root is not tagged
		// UI, so Shown projects it through the main camera. A click plays the animation with Id 1,
		// the rotation.
		Add<BoxCollider>(bonus);
		EventDelegate.Add(Add<UIButton>(bonus).onClick, () => anims.SetSingleAnim(1));
		bonus.SetActive(false);
		GameObject gate = Obj("Activator", null, 40, 0);
		Add<BoxCollider2D>(gate, b => b.size = new Vector2(1, 20));
		Add<ActivatorScript>(gate, a => { a.PlayerId = 0; a.ObjectList = new[] { bonus }; });

		GameObject vfx = Obj("VFX");
		GameObject overlay = Obj("DamageOverlay", vfx, 0, 0, -5);
		Add<SpriteRenderer>(overlay, r => r.sharedMaterial = new Material("_Damage"));
		// The overlay's material and the float uniform driven by LocalPropertyController share the
		// name _Damage.
		Add<LocalPropertyController>(overlay, l => { l.UniformType = UniformTypes.kUniformFloat; l.UniformName = "_Damage"; l.SetInvisibleOnZero = true; });
		Add<Camera2DFollow>(vfx);

		GameObject minimap = Obj("Minimap Camera", null, 0, 0, -10);
		Add<Camera>(minimap, c => c.orthographicSize = 10);
		Add<UIViewport>(minimap, v =>
		{
			// The viewport corners are children of the main camera, so they move with it; at (3,
			// 3.8) and (6.5, 1.8) in its local units they lie in the upper part of its 8-unit-high
			// view.
			v.topLeft = Obj("MinimapTopLeft", cam, 3, 3.8f).transform;
			v.bottomRight = Obj("MinimapBottomRight", cam, 6.5f, 1.8f).transform;
			v.fullSize = 10;
		});

		GameObject scroller = Obj("ScrollerFollowCamera");
		Add<Camera2DFollow>(scroller);
		// Program finds this object by the path ScrollerFollowCamera/AudioController, so both
		// names must stay.
		GameObject music = Obj("AudioController", scroller);
		Add<AudioController>(music);
		Add<AudioStart>(music);

		// ---- the player ----------------------------------------------------------------------------
		GameObject player = Obj("Player", null, 0, 0, 0, "Actor", "Player");
		// Actor layer and Player tag, the tag Program.Status finds it by. The player uses player
		// id 0, which the Activator also uses, and every enemy uses 1.
		Add<SpriteRenderer>(player);
		Add<BoxCollider2D>(player, b => b.size = new Vector2(1, 0.5f));
		Add<PlayerActorController>(player, a =>
		{
			a.iPlayerId = 0; a.iName = "Player"; a.Speed.Value = 3; a.RotationSpeed.Value = 90;
			a.FallingSpeed = 1; a.Momentum = 0.5f; a.IsBound = true; a.IsBoundToLeft = true; a.IsControllable = true;
			a.MinDistanceToTarget = 1;
		});
		Add<PlayerHealthComponent>(player, h => { h.MaxHealth.Value = 100; h.TextColor = Color.red; });
		Add<ActorHealthRegenerator>(player, r => { r.HealthOverSecond = 4; r.IdleHealthMultiplier = 2; });
		Add<PlayerAutoAI>(player, p => { p.Distance = 0.3f; p.Height = 0; p.CloseDistance = 1; });
		// The target point is 6 units ahead and the weapon 0.6 ahead; the player's weapon collider
		// has radius 7, an enemy's 5.
		GameObject target = Obj("TargetPoint", player, 6, 0);
		GameObject weapon = Obj("Weapon", player, 0.6f, 0);
		Add<SpriteRenderer>(weapon);
		Add<CircleCollider2D>(weapon, c => c.radius = 7);
		Add<AudioSource>(weapon);
		Add<AudioSourceVolumeController>(weapon);
		PlayerWeapon = Add<WeaponController>(weapon, w =>
		{
			w.ProjectileEntity = bullet; w.ShootEffect = shootEffect; w.WeaponSight = sight; w.WeaponTargetPoint = target.transform;
			w.ReloadCooldown = 0.5f; w.ClipSize = 4; w.ShootCooldown = 0.12f; w.DamageMultiplier.Value = 1;
		});
		GameObject body = Obj("Body", player);
		Add<ActorMeshRoll>(body);
		GameObject wing = Obj("Wing", player);
		Add<ScaleWing>(wing, s => s.parent = player);
		GameObject smoke = Obj("Smoke", player, -0.5f, 0);
		Add<ParticleSystem>(smoke, p => p.maxParticles = 50);
		Add<ActorParticleEmitterController>(smoke, p => { p.MinHealthRatio = 0.2f; p.MaxHealthRatio = 0.7f; });
		// Placed at (0, -0.4, 1) instead of being parented, with FollowGameObject targeting the
		// player.
		GameObject planeShadow = Obj("Plane Shadow", null, 0, -0.4f, 1);
		Add<SpriteRenderer>(planeShadow);
		Add<FollowGameObject>(planeShadow, f => f.Target = player);

		BuildUI();
	}

	static GameObject Enemy(string name, GameObject projectile, float cooldown, int clip, FormationType formation,
		float minDifficulty, float maxDifficulty, GameObject debris, GameObject xp, GameObject effect)
	{
		GameObject e = Prefab(name, "Actor", 1, 0.5f);
		Add<BoxCollider2D>(e);
		Add<ActorController>(e, a =>
		{
			a.iPlayerId = 1; a.iName = "Enemy"; a.Speed.Value = 2.5f; a.RotationSpeed.Value = 120;
			a.IsBound = true; a.IsControllable = true;
		});
		Add<ActorHealthComponent>(e, h => { h.MaxHealth.Value = 10; h.ResetOnNewLevel = true; });
		Add<EnemyAI>(e, ai =>
		{
			ai.ForwardFollowDistance = 3; ai.VisualSightAngle = 60; ai.MinPatrolHeight = -3; ai.MaxPatrolHeight = 3;
			ai.PatrolIntervalDistance = 6; ai.TimeToEnterAttack = 1; ai.TimeToCalculateIdleDestination = 3;
			ai.ChanceToSelectPlayerAsTarget = 30; ai.DistanceToBreakFormation = 4; ai.CloseDistance = 1;
		});
		Add<DifficultyDescriptor>(e, d =>
		{
			d.MinDifficultyLevel = minDifficulty; d.MaxDifficultyLevel = maxDifficulty; d.AirFormation = formation;
			d.MaximumFormationSize = 3; d.SpawnMultiplier = 1; d.Population = 1; d.RewardXp = 30;
		});
		Add<ActorEnemyDebreeHandler>(e);
		Add<DebreeGenerator>(e, g =>
		{
			g.SpawnOnKill = true;
			// With an XP drop a kill spawns one debris and two XP, without one two debris;
			// DebreeCount follows the list, so it is 3 or 2.
			g.DebreeList = xp != null ? new[] { debris, xp, xp } : new[] { debris, debris };
			g.DebreeCount = g.DebreeList.Length;
		});
		GameObject weapon = Obj("Weapon", e, 0.6f, 0);
		Add<CircleCollider2D>(weapon, c => c.radius = 5);
		Add<WeaponController>(weapon, w =>
		{
			w.ProjectileEntity = projectile; w.ShootEffect = effect; w.ReloadCooldown = 1.5f; w.ClipSize = clip;
			w.ShootCooldown = cooldown; w.DamageMultiplier.Value = 1;
		});
		GameObject smoke = Obj("Smoke", e, -0.5f, 0);
		Add<ParticleSystem>(smoke, p => p.maxParticles = 30);
		Add<ActorParticleEmitterController>(smoke, p => { p.MinHealthRatio = 0.1f; p.MaxHealthRatio = 0.6f; });
		return e;
	}

	static GameObject Level(string name, float min, float max, int population, GameObject xpDrop = null)
	{
		GameObject l = Engine.Prefab(name);
		// Each level template carries the Level tag, a max population of 3, and population
		// modifiers rising from 1 to 1.5.
		l.tag = "Level";
		Add<LevelDescription>(l, d =>
		{
			d.XpDrop = xpDrop;
			d.MinDifficulty = min; d.MaxDifficulty = max; d.RequiredPopulation = population; d.MaxPopulation = 3;
			d.MaximumFormationSize = 3; d.RequiredPopulationModifier = Modifier(1, 1.5f); d.MaxPopulationModifier = Modifier(1, 1.5f);
		});
		return l;
	}

	/// <summary>
	/// Every button gets a UISprite, the BoxCollider that Program.Click checks, and a UIButton;
	/// with a null onClick no handler is added, as for the tutorial buttons.
	/// </summary>
	static UIButton Button(string name, GameObject parent, EventDelegate.Callback onClick)
	{
		GameObject b = Obj(name, parent);
		Add<UISprite>(b);
		Add<BoxCollider>(b);
		UIButton button = Add<UIButton>(b);
		if (onClick != null) EventDelegate.Add(button.onClick, onClick);
		return button;
	}

	static UISlider Slider(string name, GameObject parent)
	{
		return Add<UISlider>(Obj(name, parent));
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		return Add<UILabel>(Obj(name, parent), l => l.text = text);
	}

	static void BuildUI()
	{
		// The UI root is on the UI layer and tagged UI, which Program.Shown reads to treat its
		// descendants in pixel coordinates.
		GameObject igm = Obj("IGM", null, 0, 0, 0, "UI", "UI");
		UpdateGUI gui = Gui = Add<UpdateGUI>(igm);

		GameObject title = Obj("Title", igm);
		gui.Title = Add<UIWidgetContainer>(title);
		Add<UIWidget>(title);
		Button("Play", title, gui.onPlay);

		GameObject hud = Obj("HUD", igm);
		gui.HUD = Add<UIWidgetContainer>(hud);
		gui.OSDCurrentLevel = Label("Level", hud);
		gui.BarXP = Add<UIProgressBar>(Obj("XPBar", hud));

		GameObject menu = Obj("Menu", igm, 0, -480);
		// The menu starts 480 below the root, and the tween, added disabled, lifts it to the root
		// over 0.3; Status counts IGM as shown once the tween factor passes 0.
		gui.IGM = Add<TweenPosition>(menu, t => { t.from = new Vector3(0, -480, 0); t.to = Vector3.zero; t.duration = 0.3f; t.enabled = false; });
		gui.MenuCurrentLevel = Label("MenuLevel", menu);
		gui.MenuCurrentXP = Label("MenuXP", menu);
		gui.MenuBarXP = Add<UIProgressBar>(Obj("MenuXPBar", menu));
		gui.BarArmor = Slider("Armor", menu);
		gui.BarFirepower = Slider("Firepower", menu);
		gui.BarSpeed = Slider("Speed", menu);
		gui.BarAgility = Slider("Agility", menu);
		gui.UpgradeArmor = Button("Upgrade Armor", menu, gui.onUpgrade);
		gui.UpgradeFirepower = Button("Upgrade Firepower", menu, gui.onUpgrade);
		gui.UpgradeSpeed = Button("Upgrade Speed", menu, gui.onUpgrade);
		gui.UpgradeAgility = Button("Upgrade Agility", menu, gui.onUpgrade);
		// The upgrade buttons start with their colliders off, so Program.Click refuses them while
		// the colliders stay disabled.
		foreach (UIButton b in new[] { gui.UpgradeArmor, gui.UpgradeFirepower, gui.UpgradeSpeed, gui.UpgradeAgility })
			b.GetComponent<BoxCollider>().enabled = false;
		// Both toggles share group 1 and the default one starts on; only the default's onChange
		// calls GetControlScheme.
		gui.ControlDefault = Add<UIToggle>(Obj("ControlDefault", menu), t => { t.group = 1; t.value = true; });
		Add<BoxCollider>(gui.ControlDefault.gameObject);
		EventDelegate.Add(gui.ControlDefault.onChange, gui.GetControlScheme);
		gui.ControlReverse = Add<UIToggle>(Obj("ControlReverse", menu), t => t.group = 1);
		Add<BoxCollider>(gui.ControlReverse.gameObject);
		gui.VolumeSFX = Slider("VolumeSFX", menu);
		EventDelegate.Add(gui.VolumeSFX.onChange, gui.GetVolumeSFX);
		gui.VolumeBGM = Slider("VolumeBGM", menu);
		EventDelegate.Add(gui.VolumeBGM.onChange, gui.GetVolumeBGM);
		Button("Reset", menu, gui.onReset);

		GameObject objective = Engine.Prefab("Objective");
		// The objective template is drawn at alpha 0.3 and given to DynamicTable with number 3.
		// Status counts the Objective components present and how many are done, and clicking one
		// calls its SetDone.
		Add<UISprite>(objective, o => o.alpha = 0.3f);
		Objective goal = Add<Objective>(objective, o => o.Description = "Destroy a wave");
		Add<BoxCollider>(objective);
		EventDelegate.Add(Add<UIButton>(objective).onClick, goal.SetDone);
		GameObject goals = Obj("Objectives", menu);
		Add<UITable>(goals, t => t.columns = 1);
		Add<DynamicTable>(goals, t => { t.element = objective; t.number = 3; });
		OnTapMenuButton tabs = Add<OnTapMenuButton>(Obj("Tabs", menu));
		tabs.ButtonTwo = Button("Tab Two", tabs.gameObject, tabs.ButtonTwoTapped).GetComponent<UISprite>();
		tabs.ButtonThree = Button("Tab Three", tabs.gameObject, tabs.ButtonThreeTapped).GetComponent<UISprite>();
		tabs.ButtonTwo.depth = 6;
		tabs.ButtonThree.depth = 4;

		// The pause button pauses through PressedPause and, as an NGUI play-tween would, slides the menu.
		UIButton pause = Button("Pause", hud, () => gui.IGM.Play(!gui.IGM.direction || gui.IGM.tweenFactor <= 0f));
		// The pause button's click calls Play with true while direction is false or the tween is
		// at its start, otherwise with false. On the first press tweenFactor is 0, so the menu
		// plays toward the root.
		gui.PauseButton = pause.GetComponent<UISprite>();
		gui.PauseButton.spriteName = "ic_pause";
		Add<PressedPause>(pause.gameObject, p => p.GUIUpdater = gui);
		Add<TweenColor>(pause.gameObject, t => { t.from = Color.white; t.to = Color.green; t.duration = 0.5f; t.enabled = false; });

		GameObject tutorial = Obj("Tutorial", igm);
		gui.Tutorial = Add<UIWidgetContainer>(tutorial);
		TutorialSequence sequence = Add<TutorialSequence>(tutorial);
		sequence.GUIUpdater = gui;
		sequence.TutorialText = TutorialText = Label("TutorialText", tutorial, "tap here to turn counterclockwise");
		sequence.UpArrow = Button("ArrowUp", tutorial, null);
		sequence.DownArrow = Button("ArrowDown", tutorial, null);
		sequence.Target = Button("Target", tutorial, null);
		// Each of the three tutorial buttons gets a TutorialButton pointing back at the sequence;
		// none of them has an onClick handler.
		foreach (UIButton b in new[] { sequence.UpArrow, sequence.DownArrow, sequence.Target })
			Add<TutorialButton>(b.gameObject, t => t.TutSeq = sequence);
		tutorial.SetActive(false);

		GameObject story = Obj("Storyboard", igm);
		gui.Storyboard = Add<UISprite>(story);
		// The storyboard fades from alpha 1 to 0 over 3 seconds and calls StoryboardOut when done;
		// Status judges its visibility by that alpha.
		TweenAlpha fade = Add<TweenAlpha>(story, t => { t.from = 1; t.to = 0; t.duration = 3; t.enabled = false; });
		EventDelegate.Add(fade.onFinished, gui.StoryboardOut);
		gui.StoryboardText = Label("StoryText", story);
		Add<TweenPosition>(gui.StoryboardText.gameObject, t => { t.from = new Vector3(0, -50, 0); t.to = Vector3.zero; t.enabled = false; });
		story.SetActive(false);

		GameObject end = Obj("End", igm);
		gui.End = Add<UIWidget>(end);
		Label("EndText", end, "You have reached the top.");
		end.SetActive(false);
	}
}
