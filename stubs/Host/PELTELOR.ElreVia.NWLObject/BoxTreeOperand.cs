// Stands in for the host framework's BoxTreeOperand: an operand as the input of a network item.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeOperand : BoxTreeItem, IBoxTreeOperand
	{
		public BoxTreeOperand(IOperand operand)
		{
			Operand = operand;
		}

		public IOperand Operand { get; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitOperand(this);
		}
	}
}
