using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>The example's Game scene run in this process, so a test can look at the objects the
/// screen would show; the console lines the game prints, errors too, are kept in Output.</summary>
public sealed class InGame : IDisposable
{
	readonly TextWriter m_console = Console.Out, m_errors = Console.Error;
	public readonly StringWriter Output = new StringWriter();
	public readonly string Data;

	/// <summary>Starts Game with the given saved progress (pairs of key and value).</summary>
	public InGame(params object[] prefs) : this(GameRun.NewDataFolder(), prefs) { }

	public InGame(string data, object[] prefs)
	{
		Console.SetOut(Output);
		Console.SetError(Output);
		Data = data;
		Application.persistentDataPath = Data;
		PlayerPrefs.Unload();
		for (int i = 0; i < prefs.Length; i += 2)
		{
			if (prefs[i + 1] is int) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
			else PlayerPrefs.SetFloat((string)prefs[i], Convert.ToSingle(prefs[i + 1]));
		}
		PlayerPrefs.Save();
		Program.Start(Data, "Game");
	}

	public void Do(string script)
	{
		foreach (string command in script.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries)) Program.Execute(command);
	}

	/// <summary>Steps frames until the condition holds; false if it never did.</summary>
	public bool RunUntil(Func<bool> condition, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			if (condition()) return true;
			Engine.Step();
		}
		return condition();
	}

	public PlayerActorController Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerActorController>(); } }
	public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }
	public static int Count(string name) { return All<GameObject>().Count(g => g.name == name); }

	public void Dispose() { Console.SetOut(m_console); Console.SetError(m_errors); }
}
