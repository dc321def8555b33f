// The start: does the engine's part for the game. It registers the scenes, loads Splash, then
// reads one command a line from standard input (run N, touch X Y, release, key NAME, click NAME,
// slide NAME V, status, quit) and quits at the end of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static driver for the game: Start sets up the engine, Execute turns each command line into
/// engine steps or simulated NGUI input, and Status prints values read from the objects Scenes kept
/// while building Game.
/// </summary>
public static class Program
{
	/// <summary>
	/// Options are read before Start because Scenes reads Record, RecordName and Log while building
	/// the Game scene; an unknown option returns 2 before anything starts, and a normal end returns
	/// 0.
	/// </summary>
	public static int Main(string[] args)
	{
		string data = "data";
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--data": data = args[++i]; break;
				// --record and --replay share RecordName and differ only in Record, so if both are
				// given the later one decides.
				case "--record": Scenes.RecordName = args[++i]; Scenes.Record = true; break;
				case "--replay": Scenes.RecordName = args[++i]; Scenes.Record = false; break;
				case "--log": Scenes.Log = true; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Start(data);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Execute(line);
		// QuitRequested is checked before each read, so once a command quits the engine the rest
		// of the input stays unread; at end of input the engine is told to quit unless a command
		// already did.
		if (!Engine.QuitRequested) Engine.Quit();
		return 0;
	}

	/// <summary>The engine's start: the data folder, the fixed step, the scenes, then Splash.</summary>
	public static void Start(string data, string scene = "Splash")
	{
		Engine.Reset();
		TimeExtension.isPaused = false;
		Directory.CreateDirectory(data);
		// The folder is created first and then stored as an absolute path, so later changes of
		// working directory do not move it.
		Application.persistentDataPath = Path.GetFullPath(data);
		Time.fixedDeltaTime = TimeExtension.gameDeltaFixed;
		// Registration must come before LoadScene, which finds the scene by the name
		// Scenes.Register gave it.
		Scenes.Register();
		Engine.LoadScene(scene);
	}

