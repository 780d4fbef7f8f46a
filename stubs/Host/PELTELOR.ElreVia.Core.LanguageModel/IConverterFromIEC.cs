// Stands in for the host framework's IConverterFromIEC.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterFromIEC
	{
		/// <summary>
		/// The milliseconds of an IEC duration literal such as "T#1s500ms".
		/// </summary>
		long GetDuration(string stValue);

		void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass);

		void GetInteger(string stLiteral, out object value, out TypeClass typeClass);

		void GetReal(string stLiteral, out object value, out TypeClass typeClass);

		bool GetBoolean(string stLiteral);

		string GetDoubleByteString(string stLiteral);

		string GetSingleByteString(string stLiteral);

		DateTime GetDate(string stValue);

		DateTime GetDateAndTime(string stValue);

		DateTime GetTimeOfDay(string stValue);
	}
}
