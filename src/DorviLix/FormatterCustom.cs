/*
 * Writes game log lines to a file under the project's Logs folder, formatting each line through a
 * formatter that can be swapped out. The static constructor picks the file, reusing the oldest one
 * once five .log files exist, and installs DefaultFormatter. Log filters by level, then passes
 * level, timestamp, format string and arguments to the current formatter and writes the result as
 * one line. FormatterCustom and DefaultFormatter are two layouts that can replace each other.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace DorviLix{
	public class FormatterCustom : ILoggerFormatter
	{

		public FormatterCustom()
		{

		}
		
		/// <summary>
		/// Multi-line layout: a header holds the level padded to seven characters and the
		/// timestamp, then each message line gets its own row prefixed by a tab. For INFO and
		/// message a\nb the result is [INFO   ] followed by the time, a newline, a tab and a, a
		/// newline, a tab and b.
		/// </summary>
		public string Format(LogLevel level, System.DateTime time, string msg, params object[] args)
		{
			string f = "[{0}]{1}\n{2}";
			string message = string.Format(msg, args);
			string[] stringSeparators = new string[] { "\n" };


			// StringSplitOptions.None keeps empty lines, so a trailing newline still yields a
			// final row holding only a tab.
			string[] tabs = message.Split(stringSeparators,StringSplitOptions.None);
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i] = "\t" + tabs[i];
			}

			message = string.Join("\n",tabs);


			return string.Format(f, level.ToString().PadRight(7), time.ToString("yyyy-MM-dd HH:mm:ss"), message);
		}
	}

	public class DefaultFormatter : ILoggerFormatter
	{
		public DefaultFormatter()
		{

		}

		public string Format(LogLevel level, System.DateTime time, string msg, params object[] args)
		{
			string f = "{0} [{1}] {2}";
			string message = string.Format(msg, args);
			return string.Format(f, time.ToString("yyyy-MM-dd HH:mm:ss"), level.ToString(), message);
		}
	}

	
	public static class Logger
	{
		const int MAX_LOG_FILE_COUNT = 5;

		static Logger()
		{
			Formatter = new DefaultFormatter();
			string projectFolder = Regex.Replace(Application.dataPath, "Assets$", string.Empty);
			string logFolder = Path.Combine(projectFolder, "Logs");
			
			DirectoryInfo d = new DirectoryInfo(logFolder);
			
			if (!d.Exists)
				Directory.CreateDirectory(logFolder);
			
			FileInfo[] files = d.GetFiles("*.log", SearchOption.TopDirectoryOnly);
			FileInfo fileToOverride = null;
			
			// At five or more logs the file with the oldest LastWriteTime is reused. Otherwise the
			// name is Log plus the current file count, so three existing files give Log3.log.
			if (files.Length >= MAX_LOG_FILE_COUNT)
			{
				foreach (FileInfo file in files)
				{
					if (fileToOverride == null || file.LastWriteTime < fileToOverride.LastWriteTime)
						fileToOverride = file;
				}
					
				filePath = fileToOverride.ToString();
			}
			else
			{
				filePath = Path.Combine(logFolder, "Log" + files.Length + ".log");
			}
			
			// FileMode.Create truncates the chosen file, so a reused log starts empty.
			FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
			// AutoFlush sends each line through the buffers to disk at once.
			BufferedStream bs = new BufferedStream(stream, 1024);
			writer = new StreamWriter(bs);
			writer.AutoFlush = true;
		}

		public static ILoggerFormatter Formatter
		{
			get { return formatter; }
			set
			{
				// Null is ignored, so the formatter installed by the static constructor is never
				// replaced by null.
				if (value != null)
					formatter = value;
			}
		}

		static StreamWriter writer;
		static ILoggerFormatter formatter;
		static string filePath;

		public static void Close()
		{
			// Once the writer is closed, any further Log call that reaches WriteLine throws, so
			// Close belongs after the last log call.
			writer.Close();
		}

		public static LogLevel minimumLevel;

		public static void Log(LogLevel level, string msg, params object[] args)
		{

			DateTime time = DateTime.Now;

			// Message must have a valid level different from none
			if (level != LogLevel.NONE)
			{
				// Levels are compared by their numeric enum values, and minimumLevel holds the
				// enum's zero value until it is assigned.
				if((int)level >= (int)minimumLevel)
				writer.WriteLine(Formatter.Format(level, time, msg, args));
			}
		}

		public static void D(string msg, params object[] args)
		{
			Log(LogLevel.DEBUG, msg, args);
		}

		public static void V(string msg, params object[] args)
		{
			Log(LogLevel.VERBOSE, msg, args);
		}

		public static void I(string msg, params object[] args)
		{
			Log(LogLevel.INFO, msg, args);
		}

		public static void W(string msg, params object[] args)
		{
			Log(LogLevel.WARNING, msg, args);
		}

		public static void E(string msg, params object[] args)
		{
			Log(LogLevel.ERROR, msg, args);
		}

		public static void F(string msg, params object[] args)
		{
			Log(LogLevel.FATAL, msg, args);
		}
	}

}
