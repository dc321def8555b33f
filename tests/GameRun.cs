using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>Runs the example program as its own process, the way a player starts the game, and
/// reads back what its status commands printed.</summary>
public class GameRun
{
	public readonly string Output;
	public readonly string Data;
	public readonly System.Text.StringBuilder Errors = new System.Text.StringBuilder();
	public readonly List<Dictionary<string, string>> Statuses = new List<Dictionary<string, string>>();

	public static string NewDataFolder()
	{
		string d = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	public GameRun(string script, string data = null, params string[] options)
	{
		Data = data ?? NewDataFolder();
		string exe = new Uri(typeof(Program).Assembly.CodeBase).LocalPath;
		var info = new ProcessStartInfo("mono", "\"" + exe + "\" --data \"" + Data + "\" " + string.Join(" ", options))
		{
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Data
		};
		using (Process p = Process.Start(info))
		{
			p.ErrorDataReceived += (s, e) => { lock (Errors) Errors.AppendLine(e.Data); };
			p.BeginErrorReadLine();
			p.StandardInput.Write(script.Replace("; ", "\n") + "\n");
			p.StandardInput.Close();
			Output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(300000)) p.Kill();
		}
		Dictionary<string, string> current = null;
		foreach (string line in Output.Split('\n'))
		{
			int colon = line.IndexOf(": ");
			if (line.StartsWith("state: ")) Statuses.Add(current = new Dictionary<string, string>());
			if (current != null && colon > 0 && !line.StartsWith("[")) current[line.Substring(0, colon)] = line.Substring(colon + 2).Trim();
		}
	}

	public Dictionary<string, string> Last { get { return Statuses.Last(); } }
	/// <summary>The i-th status; when the run printed fewer, fails with what the program wrote.</summary>
	public Dictionary<string, string> this[int i]
	{
		get
		{
			if (i >= Statuses.Count) throw new InvalidOperationException("no status " + i + "; output:\n" + Output + "\nerrors:\n" + Errors);
			return Statuses[i];
		}
	}

	public static float X(Dictionary<string, string> s, string key, int index = 0)
	{
		string[] parts = s[key].Split(' ');
		return float.Parse(parts[index < 0 ? parts.Length + index : index], System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>Commands that reach the first level: start-up, Play, the three tutorial steps and
	/// the story.</summary>
	public const string ToFirstLevel = "run 30; click Play; run 2; click ArrowUp; click ArrowDown; click Target; run 90";
}
