// Stands in for the host framework's IStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStatement : IExprement
	{
		void AcceptVisitor(IExprVisitor visitor);
		void AddError(string stError);

		bool GetFlag(StatementFlag flag);
	}
}
