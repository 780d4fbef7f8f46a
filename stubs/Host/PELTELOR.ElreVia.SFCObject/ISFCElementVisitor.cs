// Stands in for the host framework's ISFCElementVisitor.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCElementVisitor
	{
		void VisitStep(ISFCStep sfcstep);
		void VisitTransition(ISFCTransition sfctrans);
		void VisitJump(ISFCJump sfcjump);
		void VisitMacro(ISFCMacro sfcmacro);
		void VisitBranch(ISFCBranch sfcbranch);
		void VisitSegment(ISFCSegment sfcsegment);
		void VisitActionAssociation(ISFCActionAssociation sfcaa);
	}
}
