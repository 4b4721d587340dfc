/*
 * Captures one log entry stamped with local time at construction. Null channel, message and source
 * become empty strings, so ToString can test their lengths directly.
 */
using System;
using System.Text;

namespace ni.utils.log
{
	public class LogMessage
	{
		public readonly DateTime myTime;
		public readonly string myChannel;
		public readonly LogSeverity mySeverity;
		public readonly string myMessage;
		public readonly string mySource;
		public readonly UnityEngine.Object myContext;

		public LogMessage(string channel, UnityEngine.Object context, LogSeverity severity, string message, string source)
		{
			myTime = DateTime.Now;
			myChannel = channel ?? string.Empty;
			myContext = context;
			mySeverity = severity;
			myMessage = message ?? string.Empty;
			mySource = source ?? string.Empty;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Produces lines like 12:04:05.250 W [net] timeout (at Game.Net.Client.poll); the
			// channel and source parts are left out when empty.
			sb.Append(myTime.ToString("HH:mm:ss.fff"));
			switch (mySeverity)
			{
				case LogSeverity.Warning:
					sb.Append(" W ");
					break;
				case LogSeverity.Error:
					sb.Append(" E ");
					break;
				// Message and any other severity show as I.
				default:
					sb.Append(" I ");
					break;
			}
			if (myChannel.Length > 0)
			{
				sb.Append('[').Append(myChannel).Append("] ");
			}
			sb.Append(myMessage);
			if (mySource.Length > 0)
			{
				sb.Append(" (at ").Append(mySource).Append(')');
			}
			return sb.ToString();
		}
	}
}
