// Stand-in for the analytics service: each event hit is written as one console line.
using System;

public static class AnalyticsManager
{
	public static void sendEventHit(string category, string action) { Hit(category + " " + action); }
	public static void sendEventHit(string category, string action, string label) { Hit(category + " " + action + " " + label); }
	public static void sendEventHit(string category, string action, string label, long value) { Hit(category + " " + action + " " + label + " " + value); }
	static void Hit(string line) { Console.WriteLine("[analytics] " + line); }
}
