// Stands in for the host framework's ISFCElementFactory.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCElementFactory
	{
		ISFCElement Create(Type type);
		ISFCActionAssociation CreateActionAssociation();
		ISFCStep CreateStep();
		ISFCTransition CreateTransition();
		ISFCJump CreateJump();
		ISFCMacro CreateMacro();
		ISFCBranch CreateBranch();
		ISFCSegment CreateSegment();
	}
}
