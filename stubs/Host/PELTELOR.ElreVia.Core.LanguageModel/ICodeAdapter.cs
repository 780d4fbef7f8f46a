// Stands in for the host framework's ICodeAdapter.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Declares queries on type classes and operators, and calls that generate code.
	/// </summary>
	public interface ICodeAdapter
	{
		bool AddError(string stError);
		bool IsLInteger(TypeClass tc);
		ICompiledPOU CurrentPOU { get; }
		IExprement CurrentExpression { get; }
		IDataManager DataManager { get; }
		ISignature FindSignature(int nSignatureId);
		void Generate(IExprement expr);
		int GetInstancePtrOffset(ISignature signature);
		string GetOperatorText(Operator op);
		int GetTypeSize(TypeClass tc);
		bool IsCommutative(Operator op);
		bool IsComparison(Operator op);
		bool IsLType(TypeClass tc);
		bool IsReal(TypeClass tc);
		bool IsScalar(TypeClass tc);
		bool IsSigned(TypeClass tc);
		bool IsString(TypeClass tc);
		IJumpTable[] MakeJumpTables(ICaseStatement casest, int nMinEntries);
		string MakeUniqueLabel(string stPrefix);
		Operator NegateCondition(Operator op);
	}
}
