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
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's chat reader connects to the local chat server and gets a typed line.</summary>
	public class TwitchTests
	{
		static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static void RunUntil(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				EngineHost.RunFrame();
				Thread.Sleep(10);
			}
			Assert.True(done());
		}

		[Fact]
		public void TypedChatLineReachesTheReaderAsAChannelMessage()
		{
			EngineHost.Reset();
			EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
			int port = FreePort();
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TwitchChat.dll"));
			info.ArgumentList.Add(port.ToString());
			using (Process server = Process.Start(info))
			{
				try
				{
					ConcurrentQueue<string> said = new ConcurrentQueue<string>();
					server.OutputDataReceived += (s, e) => { if (e.Data != null) said.Enqueue(e.Data); };
					server.BeginOutputReadLine();
					RunUntil(() => said.Any(l => l.StartsWith("chat server on")));
					Platform.CreateInstance();
					RunUntil(() => Platform.instance.IsReady);

					TwitchCanvas canvas = new GameObject("TwitchCanvas", typeof(RectTransform)).AddComponent<TwitchCanvas>();
					canvas.listPivot = canvas.topLeft = canvas.topRight = canvas.bottomLeft = canvas.bottomRight = canvas.GetComponent<RectTransform>();
					canvas.linePrefab = new GameObject("TwitchLine", typeof(RectTransform));
					canvas.linePrefab.AddComponent<Text>();
					new GameObject("MessageInterpreter").AddComponent<MessageInterpreter>();
					TwitchReader reader = new GameObject("TwitchReader").AddComponent<TwitchReader>();
					reader.twitchCanvas = canvas;
					EngineHost.RunFrames(2);

					TwitchReader.channel = "Arena";
					TwitchIrc.Instance.Port = port;
					reader.Connect();
					RunUntil(() => TwitchIrc.Instance.IsConnected);
					RunUntil(() => said.Any(l => l.EndsWith("joined #arena")));

					server.StandardInput.WriteLine("alice: hello arena");
					RunUntil(() => canvas.GetComponentsInChildren<Text>().Any(t => t.text == "alice: hello arena"));
				}
				finally
				{
					server.Kill();
				}
			}
		}
	}
}
