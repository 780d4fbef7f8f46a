namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Clears the parameter names of boxes that only number their pins ("In1", "In2", "Out1"…), as
	/// the exporter names pins that have no name of their own, so such pins are unnamed again.
	/// </summary>
	internal class NWLUnnecessaryParameterNamesRemover : IBoxTreeVisitor4
	{
		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			ClearNumbered(ibtb.InputParams != null ? ibtb.InputParams.Names : null, "In");
			ClearNumbered(ibtb.OutputParams != null ? ibtb.OutputParams.Names : null, "Out");
			foreach (IBoxTree input in ibtb.InputItemList)
				input?.Visit(this);
		}

		private static void ClearNumbered(string[] names, string stPrefix)
		{
			for (int i = 0; names != null && i < names.Length; i++)
			{
				if (names[i] == stPrefix + (i + 1).ToString())
					names[i] = string.Empty;
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			ibta.RValue?.Visit(this);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			ibtdm.Input?.Visit(this);
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
			ibtt.Input?.Visit(this);
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			ibtp.Input?.Visit(this);
			foreach (IBoxTree tree in ibtp.Trees)
				tree?.Visit(this);
		}
	}
}
