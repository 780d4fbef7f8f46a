// Stands in for the host framework's BoxTreeOperand: an operand as the input of a network item, whose flags are its operand's.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeOperand : BoxTreeItem, IBoxTreeOperand
	{
		public BoxTreeOperand(IOperand operand)
		{
			Operand = operand;
			Flags = (operand as Operand)?.Flags ?? Flags;
		}

		public IOperand Operand { get; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitOperand(this);
		}
	}
}
