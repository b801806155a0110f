/*
 * Connects the game to a Twitch chat channel and feeds what arrives there into MessageInterpreter.
 * Start reads the channel from Settings and subscribes the handlers, so it must run before
 * Connect. Connect loads TwitchIrc with a channel and one of two credential sets. Server lines and
 * chat lines both go to MessageInterpreter, and chat lines are also echoed to the TwitchCanvas.
 * Sending to chat and whispering happen only in bot mode.
 */
#region Using Directives
using System;
using System.Net.Sockets;
using System.Text;
#endregion

using Newtonsoft.Json;
using UnityEngine;

public class TwitchReader : UnitySingleton<TwitchReader>
{
    public TwitchCanvas twitchCanvas;
    public static string twitchClientID = "YOUR_TWITCH_CLIENT_ID";
    public static string twitchSecret = "YOUR_TWITCH_CLIENT_SECRET";
    public static string twitchRedirectURI = "http://www.game-site.example/twitchoauth";

    public static string username = "justinfan1";
    public static string channel = "examplechannel";
    public static string oauth = "nothing";

    public static bool useBot = true;
    public static string botName = "examplechatbot";
    public static string botoauth = "oauth:YOUR_BOT_OAUTH_TOKEN";

    public bool on;

	private void Start()
	{
        // The stored Twitch username setting replaces the static default channel.
        channel = Settings.instance.GetString(Setting.TwitchUsername, true, false);

        if (string.IsNullOrEmpty(channel))
        {
            on = false;
        }

        on = false;


        // The handlers are attached here and nothing in this class detaches them.
        TwitchIrc.Instance.OnChannelMessage += OnChannelMessage;
        TwitchIrc.Instance.OnUserLeft += OnUserLeft;
        TwitchIrc.Instance.OnUserJoined += OnUserJoined;
        TwitchIrc.Instance.OnServerMessage += OnServerMessage;
        TwitchIrc.Instance.OnExceptionThrown += OnExceptionThrown;
    }

	public void Connect(string overrideChannel = null)
    {
        // The stored channel is lowercased in place, so later calls see the lowercased name. An
        // empty channel ends the call, even when overrideChannel is given.
        channel = channel.ToLower();

        if (string.IsNullOrEmpty(channel))
        {
            return;
        }

        // Bot mode logs in with botName and botoauth; otherwise the username and oauth fields are
        // used.
        if (useBot)
        {
            TwitchIrc.Instance.Username = botName;
            TwitchIrc.Instance.OauthToken = botoauth;
            TwitchIrc.Instance.Channel = channel;
        }
        else
        {
            TwitchIrc.Instance.Username = username;
            TwitchIrc.Instance.OauthToken = oauth;
            TwitchIrc.Instance.Channel = channel;
        }
        // The override is applied after the credentials are set and is used as given, without
        // lowercasing.
        if(!string.IsNullOrEmpty(overrideChannel))
        {
            TwitchIrc.Instance.Channel = overrideChannel;
        }

        TwitchIrc.Instance.Connect();
    }

    public void Disconnect()
    {
        TwitchIrc.Instance.Disconnect();
    }

    public void MessageAll(string message)
    {
        // When useBot is false the message is dropped.
        if (useBot)
        {
            TwitchIrc.Instance.Message(message);
        }
    }

    public void Whisper(string message, string user)
    {
        if (useBot)
        {
            // TwitchIrc.Whisper takes the user first, which is the reverse of this method's
            // parameter order.
            TwitchIrc.Instance.Whisper(user, message);
        }
    }
    
	private void OnServerMessage(string message)
	{
		Debug.Log(message);


        // Server lines reach the interpreter under the sender name "__SERVER", taking the same
        // path as chat messages.
        MessageInterpreter.Instance.GetMessage("__SERVER", message, true);
	}

	private void OnChannelMessage(Irc.ChannelMessageEventArgs channelMessageArgs)
	{
        Debug.Log("MESSAGE: " + channelMessageArgs.From + ": " + channelMessageArgs.Message);
        // Each chat line is shown as "sender: text" before it is interpreted.
        twitchCanvas.AddLine(channelMessageArgs.From + ": " + channelMessageArgs.Message, false);
        MessageInterpreter.Instance.GetMessage(channelMessageArgs.From, channelMessageArgs.Message, true);
    }

	private void OnUserJoined(Irc.UserJoinedEventArgs userJoinedArgs)
	{
        Debug.Log("USER JOINED: " + userJoinedArgs.User);
    }

	private void OnUserLeft(Irc.UserLeftEventArgs userLeftArgs)
	{
    }

	private void OnExceptionThrown(Exception exeption)
	{
    }
}
