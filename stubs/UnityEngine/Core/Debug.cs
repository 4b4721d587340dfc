// Stand-in for Unity's UnityEngine.Debug: the log goes to standard output; Application.logMessageReceived hears it.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType != LogType.Exception) return logType <= filterLogType;
            return false;
        }

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Debug.describe(message));
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
    }

    public static class Debug
    {
        private sealed class ConsoleLogHandler : ILogHandler
        {
            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                string message = args == null || args.Length == 0 ? format : string.Format(format, args);
                write(logType, message, "");
            }

            public void LogException(Exception exception, Object context)
            {
                write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
            }
        }

        private static readonly ILogger ourLogger = new Logger(new ConsoleLogHandler());
        private static bool ourInCallback;

        public static ILogger unityLogger { get { return ourLogger; } }

        internal static string describe(object message)
        {
            if (message == null) return "Null";
            return message.ToString();
        }

        private static void write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[warning] "; break;
                case LogType.Error: prefix = "[error] "; break;
                case LogType.Assert: prefix = "[assert] "; break;
                case LogType.Exception: prefix = "[exception] "; break;
                default: prefix = ""; break;
            }
            Console.Out.WriteLine(prefix + message);
            if (type == LogType.Exception && stackTrace.Length > 0) Console.Out.WriteLine(stackTrace);
            Console.Out.Flush();
            if (ourInCallback || !Application.hasLogListeners) return;
            ourInCallback = true;
            try
            {
                if (stackTrace.Length == 0 && type != LogType.Log) stackTrace = new StackTrace(3, false).ToString();
                Application.raiseLogMessage(message, stackTrace, type);
            }
            finally
            {
                ourInCallback = false;
            }
        }

        public static void Log(object message) { ourLogger.Log(LogType.Log, message); }
        /// <summary>
        /// The context object is dropped in this stub, whereas Unity passes it on to the log
        /// handler so the console can point at the object.
        /// </summary>
        public static void Log(object message, Object context) { ourLogger.Log(LogType.Log, message); }
        public static void LogWarning(object message) { ourLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { ourLogger.Log(LogType.Warning, message); }
        public static void LogError(object message) { ourLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { ourLogger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { ourLogger.LogException(exception, null); }

        /// <summary>
        /// Draws nothing in this stub; Unity shows the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }
}
