/*
 * Declares a callback type receiving Irc user-left event arguments.
 */
using Irc;

public delegate void UserLeft(Irc.UserLeftEventArgs userLeftArgs);
