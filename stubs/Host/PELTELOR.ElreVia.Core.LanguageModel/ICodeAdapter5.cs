// Stands in for the host framework's ICodeAdapter5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter5 : ICodeAdapter4
	{
		byte[] GetStringBytes(string stValue, TypeClass tc, bool bMotorolaByteOrder, int nAlignment);
	}
}
