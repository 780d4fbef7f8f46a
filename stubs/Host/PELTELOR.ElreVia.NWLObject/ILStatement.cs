// Stands in for the host framework's ILStatement (the NWL object's line of an IL network: prefix, operator, operand and postfix).
namespace PELTELOR.ElreVia.NWLObject
{
	public class ILStatement : IILStatement
	{
		public ILStatement(string stPreFix, string stOperator, string stOperand, string stPostFix)
		{
			PreFix = stPreFix ?? string.Empty;
			Operator = stOperator;
			Operand = new Operand(stOperand);
			PostFix = stPostFix ?? string.Empty;
		}

		public int Id { get; set; }

		public string PreFix { get; }

		public string Operator { get; }

		public IOperand Operand { get; }

		public string PostFix { get; }
	}
}
