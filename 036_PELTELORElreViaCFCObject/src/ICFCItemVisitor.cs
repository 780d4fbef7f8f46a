using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle eines 'Visitor' eines ICFCItem. Da Visitor noch nicht released ist,wird CFCVisitor verwendet
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItemVisitor
    {
		/// <summary>
		/// Double dispatch: each item's Accept calls the Visit overload for its own kind.
		/// </summary>
		void Visit (ICFCImplementationObject impl);
		void Visit(ICFCElement item);
        void Visit(ICFCText item);
		void Visit (ICFCPin item);
		void Visit (ICFCConnection item);
		void Visit (ICFCParameter item);
	}

	/// <summary>
	/// Enhanced ICFCItemVisitor.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCItemVisitor2 : ICFCItemVisitor
	{
		/// <summary>
		/// Pages only reach visitors that implement this second interface.
		/// </summary>
		void Visit(ICFCPage item);
	}
}
