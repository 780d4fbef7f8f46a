/*
 * Walks the tree pre-order: each node goes to the analyzer before its children are visited, and
 * null children are skipped. Mux nodes are analyzed without descending.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Walks a box tree and hands every item of it to an analyzer.
	/// </summary>
	internal class NWLItemVisitor : IBoxTreeVisitor4
	{
		private readonly NWLItemBoxedAnalyzer _analyzer;

		internal NWLItemVisitor(NWLItemBoxedAnalyzer analyzer)
		{
			_analyzer = analyzer;
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			_analyzer.Analyze(ibto);
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			_analyzer.Analyze(ibtb);
			// Inputs are visited in list order.
			foreach (IBoxTree input in ibtb.InputItemList)
				input?.Visit(this);
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			_analyzer.Analyze(ibta);
			// Only RValue is walked further.
			ibta.RValue?.Visit(this);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			_analyzer.Analyze(ibtdm);
			ibtdm.Input?.Visit(this);
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			_analyzer.Analyze(ibtm);
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
			_analyzer.Analyze(ibtt);
			ibtt.Input?.Visit(this);
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			_analyzer.Analyze(ibtp);
			// The Input is visited before any of the parallel Trees.
			ibtp.Input?.Visit(this);
			foreach (IBoxTree tree in ibtp.Trees)
				tree?.Visit(this);
		}
	}
}
