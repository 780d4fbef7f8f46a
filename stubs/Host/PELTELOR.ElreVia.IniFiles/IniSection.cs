// Stands in for the host framework's IniSection, a named list of entries of an INI file.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IniFiles
{
	public class IniSection
	{
		private readonly List<IniSectionEntry> _entries = new List<IniSectionEntry>();

		public IniSection(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public IList<IniSectionEntry> Entries
		{
			get { return _entries; }
		}

		/// <summary>
		/// Keys are matched without regard to case; null when the key is missing.
		/// </summary>
		public IniSectionEntry GetSectionEntry(string name)
		{
			return _entries.Find(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Sets the value of an existing key, else appends a new entry.
		/// </summary>
		public IniSectionEntry AddEntry(string name, string value)
		{
			IniSectionEntry entry = GetSectionEntry(name);
			if (entry == null)
			{
				entry = new IniSectionEntry(name, value);
				_entries.Add(entry);
			}
			else
			{
				entry.Value = value;
			}
			return entry;
		}
	}
}
