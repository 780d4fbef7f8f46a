// Stands in for the host framework's IConverterToIEC.

using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterToIEC
	{
		string GetLiteralText(object value, TypeClass typeClass);

		string GetSingleByteString(string stValue);

		string GetSingleByteString(string stValue, bool bWithQuotes);

		string GetReal(object value, TypeClass typeClass);

		string GetBoolean(bool bValue);

		string GetInteger(object value, TypeClass typeClass);

		string GetDuration(long lMilliseconds);

		string GetDate(DateTime value);

		string GetDateAndTime(DateTime value);

		string GetTimeOfDay(DateTime value);
	}
}
