// Stands in for the host framework's IniSectionEntry, one key = value line of an INI section.
namespace PELTELOR.ElreVia.IniFiles
{
	public class IniSectionEntry
	{
		public IniSectionEntry(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }

		public string Value { get; set; }

		public string GetValue()
		{
			return Value;
		}

		public override string ToString()
		{
			return Name + "=" + Value;
		}
	}
}
