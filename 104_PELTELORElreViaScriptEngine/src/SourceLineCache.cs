using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.ScriptEngine
{
	/// <summary>
	/// Keeps the lines of the script sources by path, so that tracing and the checks after
	/// compiling read a file's text once. A source file that changed on disk since its lines were
	/// read is dropped when the next script starts.
	/// </summary>
	internal static class SourceLineCache
	{
		private sealed class Entry
		{
			internal IList<string> Lines;
			internal DateTime FileDate;
		}

		private static readonly Dictionary<string, Entry> s_cache = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

		internal static IList<string> GetSource(Microsoft.Scripting.Hosting.ScriptSource source)
		{
			string stPath = source.Path ?? string.Empty;
			lock (s_cache)
			{
				Entry entry;
				if (!s_cache.TryGetValue(stPath, out entry))
				{
					// A line break ends the line before it; it does not start another one.
					string stCode = (source.GetCode() ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');
					entry = new Entry
					{
						Lines = stCode.TrimEnd('\n').Split('\n'),
						FileDate = FileDate(stPath)
					};
					s_cache[stPath] = entry;
				}
				return entry.Lines;
			}
		}

		internal static void CheckFileDates(object sender, ScriptExecutionEventArgs e)
		{
			lock (s_cache)
			{
				var stale = new List<string>();
				foreach (var kvp in s_cache)
				{
					if (FileDate(kvp.Key) != kvp.Value.FileDate)
						stale.Add(kvp.Key);
				}
				foreach (string stPath in stale)
					s_cache.Remove(stPath);
			}
		}

		private static DateTime FileDate(string stPath)
		{
			try
			{
				return File.Exists(stPath) ? File.GetLastWriteTimeUtc(stPath) : DateTime.MinValue;
			}
			catch (Exception)
			{
				return DateTime.MinValue;
			}
		}
	}
}
