// Stands in for the host framework's IConverterToIEC3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterToIEC3 : IConverterToIEC
	{
		string GetDoubleByteString(string stValue, bool bWithQuotes);
	}
}
