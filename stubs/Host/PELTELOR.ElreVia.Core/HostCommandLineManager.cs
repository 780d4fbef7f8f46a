// Stands in for the host framework's command line manager: it reads "--name value" options and "--name" switches from the arguments set on it.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
	public class HostCommandLineManager : ICommandLineManager
	{
		private readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public HostCommandLineManager()
		{
		}

		public HostCommandLineManager(string[] args)
		{
			SetArguments(args);
		}

		public void SetArguments(string[] args)
		{
			_options.Clear();
			for (int i = 0; i < args.Length; i++)
			{
				if (!args[i].StartsWith("--") && !args[i].StartsWith("/"))
					continue;
				string stName = args[i].TrimStart('-', '/');
				string stValue = null;
				int iEquals = stName.IndexOf('=');
				if (iEquals >= 0)
				{
					stValue = stName.Substring(iEquals + 1);
					stName = stName.Substring(0, iEquals);
				}
				else if (i + 1 < args.Length && !args[i + 1].StartsWith("--"))
				{
					stValue = args[++i];
				}
				_options[stName] = stValue;
			}
		}

		public bool HasSwitch(string stName)
		{
			return _options.ContainsKey(stName);
		}

		public string GetOption(string stName)
		{
			string stValue;
			return _options.TryGetValue(stName, out stValue) ? stValue : null;
		}
	}
}
