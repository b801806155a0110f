// Stand-in for Twitch chat: a small IRC server on 127.0.0.1 (port from the first argument, default 6667); each stdin line "viewer: text" is sent as a PRIVMSG from that viewer to every joined channel, and each PRIVMSG a client sends is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
	const string Host = "chat.local";

	class Client
	{
		public StreamWriter writer;
		public string nick;
		public bool user;
		public readonly List<string> channels = new List<string>();
	}

	static readonly List<Client> clients = new List<Client>();

	static int Main(string[] args)
	{
		int port = 6667;
		if (args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: TwitchChat [port]");
			return 1;
		}
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("chat server on 127.0.0.1:" + port + "; type \"viewer: text\" lines");
		new Thread(() => Accept(listener)) { IsBackground = true }.Start();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			int colon = line.IndexOf(':');
			string viewer = colon > 0 ? line.Substring(0, colon).Trim() : "viewer";
			string text = colon > 0 ? line.Substring(colon + 1).Trim() : line.Trim();
			if (viewer.Length == 0 || viewer.Contains(" ") || text.Length == 0)
			{
				continue;
			}
			lock (clients)
			{
				foreach (var client in clients)
				{
					foreach (var channel in client.channels)
					{
						Send(client, ":" + viewer + "!" + viewer + "@" + viewer + "." + Host + " PRIVMSG " + channel + " :" + text);
					}
				}
			}
		}
		listener.Stop();
		return 0;
	}

	static void Accept(TcpListener listener)
	{
		try
		{
			while (true)
			{
				var tcp = listener.AcceptTcpClient();
				new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
			}
		}
		catch (SocketException)
		{
		}
	}

	static void Serve(TcpClient tcp)
	{
		var stream = tcp.GetStream();
		var client = new Client { writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true } };
		var reader = new StreamReader(stream, new UTF8Encoding(false));
		lock (clients)
		{
			clients.Add(client);
		}
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				var parts = line.Split(' ', 2);
				string command = parts[0].ToUpperInvariant();
				string argument = parts.Length > 1 ? parts[1] : string.Empty;
				switch (command)
				{
					case "NICK":
					case "USER":
						bool welcomed = client.nick != null && client.user;
						if (command == "NICK")
						{
							client.nick = argument.TrimStart(':');
						}
						else
						{
							client.user = true;
						}
						if (!welcomed && client.nick != null && client.user)
						{
							Send(client, ":" + Host + " 001 " + client.nick + " :Welcome, " + client.nick);
							Console.WriteLine(client.nick + " logged in");
						}
						break;
					case "JOIN":
						string channel = argument.Split(' ')[0].ToLowerInvariant();
						lock (clients)
						{
							if (!client.channels.Contains(channel))
							{
								client.channels.Add(channel);
							}
						}
						Send(client, ":" + client.nick + "!" + client.nick + "@" + client.nick + "." + Host + " JOIN " + channel);
						Console.WriteLine(client.nick + " joined " + channel);
						break;
					// Sends no reply here, while Twitch echoes the PART back to the client that
					// left.
					case "PART":
						lock (clients)
						{
							client.channels.Remove(argument.Split(' ')[0].ToLowerInvariant());
						}
						break;
					// The message is only printed here and never reaches other connected clients,
					// whereas Twitch delivers a chat message to everyone else in the channel.
					case "PRIVMSG":
						Console.WriteLine(client.nick + " to " + argument);
						break;
					case "PING":
						Send(client, ":" + Host + " PONG " + Host + " " + (argument.StartsWith(":") ? argument : ":" + argument));
						break;
					case "QUIT":
						return;
				}
			}
		}
		catch (IOException)
		{
		}
		finally
		{
			lock (clients)
			{
				clients.Remove(client);
			}
			tcp.Close();
			Console.WriteLine((client.nick ?? "a client") + " left");
		}
	}

	static void Send(Client client, string line)
	{
		try
		{
			lock (client)
			{
				client.writer.WriteLine(line);
			}
		}
		catch (Exception)
		{
		}
	}
}
