// Stands in for the host framework's IOptionKey.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionKey
	{
		string Name { get; }

		IOptionKey ParentKey { get; }

		string[] SubKeyNames { get; }

		string[] ValueNames { get; }

		IOptionKey CreateSubKey(string stSubKey);

		IOptionKey OpenSubKey(string stSubKey);

		void DeleteSubKey(string stSubKey);

		bool HasSubKey(string stSubKey);

		object this[string stValue] { get; set; }

		void DeleteValue(string stValue);

		bool HasValue(string stValue, Type type);
	}
}
