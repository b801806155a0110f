using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Runs the start in its own process (the game's statics live for the process) with the given
	/// standard input, and returns what it printed.
	/// </summary>
	public static class StartRunner
	{
		public static string NewDataDir()
		{
			return Path.Combine(Path.GetTempPath(), "game-start-" + Path.GetRandomFileName());
		}

		/// <summary>
		/// The start runs with StartupHook: the game's random numbers seeded alike in every run, and
		/// the lines of its script taken besides the start's commands. What it printed as errors goes
		/// to errors, when given.
		/// </summary>
		public static string Run(string dataDir, string input, StringBuilder errors = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
			info.ArgumentList.Add("--data");
			info.ArgumentList.Add(dataDir);
			info.Environment["DOTNET_STARTUP_HOOKS"] = typeof(StartRunner).Assembly.Location;
			using (Process process = Process.Start(info))
			{
				process.ErrorDataReceived += (s, e) => { if (errors != null && e.Data != null) errors.AppendLine(e.Data); };
				process.BeginErrorReadLine();
				process.StandardInput.Write(input);
				process.StandardInput.Close();
				// A start that hangs is stopped after ten minutes and fails the test.
				Task<string> output = process.StandardOutput.ReadToEndAsync();
				bool exited = process.WaitForExit(600000);
				if (!exited) { process.Kill(true); }
				Assert.True(exited);
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				return output.Result;
			}
		}
	}
}
