// Stands in for the host framework's BoxTreeSymbolInfoSetter: visits a box tree before it is exported and tells the type provider which
// operands feed BOOL pins of boxes.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeSymbolInfoSetter : IBoxTreeVisitor4
	{
		private readonly TypeProvider _typeProvider;

		public BoxTreeSymbolInfoSetter(int nProjectHandle, Guid objectGuid, TypeProvider typeProvider)
		{
			_typeProvider = typeProvider;
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			string[] types = ibtb.InputParams != null ? ibtb.InputParams.Types : null;
			for (int i = 0; i < ibtb.InputItemList.Length; i++)
			{
				IBoxTreeOperand operand = ibtb.InputItemList[i] as IBoxTreeOperand;
				if (operand != null && types != null && i < types.Length && string.Equals(types[i], "BOOL", StringComparison.OrdinalIgnoreCase))
					_typeProvider.SetBooleanPin(operand.Operand);
				ibtb.InputItemList[i]?.Visit(this);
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
