/*
 * Drives the game from text commands. Start resets the Engine and sends its log and errors to the
 * output. It prints a [scene N] marker whenever a scene is built, registers the placeholders and
 * loads scene 0, so it has to run before any command. RunAll feeds lines to Run until the input
 * ends or the engine asks to quit, then finishes with Quit. Each command advances time by whole
 * engine steps, and tap, touch and drag aim at a named object through Camera.main.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>Starts the game at scene 0 and runs the input commands: wait, tap, touch, drag, key, type, background, foreground, state.</summary>
	public sealed class Runner
	{
		readonly TextWriter output;

		public Runner(TextWriter output)
		{
			this.output = output;
		}

		public void Start()
		{
			// The log, error and scene hooks are set before Prefabs.Register and LoadNow(0), so
			// the first scene's build is reported too.
			Engine.Reset();
			Engine.Log = output.WriteLine;
			Engine.Error = e => output.WriteLine("error: " + e);
			Engine.SceneBuilder = level =>
			{
				output.WriteLine("[scene " + level + "]");
				return Scenes.Build(level);
			};
			Prefabs.Register();
			Engine.LoadNow(0);
		}

		public bool Quitting { get { return Engine.QuitRequested; } }

		/// <summary>Runs every command of the input, then quits.</summary>
		public void RunAll(TextReader input)
		{
			string line;
			while (!Quitting && (line = input.ReadLine()) != null) Run(line);
			Quit();
		}

		public void Quit()
		{
			Engine.Quit();
			output.WriteLine("[quit]");
		}

		public void Run(string line)
		{
			// The line splits at its first run of spaces into at most two words, so "drag a b"
			// gives the command "drag" and the argument "a b". Blank lines and lines starting with
			// # do nothing.
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			string arg = words.Length > 1 ? words[1].Trim() : "";
			// Only ArgumentException is caught and printed, such as the ones ScreenPoint throws;
			// any other exception leaves Run.
			try { Command(words[0], arg, line); }
			catch (ArgumentException e) { output.WriteLine(e.Message); }
		}

		void Command(string command, string arg, string line)
		{
			switch (command)
			{
				case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "tap": Tap(arg); break;
				case "touch": Touch(arg); break;
				case "drag":
					// The two names are split on one space, and each may carry its own #N.
					string[] ends = arg.Split(' ');
					Drag(ends[0], ends[1]);
					break;
				case "key": Input.PressKey(arg); Frame(); break;
				case "type":
					// The typed text gets one step before the keyboard closes and another after.
					iPhoneKeyboard.Type(arg);
					Frame();
					iPhoneKeyboard.Close();
					Frame();
					break;
				case "background": case "foreground": Engine.Pause(command == "background"); break;
				case "state": PrintState(); break;
				default: output.WriteLine("unknown command: " + line); break;
			}
		}

		void Frame()
		{
			// Once the engine has asked to quit, no more steps run.
			if (!Quitting) Engine.Step();
		}

		public void Wait(float seconds)
		{
			// Seconds become a rounded frame count; for instance, if FrameTime were 0.02, wait 0.5
			// would step 25 times.
			int frames = (int)Math.Round(seconds / Engine.FrameTime);
			for (int i = 0; i < frames && !Quitting; i++) Frame();
		}

		/// <summary>The screen point, through the scene's camera, of the first object of the name that lies on the screen; NAME#N names the N-th.</summary>
		Vector3 ScreenPoint(string arg)
		{
			string[] parts = arg.Split('#');
			// "hero#2" picks the second on-screen object named hero, in LiveObjects order; without
			// #, the first.
			int n = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
			GameObject[] named = Engine.LiveObjects().Where(go => go.name == parts[0]).ToArray();
			if (named.Length == 0) throw new ArgumentException("no object named " + parts[0]);
			Vector3[] onScreen = named.Select(go => Camera.main.WorldToScreenPoint(go.transform.position))
				.Where(p => p.z > 0f && p.x >= 0f && p.x < Screen.width && p.y >= 0f && p.y < Screen.height).ToArray();
			if (onScreen.Length < n) throw new ArgumentException(arg + " is not on the screen");
			return new Vector3(onScreen[n - 1].x, onScreen[n - 1].y, 0f);
		}

		public void Tap(string name)
		{
			// The button is down for one step and up for the next.
			Input.mousePosition = ScreenPoint(name);
			Input.SetMouseButton(0, true);
			Frame();
			Input.SetMouseButton(0, false);
			Frame();
		}

		public void Touch(string name)
		{
			Vector3 p = ScreenPoint(name);
			Input.mousePosition = p;
			Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = new Vector2(p.x, p.y) });
			Frame();
			// SetTouches with no arguments clears the touch for the second step.
			Input.SetTouches();
			Frame();
		}

		public void Drag(string from, string to)
		{
			Vector3 a = ScreenPoint(from), b = ScreenPoint(to);
			Input.mousePosition = a;
			Input.SetMouseButton(0, true);
			Frame();
			// After the press, ten steps move the pointer in tenths from a to b, so the release
			// happens at b. A drag takes twelve steps in all.
			const int steps = 10;
			for (int i = 1; i <= steps; i++)
			{
				Input.mousePosition = Vector3.Lerp(a, b, i / (float)steps);
				Frame();
			}
			Input.SetMouseButton(0, false);
			Frame();
		}

		/// <summary>Prints the Database's save state (its tables of items, classes and levels left out).</summary>
		public void PrintState()
		{
			GameObject go = GameObject.Find("**DATABASE");
			if (go == null) { output.WriteLine("no database"); return; }
			Database db = (Database)go.GetComponent("Database");
			string[] tables = { "itemDB", "powerDB", "levelDB", "lootTables", "XPtable", "partyDB" };
			// Prints only the public instance fields declared on Database itself, minus the six
			// tables.
			foreach (FieldInfo f in typeof(Database).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (!tables.Contains(f.Name)) output.WriteLine(f.Name + " = " + Show(f.GetValue(db)));
			for (int i = 0; i < db.partyDB.Length; i++)
			{
				Player p = db.partyDB[i];
				// Only recruited party members are printed.
				if (p.recruited)
					output.WriteLine("partyDB[" + i + "] = " + p.playerName + " class " + p.characterClass + " level " + p.level + " XP " + p.XP +
						" gear " + Show(p.gear) + " abilities " + Show(p.abilities) + " passives " + Show(p.passives));
			}
		}

		static string Show(object value)
		{
			// Arrays print recursively in brackets, and floats print with at most two decimals
			// (2.0 as 2, 1.25 as 1.25). null prints as null.
			if (value is Array) return "[" + string.Join(",", ((Array)value).Cast<object>().Select(Show)) + "]";
			if (value is float) return ((float)value).ToString("0.##", CultureInfo.InvariantCulture);
			return value == null ? "null" : value.ToString();
		}
	}
}
