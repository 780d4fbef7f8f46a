using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Dictionary keyed by names that compares the keys case-insensitively, as IEC identifiers do.
	/// </summary>
	public class LDictionaryCI<TValue> : LDictionary<string, TValue>
	{
		public LDictionaryCI()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}
	}
}
