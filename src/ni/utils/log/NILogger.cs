/*
 * Central logging entry point. log formats the message, and emit drops it if its channel is
 * suppressed, looks up the calling method for warnings and errors, prints it to the Unity console,
 * then hands a LogMessage to each registered ILogger. The suppressed channels and the logger list
 * are shared static state guarded by one lock. A per-thread flag marks when Unity output comes
 * from here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

using Debug = UnityEngine.Debug;

namespace ni.utils.log
{
	public static class NILogger
	{
		private static readonly object myLock = new object();
		private static HashSet<string> mySuppressedChannels = new HashSet<string>();
		private static List<ILogger> myLoggers = new List<ILogger>();

		/// <summary>
		/// Per thread, so a Unity log listener on the same thread can tell that the console line it
		/// receives came from emit and skip it.
		/// </summary>
		[ThreadStatic]
		private static bool myIsEmitting;

		public static bool isEmitting
		{
			get
			{
				return myIsEmitting;
			}
		}

		public static void setConfig(LoggerParameters parameters)
		{
			// The new set is built outside the lock and swapped in whole, so readers never see a
			// half-filled set.
			HashSet<string> suppressed = new HashSet<string>();
			if (parameters != null)
			{
				for (int i = 0; i < parameters.mySuppressedChannels.Count; ++i)
				{
					string channel = parameters.mySuppressedChannels[i].channel;
					if (!string.IsNullOrEmpty(channel))
					{
						suppressed.Add(channel);
					}
				}
			}

			lock (myLock)
			{
				mySuppressedChannels = suppressed;
			}
		}

		private static bool isSuppressed(string channel)
		{
			lock (myLock)
			{
				return !string.IsNullOrEmpty(channel) && mySuppressedChannels.Contains(channel);
			}
		}

		public static void addLogger(ILogger logger)
		{
			lock (myLock)
			{
				if (!myLoggers.Contains(logger))
				{
					myLoggers.Add(logger);
				}
			}
		}

		public static void removeLogger(ILogger logger)
		{
			lock (myLock)
			{
				myLoggers.Remove(logger);
			}
		}

		[StackTraceIgnore]
		public static void log(string channel, UnityEngine.Object context, LogSeverity severity, object message, params object[] par)
		{
			// A null message is logged as Null, and the same text serves as both the rich and the
			// plain form.
			string text = format(message == null ? "Null" : message.ToString(), par);
			emit(channel, context, severity, text, text);
		}

		[StackTraceIgnore]
		public static void log(string channel, UnityEngine.Object context, LogSeverity severity, string richMessage, string message, params object[] par)
		{
			emit(channel, context, severity, format(richMessage, par), format(message, par));
		}

		[StackTraceIgnore]
		private static void emit(string channel, UnityEngine.Object context, LogSeverity severity, string richMessage, string message)
		{
			// Errors pass even on suppressed channels.
			if (severity != LogSeverity.Error && isSuppressed(channel))
			{
				return;
			}

			// The stack walk runs only for warnings and errors.
			string source = severity == LogSeverity.Message ? string.Empty : findSource();
			LogMessage logMessage = new LogMessage(channel, context, severity, message, source);

			// Rich text is used only in the editor; players get the plain message.
			string text = UnityEngine.Application.isEditor ? richMessage : message;
			if (!string.IsNullOrEmpty(channel))
			{
				text = "[" + channel + "] " + text;
			}

			// Saved and restored rather than reset to false, so a nested emit on this thread
			// leaves the flag as the outer call expects.
			bool wasEmitting = myIsEmitting;
			myIsEmitting = true;
			try
			{
				switch (severity)
				{
					case LogSeverity.Warning:
						Debug.LogWarning(text, context);
						break;
					case LogSeverity.Error:
						Debug.LogError(text, context);
						break;
					default:
						Debug.Log(text, context);
						break;
				}
			}
			finally
			{
				myIsEmitting = wasEmitting;
			}

			ILogger[] loggers;
			lock (myLock)
			{
				// Loggers run on a snapshot taken under the lock, so a logger may add or remove
				// loggers during its callback without deadlock and without changing the list being
				// walked.
				loggers = myLoggers.ToArray();
			}
			for (int i = 0; i < loggers.Length; ++i)
			{
				loggers[i].log(logMessage);
			}
		}

		private static string format(string message, object[] par)
		{
			if (message == null)
			{
				return string.Empty;
			}
			if (par == null || par.Length == 0)
			{
				return message;
			}

			try
			{
				return string.Format(message, par);
			}
			catch (FormatException)
			{
				// A malformed pattern falls back to appending each argument after a space: "x {0"
				// with 5 gives "x {0 5".
				StringBuilder sb = new StringBuilder(message);
				for (int i = 0; i < par.Length; ++i)
				{
					sb.Append(' ').Append(par[i]);
				}
				return sb.ToString();
			}
		}

		private static string findSource()
		{
			// Skipping one frame drops findSource itself. Further NILogger frames and methods
			// marked StackTraceIgnore are passed over below, so the first frame left names the
			// caller.
			StackFrame[] frames = new StackTrace(1, false).GetFrames();
			if (frames == null)
			{
				return string.Empty;
			}

			for (int i = 0; i < frames.Length; ++i)
			{
				MethodBase method = frames[i].GetMethod();
				if (method == null || method.DeclaringType == typeof(NILogger))
				{
					continue;
				}
				if (method.IsDefined(typeof(StackTraceIgnoreAttribute), false))
				{
					continue;
				}
				return method.DeclaringType == null ? method.Name : method.DeclaringType.FullName + "." + method.Name;
			}
			return string.Empty;
		}
	}
}
