/*
 * Scene-wide debug logger. Static assert and log calls go through the Instance set in Awake, and
 * they write to a per-session text file when IsActive is set. A failed assertion logs an error,
 * writes the call stack to the file and pauses the editor.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class dbg : MonoBehaviour
{
	public static dbg Instance { get; private set; }

	public bool IsActive;

	private static string SessionId;

	StreamWriter m_write_file;
	
	void Awake()
	{
		// Instance is set only when the component starts enabled, and the static helpers use it
		// without a null check.
		if(enabled)
			Instance = this;

		if(IsActive)
		{
			m_write_file = InputController.CreateTextWriter("l_"+ GetSessionId() +".txt");
		}
		else
		{
			m_write_file = null;
			// Disabling the component stops FixedUpdate, whose only job is flushing the file.
			enabled = false;
		}
	}

	void FixedUpdate()
	{
		if(m_write_file != null)
		{
			m_write_file.Flush();
		}
	}

	void AssertionFailed(string msg)
	{
		Debug.LogError(msg);
		if(m_write_file != null)
		{
			m_write_file.WriteLine("[assert failed]:"+msg);
			StackTrace stack_trace = new StackTrace();
			for (int i=0; i < stack_trace.FrameCount; i++)
			{
				string filename = stack_trace.GetFrame(i).GetFileName();
				if (filename == null || filename.Length == 0)
				{
					filename = "Unknown";
				}
				m_write_file.WriteLine("\t("+i.ToString()+")["+filename+"]:" + stack_trace.GetFrame(i).GetMethod());  
			}

			m_write_file.Flush();
		}


		Debug.Break();
	}

	public void OnApplicationQuit()
	{
		if(m_write_file != null)
		{
			m_write_file.Close();
			m_write_file = null;
		}
	}
	
	public void LogInfo(string s)
	{
		if(m_write_file != null)
		{
			m_write_file.WriteLine(s);
		}
	}

	public static void log(string s)
	{
		Instance.LogInfo(s);
	}

	public static bool assert(bool exp)
	{
		if(!exp)
		{
			Instance.AssertionFailed("Assertion Failed!");
			// Returns true on failure, so callers can write if(dbg.assert(...)) return;.
			return true;
		}
		return false;
	}

	public static bool assert(bool exp, string m)
	{
		if(!exp)
		{
			Instance.AssertionFailed(m);
			return true;
		}
		return false;
	}

	public static bool assert<T>(bool exp, string m, T arg0)
	{
		if(!exp)
		{
			Instance.AssertionFailed(m + arg0.ToString());
			return true;
		}
		return false;
	}

	public static string GetSessionId()
	{
		// Built once per run from the current date and time, with slashes, spaces and colons
		// replaced or removed so the id can go into a file name.
		if(SessionId == null || SessionId.Length==0)
		{
			string ret = DateTime.Now.ToShortDateString()+"_" + DateTime.Now.ToLongTimeString() ;
			ret = ret.Replace("/","_");
			ret = ret.Replace(" ",string.Empty);
			SessionId = ret.Replace(":","_");
		}

		return SessionId;
	}
}
