// Stands in for the host framework's CommandLine: it reads "--name value" (or "--name=value", or with one "-") options and "--name" switches from the program's arguments, ignoring case; other arguments are subjects.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
	public class CommandLine
	{
		private readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> _names = new List<string>();
		private readonly List<string> _subjects = new List<string>();

		public CommandLine()
			: this(Environment.GetCommandLineArgs().Skip(1).ToArray())
		{
		}

		public CommandLine(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				if (!args[i].StartsWith("-", StringComparison.Ordinal))
				{
					_subjects.Add(args[i]);
					continue;
				}
				string stName = args[i].Substring(args[i].StartsWith("--", StringComparison.Ordinal) ? 2 : 1);
				string stValue = null;
				int iEquals = stName.IndexOf('=');
				if (iEquals >= 0)
				{
					stValue = stName.Substring(iEquals + 1).Trim('"');
					stName = stName.Substring(0, iEquals);
				}
				else if (i + 1 < args.Length && !args[i + 1].StartsWith("-", StringComparison.Ordinal))
				{
					stValue = args[++i];
				}
				if (stName.Length == 0)
				{
					Error = "Invalid argument: " + args[i];
					continue;
				}
				if (!_options.ContainsKey(stName))
					_names.Add(stName);
				_options[stName] = stValue;
			}
		}

		public bool HasError => Error != null;

		public string Error { get; private set; }

		/// <summary>The names given with a value, in their order.</summary>
		public string[] Options => _names.Where(n => _options[n] != null).ToArray();

		/// <summary>The names given without a value.</summary>
		public StringDictionary Switches
		{
			get
			{
				StringDictionary switches = new StringDictionary();
				foreach (string stName in _names.Where(n => _options[n] == null))
					switches[stName] = string.Empty;
				return switches;
			}
		}

		/// <summary>The arguments that are neither names nor values.</summary>
		public string[] Subjects => _subjects.ToArray();

		public bool ContainsSwitch(string stSwitch)
		{
			return _options.ContainsKey(stSwitch);
		}

		public string GetOptionValue(string stOption)
		{
			string stValue;
			return _options.TryGetValue(stOption, out stValue) ? stValue : null;
		}
	}
}
