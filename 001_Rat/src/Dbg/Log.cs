/*
 * Writes debug logs to timestamped files under /Documents/, and lists and reads them back. Calls
 * to Begin, Add, AddLine, AddShortLines and GetLog are compiled away unless RATDEBUG is defined.
 * Begin turns logging on, sets the minimum level and picks a new file path, first deleting the
 * oldest log if three or more already exist. The writers append to that path and open and close
 * the file on every call. One lock guards each member that touches the shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rat.Ble;
using System.Diagnostics;

namespace Rat.Dbg
{
	/// <summary>
	/// Values rise with severity, and the writers drop any message whose level compares below the
	/// one Begin set.
	/// </summary>
	public enum LogLevel
	{
		Details = 0,
		Usual,
		Warining,
		Critical,
    }

	public static class Log
	{
		const int MaxFileCount = 3;
		const string FileDirPath = "/Documents/";
		const string FileBaseName = "Log_";

		private static bool enable = false;
		private static Object syncObj = new Object();
		private static LogLevel level = LogLevel.Details;
		/// <summary>
		/// Stays empty until Begin runs, and every writer appends to whatever path it holds.
		/// </summary>
		static string logFilePath = "";

		[Conditional("RATDEBUG")]
		public static void Begin(LogLevel newLevel)
		{
			lock (syncObj)
			{
				enable = true;
				level = newLevel;

				// 最古のファイルを探す
				string[] filePaths = Directory.GetFiles(FileDirPath, FileBaseName + "*");
				// One slot is counted for the file about to be created, so the oldest file is
				// removed once three already exist. Only one file is deleted per call.
				if ((filePaths != null) && (filePaths.Length + 1 > MaxFileCount))
				{
					int oldestDate = 0;
					int oldestTime = 0;
					string oldestFilePath = "";

					foreach (string filePath in filePaths)
					{
						int date, time;
						FilePathToNumber(out date, out time, filePath);

						if (oldestFilePath == "")
						{
							oldestDate = date;
							oldestTime = time;
							oldestFilePath = filePath;
						}
						// Comparing the date number first, and the time number only on a tie,
						// gives chronological order because each number packs its fields from most
						// to least significant.
						if ((date < oldestDate) || ((date == oldestDate) && (time < oldestTime)))
						{
							oldestDate = date;
							oldestTime = time;
							oldestFilePath = filePath;
						}
					}

					// 発見していれば削除
					if (oldestFilePath != "")
					{
						File.Delete(oldestFilePath);
					}
				}

				string newLogFilePath;
				DateToFilePath(out newLogFilePath, DateTime.Now);

				logFilePath = newLogFilePath;
			}
		}

		public static void DateToFilePath(out string dst, DateTime src)
		{
			int ymd;
			int hms;
			DateToNumber(out ymd, out hms, src);

			// Padding keeps every name the same width, e.g. 9:05:07 gives hms 90507, which is
			// written as "090507".
			string fileName = FileBaseName + ymd.ToString("D8") + "_" + hms.ToString("D6");
			dst = Path.Combine(FileDirPath, fileName);
		}
		public static void DateToNumber(out int ymd, out int hms, DateTime src)
		{
			ymd = src.Year * 10000 + src.Month * 100 + src.Day;
			hms = src.Hour * 10000 + src.Minute * 100 + src.Second;
		}
		public static void FilePathToNumber(out int ymd, out int hms, string src)
		{
			// Takes the text after the first occurrence of the base name in the full path, so the
			// directory part must not contain it.
			int fileBaseNameIndex = src.IndexOf(FileBaseName);
			int oldestNameIndex = fileBaseNameIndex + FileBaseName.Length;
			string dateText = src.Substring(oldestNameIndex);
			DateTextToNumber(out ymd, out hms, dateText);
		}
		public static void DateTextToNumber(out int ymd, out int hms, string src)
		{
			// Splits at the first underscore into date digits and time digits, and parsing drops
			// the leading zeros that the padding added.
			int nameSeparator = src.IndexOf("_");
			ymd = int.Parse(src.Substring(0, nameSeparator));
			hms = int.Parse(src.Substring(nameSeparator + 1));
		}

		[Conditional("RATDEBUG")]
		public static void Add(LogLevel newLevel, string newMessage)
		{
			lock (syncObj)
			{
				if (newLevel < level)
				{
					return;
				}

				// Append mode keeps earlier messages, and closing the writer at the end of the
				// block flushes each message right away.
				using (StreamWriter sw = new StreamWriter(logFilePath, true))
				{
					sw.Write(newMessage);
				}
			}
		}

		[Conditional("RATDEBUG")]
		public static void AddLine(LogLevel newLevel, string newMessage)
		{
			lock (syncObj)
			{
				if (newLevel < level)
				{
					return;
				}

				using (StreamWriter sw = new StreamWriter(logFilePath, true))
				{
					sw.WriteLine(newMessage);
				}
			}
		}

		[Conditional("RATDEBUG")]
		public static void AddShortLines(LogLevel newLevel, string newMessage, int maxLength)
		{
			lock (syncObj)
			{
				if (newLevel < level)
				{
					return;
				}

				using (StreamWriter sw = new StreamWriter(logFilePath, true))
				{
					int wholeLength = newMessage.Length;
					// Example: a 10-character message with maxLength 4 gives chunks at 0, 4 and 8,
					// and the last is cut to 4 - (12 - 10) = 2 characters. An empty message writes
					// nothing.
					for (int i = 0; i < wholeLength; i += maxLength)
					{
						// 文字列長を区切る
						int localMaxLength = maxLength;
						if (i + localMaxLength > wholeLength)
						{
							localMaxLength -= (i + localMaxLength) - wholeLength;
						}

						sw.WriteLine(newMessage.Substring(i, localMaxLength));
					}
				}
			}
		}

		public static int GetFileCount()
		{
			lock (syncObj)
			{
				// Only Begin sets this flag, so the count stays 0 until a Begin call has run.
				if (!enable)
				{
					return 0;
				}

				string[] filePaths = Directory.GetFiles(FileDirPath, FileBaseName + "*");
				if (filePaths != null)
				{
					return filePaths.Length;
				}

				return 0;
			}
		}

		public static string GetFileName(int index)
		{
			lock (syncObj)
			{
				if (!enable)
				{
					return "";
				}

				string[] filePaths = Directory.GetFiles(FileDirPath, FileBaseName + "*");
				if (filePaths != null)
				{
					// Indexes the same Directory.GetFiles array that GetLog uses, so one index
					// names the same file while the directory is unchanged, and an index outside
					// the array throws.
					return filePaths[index];
				}

				return "";
			}
		}

		[Conditional("RATDEBUG")]
		public static void GetLog(ref List<string> dst, int index, int lineIndex, int count)
		{
			lock (syncObj)
			{
				dst.Clear();

				if (!enable)
				{
					return;
				}

				string[] filePaths = Directory.GetFiles(FileDirPath, FileBaseName + "*");
				if (filePaths != null)
				{
					using (StreamReader sr = new StreamReader(filePaths[index]))
					{
						int tmpIndex = 0;
						int tmpCount = 0;

						// Lines before lineIndex are read and skipped, and collection stops once
						// count lines are gathered or the file ends.
						while (sr.Peek() >= 0)
						{
							string line = sr.ReadLine();
							if (tmpIndex >= lineIndex)
							{
								dst.Add(line);
								tmpCount++;
							}

							if (tmpCount >= count)
							{
								break;
							}

							tmpIndex++;
						}
					}
				}
			}
		}
	}
}
