/*
 * Event argument types for an IRC client: user list updates, joins, departures, channel messages,
 * plain strings and exceptions. Each sets its values in the constructor; the setters are internal,
 * so only code in the same assembly can change them afterwards.
 */
using System;

namespace Irc {
    public class UpdateUsersEventArgs : EventArgs {
        /// <summary>
        /// Carries a channel name with its list of user names.
        /// </summary>
        public UpdateUsersEventArgs(string Channel, string[] UserList) {
            this.Channel = Channel;
            this.UserList = UserList;
        }

        public string Channel { get; internal set; }
        public string[] UserList { get; internal set; }
    }

    public class UserJoinedEventArgs : EventArgs {
        public UserJoinedEventArgs(string Channel, string User) {
            this.Channel = Channel;
            this.User = User;
        }

        public string Channel { get; internal set; }
        public string User { get; internal set; }
    }

    public class UserLeftEventArgs : EventArgs {
        public UserLeftEventArgs(string Channel, string User) {
            this.Channel = Channel;
            this.User = User;
        }

        public string Channel { get; internal set; }
        public string User { get; internal set; }
    }

    public class ChannelMessageEventArgs : EventArgs {
        /// <summary>
        /// From is the sender of the message in Channel.
        /// </summary>
        public ChannelMessageEventArgs(string Channel, string From, string Message) {
            this.Channel = Channel;
            this.From = From;
            this.Message = Message;
        }

        public string Channel { get; internal set; }
        public string From { get; internal set; }
        public string Message { get; internal set; }
    }

    public class StringEventArgs : EventArgs {
        public StringEventArgs(string s) {
            Result = s;
        }

        public string Result { get; internal set; }

        /// <summary>
        /// Returns the wrapped string, so the args print as their result.
        /// </summary>
        public override string ToString() {
            return Result;
        }
    }

    public class ExceptionEventArgs : EventArgs {
        public ExceptionEventArgs(Exception x) {
            Exception = x;
        }

        public Exception Exception { get; internal set; }

        /// <summary>
        /// Prints the wrapped exception's full text, which needs a non-null Exception.
        /// </summary>
        public override string ToString() {
            return Exception.ToString();
        }
    }
}
