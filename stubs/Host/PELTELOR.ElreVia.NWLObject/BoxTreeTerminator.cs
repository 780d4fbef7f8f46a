// Stands in for the host framework's BoxTreeTerminator: a tree that ends without an output.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeTerminator : BoxTreeItem, IBoxTreeTerminator
	{
		public BoxTreeTerminator(IBoxTree input)
		{
			Input = input;
		}

		public IBoxTree Input { get; set; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			(visitor as IBoxTreeVisitor3)?.Visit(this);
		}
	}
}
