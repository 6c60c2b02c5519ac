using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests that drive the game as host/ does: fresh PlayerPrefs and saved games in a temp folder,
	/// the engine reset, random choices seeded, the data of Assets/Resources or of the test's own folder.
	/// </summary>
	public abstract class HostTest : IDisposable
	{
		protected readonly string m_root = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid());

		protected HostTest(string resourcesRoot = null)
		{
			Directory.CreateDirectory(m_root);
			Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", Path.Combine(m_root, "prefs.json"));
			Environment.SetEnvironmentVariable("GPGS_SAVES_PATH", Path.Combine(m_root, "saves"));
			EngineHost.Reset();
			EngineHost.ResourcesRoot = resourcesRoot;
			// The level's random block choices are the same at every run of a test.
			UnityEngine.Random.InitState(1);
		}

		public void Dispose()
		{
			EngineHost.Reset();
			EngineHost.ResourcesRoot = null;
			Directory.Delete(m_root, true);
		}

		/// <summary>
		/// The tests' own data folder, tests/Game.Tests/Data.
		/// </summary>
		protected static string TestData([CallerFilePath] string file = "")
		{
			return Path.Combine(Path.GetDirectoryName(file), "Data");
		}

		/// <summary>
		/// Runs host commands and returns what they printed, the game's logs included; nothing may throw.
		/// </summary>
		protected static string Run(params string[] lines)
		{
			string output = Capture(() =>
			{
				foreach (string line in lines)
				{
					HostCommands.Run(line, Console.Out);
				}
			});
			Assert.DoesNotContain("Exception", output);
			return output;
		}

		/// <summary>
		/// What the action printed.
		/// </summary>
		protected static string Capture(Action action)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		/// <summary>
		/// Starts as a phone does and closes the first day's daily rewards popup.
		/// </summary>
		protected static void StartToHome()
		{
			HostCommands.Start();
			Run("wait 5", "click CloseRewardButton");
		}
	}
}
