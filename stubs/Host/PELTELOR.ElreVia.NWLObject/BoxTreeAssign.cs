// Stands in for the host framework's BoxTreeAssign: the value of a tree assigned to one or more outputs.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeAssign : BoxTreeItem, IBoxTreeAssign
	{
		public BoxTreeAssign(IBoxTree rvalue, IOperandList outputs)
		{
			RValue = rvalue;
			Outputs = outputs ?? new OperandList();
		}

		public IBoxTree RValue { get; set; }

		public IOperandList Outputs { get; set; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitAssign(this);
		}
	}
}
