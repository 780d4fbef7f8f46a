// Stands in for the host framework's IRiscBackEndWithMemoryOperands2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndWithMemoryOperands2
	{
		bool IsMemoryOperand(IExpression expr, TypeClass tc, Operator op);
		void CodeRegisterMemoryOperatorEx(Operator op, TypeClass tc, ref IRegister reg, IExpression expr);
	}
}
