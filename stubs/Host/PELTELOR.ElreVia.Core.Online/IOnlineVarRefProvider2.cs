// Stands in for the host framework's IOnlineVarRefProvider2.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRefProvider2
	{
		/// <summary>
		/// A reference that reads the current value of the expression from the application.
		/// </summary>
		IOnlineVarRef CreateOnlineVarRef(IExpression expression);
	}
}
