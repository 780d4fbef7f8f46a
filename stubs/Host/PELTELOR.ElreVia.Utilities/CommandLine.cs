// Stands in for the host framework's CommandLine: it reads "--name value" (or "--name=value") options and "--name" switches from the program's arguments, ignoring case.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
	public class CommandLine
	{
		private readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public CommandLine()
			: this(Environment.GetCommandLineArgs().Skip(1).ToArray())
		{
		}

		public CommandLine(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				if (!args[i].StartsWith("--", StringComparison.Ordinal))
					continue;
				string stName = args[i].Substring(2);
				string stValue = null;
				int iEquals = stName.IndexOf('=');
				if (iEquals >= 0)
				{
					stValue = stName.Substring(iEquals + 1);
					stName = stName.Substring(0, iEquals);
				}
				else if (i + 1 < args.Length && !args[i + 1].StartsWith("--", StringComparison.Ordinal))
				{
					stValue = args[++i];
				}
				_options[stName] = stValue;
			}
		}

		public bool ContainsSwitch(string stName)
		{
			return _options.ContainsKey(stName);
		}

		public string GetOptionValue(string stName)
		{
			string stValue;
			return _options.TryGetValue(stName, out stValue) ? stValue : null;
		}
	}
}
