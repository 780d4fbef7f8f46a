// Stands in for the host framework's IPrecompileScope6.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileScope6 : IPrecompileScope5
	{
		IIdentifierInfo[] GetIdentifierInfo(string stExpression);
	}
}
