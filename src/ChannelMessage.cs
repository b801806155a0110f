/*
 * Declares a callback type that receives an Irc channel message's event arguments.
 */
using Irc;

public delegate void ChannelMessage(
    Irc.ChannelMessageEventArgs channelMessageArgs);
