// Stands in for the host framework's IScope2.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IScope2 : IScope
	{
		ISignature[] FindSignature(IExpression expression);
	}
}
