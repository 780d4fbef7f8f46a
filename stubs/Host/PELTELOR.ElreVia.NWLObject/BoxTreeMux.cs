// Stands in for the host framework's BoxTreeMux: the end of a branch.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeMux : BoxTreeItem, IBoxTreeMux
	{
		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitMux(this);
		}
	}
}
