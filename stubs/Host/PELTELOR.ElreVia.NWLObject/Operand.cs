// Stands in for the host framework's Operand (the NWL object's operand: an expression text with its comment and flags).
namespace PELTELOR.ElreVia.NWLObject
{
	public class Operand : IOperand
	{
		public Operand(string stOperandExpr)
		{
			OperandExpr = stOperandExpr ?? string.Empty;
			Comment = string.Empty;
			Flags = new Flags();
		}

		public int Id { get; set; }

		public string OperandExpr { get; set; }

		public string Comment { get; set; }

		public Flags Flags { get; }

		IFlags IOperand.Flags => Flags;
	}
}
