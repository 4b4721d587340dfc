/*
 * Logs an exception as one error entry: the optional context comes first, then the exception type
 * name and message, then its stack trace. addException joins title and description into that
 * context; a null exception logs nothing.
 */
namespace ni.utils.exceptions
{
	using System;

	//! Сюда попадают исключения, пойманные движком: в лог, с причиной и стеком
	public class ErrorManager
	{
		public ErrorManager()
		{
		}

		public void registerException(Exception exception, string message = "")
		{
			if (exception == null)
			{
				return;
			}

			string text = exception.GetType().Name + ": " + exception.Message;
			if (!string.IsNullOrEmpty(message))
			{
				text = message + "\n" + text;
			}

			ni.log.e("red", "ErrorManager", text + "\n" + exception.StackTrace);
		}

		public void addException(Exception exception, string title, string description)
		{
			string text = title;
			if (!string.IsNullOrEmpty(description))
			{
				text += "\n" + description;
			}
			registerException(exception, text);
		}
	}
}
