/*
 * Starts the host's Runner as a test fixture, pointing it at a preferences file through the
 * PREFS_FILE environment variable and capturing its output. A second Game given another's
 * PrefsFile sees the same saves, and only the Game that made the file deletes it. Screen width,
 * the variable and the Engine's frame state belong to the whole process, so parallel test runs are
 * switched off.
 */
using System;
using System.IO;
using Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>The program as the host starts it, with its own preferences file and captured output.</summary>
	public sealed class Game : IDisposable
	{
		public readonly StringWriter Output = new StringWriter();
		public readonly Runner Runner;
		readonly string prefs;
		readonly bool ownPrefs;

		public Game(string prefsFile = null, int screenWidth = 1024)
		{
			ownPrefs = prefsFile == null;
			// A new GUID per Game keeps each test's saves apart.
			prefs = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
			Environment.SetEnvironmentVariable("PREFS_FILE", prefs);
			Screen.width = screenWidth;
			Runner = new Runner(Output);
			Runner.Start();
		}

		public string PrefsFile { get { return prefs; } }

		public Game Run(params string[] commands)
		{
			foreach (string c in commands) Runner.Run(c);
			return this;
		}

		/// <summary>Runs frames until the level is loaded; the seconds it took, or -1 past the limit.</summary>
		public float WaitForLevel(object level, float limit)
		{
			// Elapsed time is frames stepped times FrameTime; with 120 frames at 1/60 s that gives
			// 2 s.
			int start = Engine.FrameCount;
			while (!level.Equals(Engine.LoadedLevel) && (Engine.FrameCount - start) * Engine.FrameTime < limit) Engine.Step();
			return level.Equals(Engine.LoadedLevel) ? (Engine.FrameCount - start) * Engine.FrameTime : -1f;
		}

		/// <summary>
		/// Looked up on each call, so after Runner.Start it returns the Database the scene holds
		/// now.
		/// </summary>
		public Database DB { get { return (Database)GameObject.Find("**DATABASE").GetComponent("Database"); } }

		public string Text { get { return Output.ToString(); } }

		public void Dispose()
		{
			Screen.width = 1024;
			Environment.SetEnvironmentVariable("PREFS_FILE", null);
			if (ownPrefs) File.Delete(prefs);
		}
	}
}
