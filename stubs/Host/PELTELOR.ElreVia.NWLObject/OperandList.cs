// Stands in for the host framework's OperandList (the outputs of a box or an assignment).
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject
{
	public class OperandList : IOperandList
	{
		public OperandList(params IOperand[] operands)
		{
			List = operands ?? new IOperand[0];
		}

		public IOperand[] List { get; set; }
	}
}
