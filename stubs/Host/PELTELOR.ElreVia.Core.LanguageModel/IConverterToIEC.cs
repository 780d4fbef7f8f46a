// Stands in for the host framework's IConverterToIEC.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterToIEC
	{
		string GetLiteralText(object value, TypeClass typeClass);

		string GetSingleByteString(string stValue);

		string GetBoolean(bool bValue);

		string GetInteger(object value, TypeClass typeClass);
	}
}
