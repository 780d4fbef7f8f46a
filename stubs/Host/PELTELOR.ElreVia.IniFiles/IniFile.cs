// Stands in for the host framework's IniFile: reads and writes INI text ([section], key=value, ';' comments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.IniFiles
{
	public class IniFile
	{
		private readonly List<IniSection> _sections = new List<IniSection>();

		public IniFile()
		{
			Normalize = true;
		}

		/// <summary>
		/// When set, Write puts spaces around '=' ("key = value"); otherwise "key=value".
		/// </summary>
		public bool Normalize { get; set; }

		public IList<IniSection> Sections
		{
			get { return _sections; }
		}

		public void Load(string stFileName)
		{
			using (StreamReader reader = new StreamReader(stFileName, Encoding.Default, true))
				Load(reader);
		}

		public void Load(TextReader reader)
		{
			_sections.Clear();
			IniSection current = null;
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line[0] == ';' || line[0] == '#')
					continue;
				if (line[0] == '[')
				{
					int end = line.IndexOf(']');
					current = AddSection(line.Substring(1, (end < 0 ? line.Length : end) - 1).Trim());
					continue;
				}
				if (current == null)
					continue;
				int eq = line.IndexOf('=');
				if (eq < 0)
					current.AddEntry(line, string.Empty);
				else
					current.AddEntry(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
			}
		}

		/// <summary>
		/// Section names are matched without regard to case; null when the section is missing.
		/// </summary>
		public IniSection Find(string stSection)
		{
			return _sections.Find(s => string.Equals(s.Name, stSection, StringComparison.OrdinalIgnoreCase));
		}

		public IniSection ReadSection(string stSection)
		{
			return Find(stSection);
		}

		/// <summary>
		/// Returns the existing section of that name, else a new one appended at the end.
		/// </summary>
		public IniSection AddSection(string stSection)
		{
			IniSection section = Find(stSection);
			if (section == null)
			{
				section = new IniSection(stSection);
				_sections.Add(section);
			}
			return section;
		}

		public void AddEntry(string stSection, string stKey, string stValue)
		{
			AddSection(stSection).AddEntry(stKey, stValue);
		}

		public void Write(TextWriter writer)
		{
			string separator = Normalize ? " = " : "=";
			foreach (IniSection section in _sections)
			{
				writer.WriteLine("[" + section.Name + "]");
				foreach (IniSectionEntry entry in section.Entries)
					writer.WriteLine(entry.Name + separator + entry.Value);
				writer.WriteLine();
			}
			writer.Flush();
		}

		/// <summary>
		/// The name of the file the INI text is meant for; held as set.
		/// </summary>
		public string FileName { get; private set; }

		public void WriteFileName(string stFileName)
		{
			FileName = stFileName;
		}

		public void Write(string stFileName)
		{
			using (StreamWriter writer = new StreamWriter(stFileName, false, Encoding.Default))
				Write(writer);
		}
	}
}
