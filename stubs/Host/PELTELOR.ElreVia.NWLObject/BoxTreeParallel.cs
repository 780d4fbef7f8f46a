// Stands in for the host framework's BoxTreeParallel: the parallel branches of a ladder network.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeParallel : BoxTreeItem, IBoxTreeParallel
	{
		public BoxTreeParallel(IBoxTree input, IBoxTree[] trees, OperationMode mode)
		{
			Input = input;
			Trees = trees ?? new IBoxTree[0];
			Mode = mode;
		}

		public IBoxTree Input { get; set; }

		public IBoxTree[] Trees { get; set; }

		public OperationMode Mode { get; set; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			(visitor as IBoxTreeVisitor4)?.Visit(this);
		}
	}
}
