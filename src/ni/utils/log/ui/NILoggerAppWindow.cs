/*
 * Unity component that registers itself as an ILogger and also listens to Unity's own log
 * callback, so messages from both sources land in one list. Each message is queued for the log
 * file and added to a rolling on-screen list of the last 30 lines. The file is written on destroy,
 * or on every message when mySyncWriting is set. Unity lines that NILogger itself produced are
 * skipped, because they already arrive through log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace ni.utils.log.ui
{
	public class NILoggerAppWindow : MonoBehaviour, ni.utils.log.ILogger
	{
		public static bool mySyncWriting = false;

		private const string LOG_FILE_NAME = "log.txt";
		private const int MAX_SHOWN_LINES = 30;

		/// <summary>
		/// myLock guards the pending and shown lists; myWriteLock serializes file writes so batches
		/// reach the file in order.
		/// </summary>
		private readonly object myLock = new object();
		private readonly object myWriteLock = new object();
		private List<LogMessage> myPending = new List<LogMessage>();
		private Queue<string> myShownLines = new Queue<string>();
		private string myLogFilePath;

		void Awake()
		{
			NILogger.addLogger(this);
			Application.logMessageReceived += onUnityLogMessage;
		}

		void OnDestroy()
		{
			// Both sources are detached before the final flush of pending messages.
			Application.logMessageReceived -= onUnityLogMessage;
			NILogger.removeLogger(this);
			asyncWriteLogsToFile();
		}

		void OnGUI()
		{
			if (!Core.SHOW_LOGGER)
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			lock (myLock)
			{
				foreach (string line in myShownLines)
				{
					sb.AppendLine(line);
				}
			}
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height / 2), sb.ToString());
		}

		public void log(LogMessage logInfo)
		{
			lock (myLock)
			{
				myPending.Add(logInfo);
				myShownLines.Enqueue(logInfo.ToString());
				// Keeps only the newest MAX_SHOWN_LINES entries.
				while (myShownLines.Count > MAX_SHOWN_LINES)
				{
					myShownLines.Dequeue();
				}
			}

			if (mySyncWriting)
			{
				asyncWriteLogsToFile();
			}
		}

		private string getLogFilePath()
		{
			if (myLogFilePath == null)
			{
				myLogFilePath = Path.Combine(Core.APPLICATION_SAVES_PATH, LOG_FILE_NAME);
			}
			return myLogFilePath;
		}

		public void asyncWriteLogsToFile()
		{
			lock (myWriteLock)
			{
				List<LogMessage> messages;
				lock (myLock)
				{
					if (myPending.Count == 0)
					{
						return;
					}
					// The pending list is swapped out under myLock, so logging can go on while
					// this batch is formatted and written.
					messages = myPending;
					myPending = new List<LogMessage>();
				}

				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < messages.Count; ++i)
				{
					sb.AppendLine(messages[i].ToString());
				}

				// Checked before getLogFilePath caches the path: the first write of this instance
				// truncates the file, and later writes append.
				bool isFirstWrite = myLogFilePath == null;
				string path = getLogFilePath();
				try
				{
					string directory = Path.GetDirectoryName(path);
					if (!string.IsNullOrEmpty(directory))
					{
						Directory.CreateDirectory(directory);
					}

					if (isFirstWrite)
					{
						File.WriteAllText(path, sb.ToString());
					}
					else
					{
						File.AppendAllText(path, sb.ToString());
					}
				}
				catch (Exception e)
				{
					// On failure the batch is reported to standard error and not retried.
					Console.Error.WriteLine("NILoggerAppWindow: cannot write log to " + path + ": " + e.Message);
				}
			}
		}

		private void onUnityLogMessage(string condition, string stackTrace, LogType type)
		{
			// Lines NILogger emitted already came through log, and lines from LogUnityOnly methods
			// are kept out of the window.
			if (NILogger.isEmitting || isCalledFromUnityOnlyLog())
			{
				return;
			}

			LogSeverity severity;
			switch (type)
			{
				case LogType.Log:
					severity = LogSeverity.Message;
					break;
				case LogType.Warning:
					severity = LogSeverity.Warning;
					break;
				// Error, Assert and Exception all count as errors, which also get the trimmed
				// stack trace appended.
				default:
					severity = LogSeverity.Error;
					break;
			}

			string message = condition;
			if (severity == LogSeverity.Error && !string.IsNullOrEmpty(stackTrace))
			{
				message += "\n" + stackTrace.TrimEnd();
			}
			log(new LogMessage("unity", null, severity, message, string.Empty));
		}

		private static bool isCalledFromUnityOnlyLog()
		{
			// Skipping two frames drops this method and onUnityLogMessage; after that, any frame
			// marked LogUnityOnly counts.
			StackFrame[] frames = new StackTrace(2, false).GetFrames();
			if (frames == null)
			{
				return false;
			}

			for (int i = 0; i < frames.Length; ++i)
			{
				MethodBase method = frames[i].GetMethod();
				if (method != null && method.IsDefined(typeof(LogUnityOnlyAttribute), false))
				{
					return true;
				}
			}
			return false;
		}
	}
}
