// Stands in for the host framework's BoxTreeDemux: a branch point whose value is kept in a variable and read again by later trees.
namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeDemux : BoxTreeItem, IBoxTreeDemux
	{
		public BoxTreeDemux(int nVarId, IBoxTree input)
		{
			VarId = nVarId;
			Input = input;
		}

		public IBoxTree Input { get; set; }

		public int VarId { get; set; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitDemux(this);
		}
	}
}