	public static void Execute(string line)
	{
		// Runs of spaces collapse, so "click  Upgrade   Armor" gives the words click, Upgrade and
		// Armor, and rest becomes "Upgrade Armor"; blank lines and lines whose first word starts
		// with # do nothing.
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "run":
				// Steps the engine N times but stops early once a step requests quit; an N of zero
				// or less steps nothing.
				for (int n = int.Parse(w[1]); n > 0 && !Engine.QuitRequested; n--) Engine.Step();
				break;
			case "touch": Input.Press(Number(w[1]), Number(w[2])); break;
			case "release": Input.Release(); break;
			// The word must spell a KeyCode member exactly, since Enum.Parse is case-sensitive
			// here.
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
			case "click": Click(rest); break;
			// The last word is the value and the words between the command and it form the name:
			// "slide VolumeSFX 0.5" sets VolumeSFX to 0.5.
			case "slide": Slide(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Number(w[w.Length - 1])); break;
			case "status": Status(); break;
			case "quit": Engine.Quit(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>NGUI's click: only on an active object whose collider is enabled and that the
	/// screen shows.</summary>
	static void Click(string name)
	{
		// While an interstitial is up, the name Ad clicks the ad and nothing in the scene.
		if (name == "Ad" && GoogleMobileAd.IsInterstitialShown)
		{
			GoogleMobileAd.ClickInterstitial();
			return;
		}
		// GameObject.Find returns only active objects, so a hidden object is reported as not
		// clickable.
		GameObject go = GameObject.Find(name);
		BoxCollider collider = go != null ? go.GetComponent<BoxCollider>() : null;
		if (collider == null || !collider.enabled || !Shown(go))
		{
			Console.WriteLine("cannot click " + name);
			return;
		}
		// The current button and toggle are set only around the SendMessage, so OnClick handlers
		// that read them see the clicked object, and they are cleared afterwards.
		UIButton.current = go.GetComponent<UIButton>();
		UIToggle.current = go.GetComponent<UIToggle>();
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UIButton.current = null;
		UIToggle.current = null;
	}

	static void Slide(string name, float value)
	{
		// Unlike Click, no collider is needed, and a UISlider is found as well because NGUI
		// derives it from UIProgressBar.
		GameObject go = GameObject.Find(name);
		UIProgressBar bar = go != null ? go.GetComponent<UIProgressBar>() : null;
		if (bar == null || !Shown(go)) Console.WriteLine("cannot slide " + name);
		else bar.value = value;
	}

	/// <summary>
	/// Up to two decimals with trailing zeros dropped: 3.14159 prints 3.14 and 2.0 prints 2.
	/// </summary>
	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
	static void Line(string name, object value) { Console.WriteLine(name + ": " + value); }

	/// <summary>What the screen would show, one "name: value" line each.</summary>
	static void Status()
	{
		StateController state = StateController.Instance;
		UpdateGUI gui = Scenes.Gui;
		// Until the Game scene is built there is no StateController or UpdateGUI, so only the
		// state line is printed.
		if (state == null || gui == null)
		{
			Line("state", "splash");
			return;
		}
		Line("state", state.GetCurrentState());
		Line("paused", TimeExtension.isPaused);
		// Title and Storyboard count only with an effective alpha above 0. HUD, Tutorial and End
		// count when active. IGM counts once its menu tween has moved off its start.
		string[] shown = {
			Visible(gui.Title.gameObject) ? "Title" : null,
			gui.HUD.gameObject.activeInHierarchy ? "HUD" : null,
			gui.IGM.tweenFactor > 0f ? "IGM" : null,
			gui.Tutorial.gameObject.activeInHierarchy ? "Tutorial" : null,
			Visible(gui.Storyboard.gameObject) ? "Storyboard" : null,
			gui.End.gameObject.activeInHierarchy ? "End" : null };
		Line("shown", string.Join(" ", shown.Where(s => s != null)));
		Line("story", gui.StoryboardText.text);
		Line("tutorial", Scenes.TutorialText.text);
		Line("level label", gui.OSDCurrentLevel.text + " / " + gui.MenuCurrentLevel.text);
		Line("xp label", gui.MenuCurrentXP.text);
		Line("xp bar", F(gui.BarXP.value));
		GameObject p = GameObject.FindGameObjectWithTag("Player");
		ActorController player = p.GetComponent<ActorController>();
		Vector3 pos = player.GetPosition();
		Line("player", F(pos.x) + " " + F(pos.y));
		Line("heading", F(player.GetRotation()));
		int max = player.GetHealthComponent().MaxHealth.Value;
		Line("health", player.GetHealthComponent().Health + "/" + max);
		Line("ghost", player.IsGhost);
		Line("controllable", player.IsControllable);
		Line("enemies", AIController.Instance.iEnemyCount);
		LevelDescription level = GameController.Instance.GetLevel();
		PlayerStats stats = PlayerStats.Instance;
		Line("level", (level != null ? level.name : "none") + " difficulty " + F(stats.GetDifficultyLevel()));
		// Integer quarter of MaxLevel: with the 100 that Scenes sets it is 25, so an armor level
		// of 0.4 prints as 10.
		int quarter = stats.MaxLevel / 4;
		Line("stats", "xp " + stats.Xp.Value + " level " + stats.Level.Value + " points " + stats.AssignedXpPoints
			+ " armor " + Mathf.RoundToInt(stats.get_armor_level() * quarter) + " agility " + Mathf.RoundToInt(stats.get_agility_level() * quarter)
			+ " firepower " + Mathf.RoundToInt(stats.get_firepower_level() * quarter) + " speed " + Mathf.RoundToInt(stats.get_speed_level() * quarter));
		Vector3 cam = Camera.main.transform.position;
		Line("camera", F(cam.x) + " " + F(cam.y));
		Line("scenery", F(EnviromentController.Instance.LeftBoundary) + " " + F(EnviromentController.Instance.RightBoundary));
		Line("projectiles", UnityEngine.Object.FindObjectsOfType<WeaponProjectile>().Length);
		Line("arrows", UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Arrow(Clone)"));
		// Found by path, so the names ScrollerFollowCamera and AudioController given in Scenes
		// must stay as they are.
		Line("music volume", F(GameObject.Find("ScrollerFollowCamera/AudioController").GetComponent<AudioController>().Volume));
		Line("sfx volume", F(Scenes.PlayerWeapon.GetComponent<AudioSource>().volume));
		Line("control scheme", InputController.Instance.ControllScheme);
		Line("pause sprite", gui.PauseButton.spriteName);
		Line("ad shown", GoogleMobileAd.IsInterstitialShown);
		Transform sign = Scenes.BonusSign.transform;
		Line("sign", Scenes.BonusSign.activeInHierarchy ? F(sign.position.x) + " " + F(sign.position.y) + " " + F(sign.eulerAngles.z) : "hidden");
		Objective[] goals = UnityEngine.Object.FindObjectsOfType<Objective>();
		Line("objectives", goals.Count(o => o.Done) + "/" + goals.Length + " done");
		OnTapMenuButton tabs = UnityEngine.Object.FindObjectOfType<OnTapMenuButton>();
		// The tab whose sprite has the greater depth is named; Scenes gives Tab Two depth 6 and
		// Tab Three depth 4, so Tab Two is named at the start.
		Line("tab", (tabs.ButtonTwo.depth > tabs.ButtonThree.depth ? tabs.ButtonTwo : tabs.ButtonThree).name);
	}

	/// <summary>Active, with an effective alpha above 0: its own UIWidget's alpha times that of
	/// each UIWidget above it.</summary>
	static bool Visible(GameObject g)
	{
		float alpha = 1f;
		// Walks from the object itself up to its root, multiplying in each UIWidget's alpha.
		// Levels without one count as 1, so a widget at 0.5 under a parent at 0.4 gives 0.2, and
		// any 0 on the way hides it.
		for (Transform t = g.transform; t != null; t = t.parent)
		{
			UIWidget w = t.GetComponent<UIWidget>();
			if (w != null) alpha *= w.alpha;
		}
		return g.activeInHierarchy && alpha > 0f;
	}

	/// <summary>What NGUI's camera can hit: visible and inside the screen, a UI object in the UI's
	/// own pixel coordinates (its root at the screen's centre), a scene object through the main camera.</summary>
	static bool Shown(GameObject g)
	{
		Transform root = g.transform.root;
		// Under a root tagged UI, the offset from the root plus half the screen is taken as
		// pixels. A button at the menu's origin, built 480 below the root, gives y -240 on a
		// 480-pixel-high screen, so it cannot be clicked until the tween lifts the menu.
		Vector3 p = root.tag == "UI" ? g.transform.position - root.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0)
			: Camera.main.WorldToScreenPoint(g.transform.position);
		return Visible(g) && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}
}
