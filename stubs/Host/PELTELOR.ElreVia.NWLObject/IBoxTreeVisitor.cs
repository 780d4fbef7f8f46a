// Stands in for the host framework's IBoxTreeVisitor (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IBoxTreeVisitor
	{
		void VisitOperand(IBoxTreeOperand ibto);

		void VisitBox(IBoxTreeBox ibtb);

		void VisitAssign(IBoxTreeAssign ibta);

		void VisitDemux(IBoxTreeDemux ibtdm);

		void VisitMux(IBoxTreeMux ibtm);
	}
}
