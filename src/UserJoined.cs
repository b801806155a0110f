/*
 * Declares a callback type receiving Irc user-joined event arguments.
 */
using Irc;

public delegate void UserJoined(Irc.UserJoinedEventArgs userJoinedArgs);
