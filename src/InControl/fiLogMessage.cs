/*
 * Pairs a log message's text with a severity of info, warning or error.
 */
using UnityEngine;

namespace InControl {
	public enum LogMessageType {
		Info,
		Warning,
		Error,
	};
	public struct LogMessage {
		public string text;
		public LogMessageType type;
	}
}
