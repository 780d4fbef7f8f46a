// Stands in for the outside CANopen EDS checker (CANchkEDS.exe) that 019's object dictionary check runs: it reads the EDS given with -e and reports its faults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CANchkEDS
{
	/// <summary>
	/// Reports each fault as "&lt;file&gt;: &lt;line&gt;: error: [index] text" (or warning, with [indexsubN] for a sub-object):
	/// objects listed in the object lists without a section, missing mandatory objects (1000, 1001, 1018) and keys,
	/// unknown access types and default values outside their limits.
	/// </summary>
	internal static class Program
	{
		private class Section
		{
			public string Name;
			public int Line;
			public readonly Dictionary<string, KeyValuePair<int, string>> Entries = new Dictionary<string, KeyValuePair<int, string>>(StringComparer.OrdinalIgnoreCase);

			public string this[string key] => Entries.TryGetValue(key, out var entry) ? entry.Value : null;

			public int LineOf(string key) => Entries.TryGetValue(key, out var entry) ? entry.Key : Line;
		}

		private static string s_file;
		private static int s_errors;

		private static void Report(int line, bool error, string position, string text)
		{
			Console.WriteLine("{0}: {1}: {2}: {3}{4}", s_file, line, error ? "error" : "warning", position == null ? "" : "[" + position + "] ", text);
			if (error)
				s_errors++;
		}

		private static bool TryNumber(string text, out long value)
		{
			text = (text ?? "").Trim();
			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return long.TryParse(text.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
			return long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
		}

		/// <param name="args">-a &lt;folder of the checker's own files, none needed here&gt; -e &lt;EDS file&gt;</param>
		/// <returns>0 when no error was found, 1 when one was, 2 when the EDS can't be read.</returns>
		private static int Main(string[] args)
		{
			int at = Array.IndexOf(args, "-e");
			string path = at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
			if (path == null || !File.Exists(path))
			{
				Console.Error.WriteLine("usage: CANchkEDS -a <tools folder> -e <EDS file>");
				return 2;
			}
			s_file = Path.GetFileName(path);

			var sections = new Dictionary<string, Section>(StringComparer.OrdinalIgnoreCase);
			Section current = null;
			string[] lines = File.ReadAllLines(path);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith(";"))
					continue;
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					current = new Section { Name = line.Substring(1, line.Length - 2).Trim(), Line = i + 1 };
					if (sections.ContainsKey(current.Name))
						Report(i + 1, true, null, "Section [" + current.Name + "] is defined twice");
					sections[current.Name] = current;
				}
				else if (current != null && line.Contains("="))
					current.Entries[line.Substring(0, line.IndexOf('=')).Trim()] = new KeyValuePair<int, string>(i + 1, line.Substring(line.IndexOf('=') + 1).Trim());
				else
					Report(i + 1, true, null, "Line is neither a section nor an entry");
			}

			// Objects are named by their index in hex; the lists name them as numbers.
			Func<long, Section> objectSection = index => sections.Values.FirstOrDefault(s => TryNumber("0x" + s.Name, out long n) && n == index);
			var listed = new HashSet<long>();
			foreach (string list in new[] { "MandatoryObjects", "OptionalObjects", "ManufacturerObjects" })
			{
				if (!sections.TryGetValue(list, out Section section))
				{
					Report(1, true, null, "Section [" + list + "] is missing");
					continue;
				}
				TryNumber(section["SupportedObjects"], out long count);
				for (int n = 1; n <= count; n++)
				{
					if (!TryNumber(section[n.ToString()], out long index))
						Report(section.LineOf("SupportedObjects"), true, null, "Entry " + n + " of [" + list + "] is missing or no number");
					else if (listed.Add(index) && objectSection(index) == null)
						Report(section.LineOf(n.ToString()), true, index.ToString("X4"), "Object listed in [" + list + "] has no section");
				}
			}
			foreach (long index in new long[] { 0x1000, 0x1001, 0x1018 })
				if (!listed.Contains(index))
					Report(sections.TryGetValue("MandatoryObjects", out Section mandatory) ? mandatory.Line : 1, true, index.ToString("X4"), "Mandatory object is missing");

			foreach (Section section in sections.Values.Where(s => TryNumber("0x" + s.Name.Split(new[] { "sub" }, StringSplitOptions.None)[0], out long n)))
			{
				string position = section.Name.ToUpperInvariant().Replace("SUB", "sub");
				bool sub = position.Contains("sub");
				if (!sub && TryNumber("0x" + section.Name, out long index) && !listed.Contains(index))
					Report(section.Line, false, position, "Object is listed in no object list");
				foreach (string key in new[] { "ParameterName", "ObjectType" })
					if (string.IsNullOrEmpty(section[key]))
						Report(section.Line, true, position, key + " is missing");
				TryNumber(section["ObjectType"], out long objectType);
				if (objectType == 8 || objectType == 9)
				{
					int subs = sections.Keys.Count(name => name.StartsWith(section.Name + "sub", StringComparison.OrdinalIgnoreCase));
					if (!TryNumber(section["SubNumber"], out long subNumber) || subNumber != subs)
						Report(section.LineOf("SubNumber"), true, position, "SubNumber is " + (section["SubNumber"] ?? "missing") + ", the object has " + subs + " sub-objects");
				}
				if (objectType != 7)
					continue;
				foreach (string key in new[] { "DataType", "AccessType" })
					if (string.IsNullOrEmpty(section[key]))
						Report(section.Line, true, position, key + " is missing");
				string access = section["AccessType"];
				if (!string.IsNullOrEmpty(access) && !new[] { "ro", "wo", "rw", "rwr", "rww", "const" }.Contains(access.ToLowerInvariant()))
					Report(section.LineOf("AccessType"), true, position, "AccessType " + access + " is unknown");
				if (TryNumber(section["DefaultValue"], out long value) && (TryNumber(section["LowLimit"], out long low) && value < low || TryNumber(section["HighLimit"], out long high) && value > high))
					Report(section.LineOf("DefaultValue"), true, position, "DefaultValue " + section["DefaultValue"] + " is outside LowLimit " + section["LowLimit"] + " and HighLimit " + section["HighLimit"]);
			}
			return s_errors > 0 ? 1 : 0;
		}
	}
}
