// Stands in for the host framework's box-tree items (the NWL object's model of a network): the id and flags they all have.
namespace PELTELOR.ElreVia.NWLObject
{
	public abstract class BoxTreeItem : IBoxTree
	{
		protected BoxTreeItem()
		{
			Flags = new Flags();
		}

		public int Id { get; set; }

		public Flags Flags { get; set; }

		IFlags IBoxTree.Flags => Flags;

		public abstract void Visit(IBoxTreeVisitor visitor);
	}
}
