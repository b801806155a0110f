// Stand-in for the TwitchIrc chat component: a plain IRC client over TCP to a chat server on this machine (Server/Port, env TWITCHIRC_SERVER/TWITCHIRC_PORT, default 127.0.0.1:6667).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Irc;
using UnityEngine;

public class TwitchIrc : MonoBehaviour
{
	public const int DefaultPort = 6667;

	static TwitchIrc instance;

	/// <summary>Created on first use, on its own GameObject that survives scene loads.</summary>
	public static TwitchIrc Instance
	{
		get
		{
			if (instance == null)
			{
				var gameObject = new GameObject("TwitchIrc");
				instance = gameObject.AddComponent<TwitchIrc>();
				DontDestroyOnLoad(gameObject);
			}
			return instance;
		}
	}

	public string Server = SettingOr("TWITCHIRC_SERVER", "127.0.0.1");
	public int Port = int.TryParse(Environment.GetEnvironmentVariable("TWITCHIRC_PORT"), out var port) ? port : DefaultPort;

	public string Username;
	public string OauthToken;
	public string Channel;

	public event ChannelMessage OnChannelMessage;
	public event UserJoined OnUserJoined;
	public event UserLeft OnUserLeft;
	public event ServerMessage OnServerMessage;
	public event ExceptionThrown OnExceptionThrown;

	/// <summary>One TCP session; its reader thread fills the queue with lines (or the exception that ended it).</summary>
	class Session
	{
		public TcpClient client;
		public StreamWriter writer;
		public readonly ConcurrentQueue<object> received = new ConcurrentQueue<object>();
		public volatile bool open = true;
	}

	Session session;

	public bool IsConnected
	{
		get { return session != null && session.open; }
	}

	static string SettingOr(string name, string fallback)
	{
		var value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	string ChannelName
	{
		get { return Channel.StartsWith("#") ? Channel : "#" + Channel; }
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>Logs in with PASS/NICK/USER; the channel is joined when the server answers 001.</summary>
	public void Connect()
	{
		if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(OauthToken))
		{
			return;
		}
		Disconnect();
		var s = new Session();
		try
		{
			s.client = new TcpClient();
			s.client.Connect(Server, Port);
			var stream = s.client.GetStream();
			s.writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
			var reader = new StreamReader(stream, new UTF8Encoding(false));
			session = s;
			Send(s, "PASS " + OauthToken);
			Send(s, "NICK " + Username);
			Send(s, "USER " + Username + " 0 * :" + Username);
			new Thread(() => Listen(s, reader)) { IsBackground = true, Name = "TwitchIrc" }.Start();
		}
		catch (Exception e)
		{
			Close(s);
			if (session == s)
			{
				session = null;
			}
			if (OnExceptionThrown != null)
			{
				OnExceptionThrown(e);
			}
		}
	}

	public void Disconnect()
	{
		if (session == null)
		{
			return;
		}
		Close(session);
		session = null;
	}

	/// <summary>Says text in the channel, a PRIVMSG a line (an IRC line holds no line break).</summary>
	public void Message(string text)
	{
		Say(string.Empty, text);
	}

	/// <summary>Whispers text to one user through the chat's "/w user" command, a line at a time.</summary>
	public void Whisper(string user, string text)
	{
		Say("/w " + user + " ", text);
	}

	void Say(string prefix, string text)
	{
		var s = session;
		if (s == null || !s.open)
		{
			return;
		}
		foreach (var line in text.Split('\n'))
		{
			if (line.Trim().Length > 0)
			{
				Send(s, "PRIVMSG " + ChannelName + " :" + prefix + line);
			}
		}
	}

	static void Close(Session s)
	{
		s.open = false;
		if (s.client != null)
		{
			s.client.Close();
		}
	}

	/// <summary>A failed write ends the session; the exception is raised in the next Update.</summary>
	static void Send(Session s, string line)
	{
		try
		{
			lock (s)
			{
				s.writer.WriteLine(line);
			}
		}
		catch (Exception e)
		{
			if (s.open)
			{
				s.received.Enqueue(e);
			}
			Close(s);
		}
	}

	/// <summary>Reader thread: answers PING itself, queues every other line for Update.</summary>
	static void Listen(Session s, StreamReader reader)
	{
		try
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith("PING"))
				{
					Send(s, "PONG" + line.Substring(4));
				}
				else
				{
					s.received.Enqueue(line);
				}
			}
		}
		catch (Exception e)
		{
			if (s.open)
			{
				s.received.Enqueue(e);
			}
		}
		s.open = false;
	}

	/// <summary>Raises the events for the lines received since the last frame, on the main thread.</summary>
	void Update()
	{
		var s = session;
		if (s == null)
		{
			return;
		}
		object item;
		while (session == s && s.received.TryDequeue(out item))
		{
			var exception = item as Exception;
			if (exception != null)
			{
				if (OnExceptionThrown != null)
				{
					OnExceptionThrown(exception);
				}
			}
			else
			{
				Parse(s, (string)item);
			}
		}
	}

	/// <summary>One line: [:prefix] COMMAND params [:trailing].</summary>
	void Parse(Session s, string line)
	{
		string prefix = string.Empty;
		string rest = line;
		if (rest.StartsWith(":"))
		{
			int space = rest.IndexOf(' ');
			if (space < 0)
			{
				return;
			}
			prefix = rest.Substring(1, space - 1);
			rest = rest.Substring(space + 1);
		}
		string trailing = null;
		int colon = rest.IndexOf(" :");
		if (colon >= 0)
		{
			trailing = rest.Substring(colon + 2);
			rest = rest.Substring(0, colon);
		}
		var parameters = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parameters.Length == 0)
		{
			return;
		}
		string nick = prefix.Split('!')[0];
		string target = parameters.Length > 1 ? parameters[1] : (trailing ?? ChannelName);
		switch (parameters[0])
		{
			case "001":
				Send(s, "JOIN " + ChannelName);
				RaiseServerMessage(trailing);
				break;
			case "JOIN":
				if (OnUserJoined != null)
				{
					OnUserJoined(new UserJoinedEventArgs(target, nick));
				}
				break;
			case "PART":
			case "QUIT":
				if (OnUserLeft != null)
				{
					OnUserLeft(new UserLeftEventArgs(parameters[0] == "QUIT" ? ChannelName : target, nick));
				}
				break;
			case "PRIVMSG":
				if (!string.Equals(nick, Username, StringComparison.OrdinalIgnoreCase) && OnChannelMessage != null)
				{
					OnChannelMessage(new ChannelMessageEventArgs(target, nick, trailing ?? string.Empty));
				}
				break;
			default:
				RaiseServerMessage(trailing);
				break;
		}
	}

	void RaiseServerMessage(string text)
	{
		if (!string.IsNullOrEmpty(text) && OnServerMessage != null)
		{
			OnServerMessage(text);
		}
	}

	void OnDestroy()
	{
		Disconnect();
		if (instance == this)
		{
			instance = null;
		}
	}
}
