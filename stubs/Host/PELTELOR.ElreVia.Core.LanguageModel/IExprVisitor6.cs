// Stands in for the host framework's IExprVisitor6: the visits of the later node kinds.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprVisitor6 : IExprVisitor2
	{
		void visit(ICallInstanceExpression node);

		void visit(ICastExpression node);

		void visit(ICommentStatement node);

		void visit(ICompilerVersionExpression node);

		void visit(ICurrentTaskExpression node);

		void visit(IEnumDeclarationListStatement node);

		void visit(IEnumDeclarationStatement node);

		void visit(IErrorExpression node);

		void visit(IErrorStatement node);

		void visit(IIsEnumTypeExpression node);

		void visit(IMultipleIndexInitialization node);

		void visit(IArrayInitialization node);

		void visit(INamespaceAccessExpression node);

		void visit(INewExpression node);

		void visit(INullExpression node);

		void visit(IPOUDeclarationStatement node);

		void visit(IPoolScopeExpression node);

		void visit(IQualifiedNameExpression node);

		void visit(IRuntimeVersionExpression node);

		void visit(IStructureInitialization node);

		void visit(ISystemScopeExpression node);

		void visit(ITypeDeclarationStatement node);

		void visit(ITypeExpression node);

		void visit(IVariableDeclarationListStatement node);

		void visit(IVariableDeclarationStatement node);
	}
}
