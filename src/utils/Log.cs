/*
 * Static logging front end: each info, warn and error overload forwards to NILogger.log with a
 * channel (empty for the default channel), an optional Unity object context and a severity. The i,
 * w and e variants also wrap the text in a Unity rich-text color tag. The static constructor loads
 * the logger configuration from a Resources JSON asset before the class is first used, and reports
 * a missing file or folder through w instead of throwing.
 */
namespace ni
{
	using System;
	using ni.io.file;
	using ni.serialization;
	using ni.utils.log;
	using System.Diagnostics;
	using UnityEngine;

	using Debug = UnityEngine.Debug;

	public static class log
	{

		/// <summary>
		/// Only the two not-found exceptions are caught; any other failure in loadConfig escapes
		/// the type initializer.
		/// </summary>
		static log()
		{
			try
			{
				loadConfig();
			}
			catch (System.IO.DirectoryNotFoundException)
			{
				w("red", "core", "Directory for configs not found: " + STDPath.LoggerConfigPath);
			}
			catch (System.IO.FileNotFoundException)
			{
				w("red", "core", "Logger config file not found: " + STDPath.LoggerConfigPath);
			}
		}

		/* Обычное сообщений для 'default' канала*/
		[StackTraceIgnore]
		public static void info(UnityEngine.Object context, string message, params object[] par)
		{
			NILogger.log(String.Empty, context, LogSeverity.Message, message, par);
		}

		[StackTraceIgnore]
		public static void info(string message, params object[] par)
		{
			NILogger.log(String.Empty, null, LogSeverity.Message, message, par);
		}

		[StackTraceIgnore]
		public static void info(UnityEngine.Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Message, message, par);
		}

		/// <summary>
		/// With two string arguments, C# picks this overload over info(string, params object[])
		/// because string matches string better than object, so info("a", "b") logs "b" on channel
		/// "a"; warn and error resolve the same way.
		/// </summary>
		[StackTraceIgnore]
		public static void info(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Message, message, par);
		}

		[StackTraceIgnore]
		public static void warn(UnityEngine.Object context, object message, params object[] par)
		{
			NILogger.log(String.Empty, context, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(object message, params object[] par)
		{
			NILogger.log(String.Empty, null, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(UnityEngine.Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void warn(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Warning, message, par);
		}

		[StackTraceIgnore]
		public static void error(UnityEngine.Object context, object message, params object[] par)
		{
			NILogger.log(String.Empty, context, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(object message, params object[] par)
		{
			NILogger.log(String.Empty, null, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(UnityEngine.Object context, string channel, string message, params object[] par)
		{
			NILogger.log(channel, context, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void error(string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Error, message, par);
		}

		[StackTraceIgnore]
		public static void i(string color, string channel, string message, params object[] par)
		{
			// The colored text goes in the message position, and the plain message follows it as
			// an extra argument ahead of par.
			NILogger.log(channel, null, LogSeverity.Message, "<color=" + color + ">" + message + "</color>", message, par);
		}

		[StackTraceIgnore]
		public static void w(string color, string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Warning, "<color=" + color + ">" + message + "</color>", message, par);
		}

		[StackTraceIgnore]
		public static void e(string color, string channel, string message, params object[] par)
		{
			NILogger.log(channel, null, LogSeverity.Error, "<color=" + color + ">" + message + "</color>", message, par);
		}

		[LogUnityOnly]
		public static void unityLog(object message)
		{
			// The unityLog methods skip NILogger and its channels and write straight to the Unity
			// console.
			UnityEngine.Debug.Log(message);
		}

		[LogUnityOnly]
		public static void unityLogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		[LogUnityOnly]
		public static void unityLogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}

		public static void loadConfig()
		{
			// A null load is turned into FileNotFoundException so that the static constructor's
			// catch reports it.
			TextAsset ta = Resources.Load<TextAsset>("Common/Config/loggerConfig");
			if (ta == null)
				throw new System.IO.FileNotFoundException();
			// The JSON text is parsed, read into LoggerParameters and only then handed to
			// NILogger; being public, this can also be called later to load the config again.
			JsonSerializer serializer = new JsonSerializer();
			serializer.unSerialize(ta.text);
			LoggerParameters item = new LoggerParameters();
			item.unSerialize(serializer);
			NILogger.setConfig(item);
		}
	}
}
