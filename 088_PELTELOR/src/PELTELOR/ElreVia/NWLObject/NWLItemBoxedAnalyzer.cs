namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Looks at the items of a branch and tells whether one of them is a box that calls a
	/// function, function block or method rather than an operator.
	/// </summary>
	internal class NWLItemBoxedAnalyzer
	{
		public bool HasCallableBox { get; private set; }

		internal void Analyze(IBoxTree ibt)
		{
			IBoxTreeBox ibtb = ibt as IBoxTreeBox;
			if (ibtb != null && !(Common.OperatorLikeCall(ibtb) && Common.GetOperator(ibtb) != null))
				HasCallableBox = true;
		}
	}
}
