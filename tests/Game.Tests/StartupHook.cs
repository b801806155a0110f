using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test code run inside each start that StartRunner launches (as a .NET startup hook): it seeds the
/// game's random numbers alike in every run, so a run's track and drivers are the same each time, and
/// it reads the start's standard input and acts on a few lines of its own between the start's
/// commands, on the game's thread, passing every other line on to the start.
///   chat CHANNEL          starts the local chat server, switches chat on and joins CHANNEL
///   say VIEWER: TEXT      a viewer says TEXT; frames run until the line is on the chat panel
///   expect TEXT           frames run until the chat server has printed a line holding TEXT
///   set ROW = OPTION      selects OPTION for everyone in the modifier row named ROW
///   away N                sets the row of the running vote's choice N to another option and
///                         prints "choice N: ROW = OPTION", the choice's own option
///   choice N              prints "choice N: ROW = OPTION", the row's option now (first player)
///   land NAME             frames run until the first player's car stands on the object named NAME
///   trailers              prints "trailers N at Y" for each car, N its trailers hitched in a chain behind it,
///                         Y its height in whole metres
///   cars                  prints "car P speed S at Y laps L" for each car, P its player number, S its speed in
///                         whole metres a second, Y its height in whole metres, L its laps this round
/// </summary>
internal class StartupHook
{
	public static void Initialize()
	{
		UnityEngine.Random.InitState(1);
		Console.SetIn(new StartScript(Console.In));
	}

	class StartScript : TextReader
	{
		readonly TextReader input;
		Process server;
		readonly ConcurrentQueue<string> said = new ConcurrentQueue<string>();

		public StartScript(TextReader input)
		{
			this.input = input;
		}

		public override string ReadLine()
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', 2);
				string rest = words.Length > 1 ? words[1] : string.Empty;
				switch (words[0])
				{
					case "chat": Chat(rest); break;
					case "say":
						server.StandardInput.WriteLine(rest);
						RunUntil(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == rest));
						break;
					case "expect": RunUntil(() => said.Any(l => l.Contains(rest))); break;
					case "set":
						string[] parts = rest.Split(" = ");
						GameModifierRow row = Row(parts[0]);
						row.SetSelectionsToModifier(row.modifiers.First(m => (string)m.info.name == parts[1]));
						break;
					case "away":
						GameModifier choice = Choice(rest);
						choice.row.SetSelectionsToModifier(choice.row.modifiers.First(m => m != choice));
						Console.WriteLine("choice " + rest + ": " + choice.row._GoName + " = " + (string)choice.info.name);
						break;
					case "choice":
						GameModifierRow chosen = Choice(rest).row;
						Console.WriteLine("choice " + rest + ": " + chosen._GoName + " = " + (string)chosen.GetSelectedModifier<GameModifier>(0).info.name);
						break;
					case "land":
						VehicleController first = UnityEngine.Object.FindObjectsOfType<VehicleController>().First(v => v.player.playerNumber == 0);
						RunUntil(() => first.isGrounded && first.aboveTrack && first.downHit.collider.name == rest);
						break;
					case "trailers":
						foreach (TrailerSpawner car in UnityEngine.Object.FindObjectsOfType<TrailerSpawner>())
						{
							Console.WriteLine("trailers " + Enumerable.Range(0, car.Count).Count(i => car[i].GetComponent<Joint>().connectedBody == (i == 0 ? car.GetComponent<Rigidbody>() : car[i - 1].rigidbody))
								+ " at " + (int)Math.Round(car.transform.position.y));
						}
						break;
					case "cars":
						foreach (VehicleController car in UnityEngine.Object.FindObjectsOfType<VehicleController>())
						{
							Console.WriteLine("car " + car.player.playerNumber + " speed " + (int)Math.Round(car.rigidbody.velocity.magnitude) + " at " + (int)Math.Round(car.transform.position.y) + " laps " + car.player.statistics.laps.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
						}
						break;
					case "camera": Console.WriteLine("camera at " + UnitySingleton<PhotoModeCamera>.instance.transform.position); break;
					default: return line;
				}
			}
			if (server != null)
			{
				server.Kill();
			}
			return null;
		}

		static GameModifier Choice(string number)
		{
			return UnitySingleton<VotingCanvas>.instance.items[int.Parse(number) - 1].modifier;
		}

		static GameModifierRow Row(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<GameModifierRow>(true).First(r => r._GoName == name);
		}

		void Chat(string channel)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TwitchChat.dll"));
			info.ArgumentList.Add(port.ToString());
			info.Environment.Remove("DOTNET_STARTUP_HOOKS");
			server = Process.Start(info);
			server.OutputDataReceived += (s, e) => { if (e.Data != null) { said.Enqueue(e.Data); Console.WriteLine(e.Data); } };
			server.BeginOutputReadLine();
			RunUntil(() => said.Any(l => l.StartsWith("chat server on")));

			Globals.twitchEnabled = true;
			TwitchReader.channel = channel;
			TwitchIrc.Instance.Port = port;
			UnitySingleton<TwitchReader>.instance.Connect();
			RunUntil(() => said.Any(l => l.EndsWith("joined #" + channel)));
		}

		static void RunUntil(Func<bool> done)
		{
			for (int i = 0; i < 1000 && !done(); i++)
			{
				EngineHost.RunFrame();
				Thread.Sleep(10);
			}
			if (!done())
			{
				throw new TimeoutException("the start script waited in vain");
			}
		}
	}
}
