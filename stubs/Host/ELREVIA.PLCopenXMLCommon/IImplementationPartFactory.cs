// Stands in for the host framework's IImplementationPartFactory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public interface IImplementationPartFactory<T>
	{
		T CreateImplementationPart(Comment comment);
		T CreateImplementationPart(Error error);
		T CreateImplementationPart(Connector connector);
		T CreateImplementationPart(Continuation continuation);
		T CreateImplementationPart(ActionBlock actionBlock);
		T CreateImplementationPart(VendorElement vendorElement);
		T CreateImplementationPart(Block block);
		T CreateImplementationPart(InVariable inVariable);
		T CreateImplementationPart(OutVariable outVariable);
		T CreateImplementationPart(InOutVariable inOutVariable);
		T CreateImplementationPart(Label label);
		T CreateImplementationPart(Jump jump);
		T CreateImplementationPart(Return ret);
		T CreateImplementationPart(Step step);
		T CreateImplementationPart(JumpStep jumpStep);
		T CreateImplementationPart(Transition transition);
		T CreateImplementationPart(Divergence divergence);
		T CreateImplementationPart(Convergence convergence);
		T CreateImplementationPart(Coil coil);
		T CreateImplementationPart(Contact contact);
		T CreateImplementationPart(LeftPowerRail leftPowerRail);
		T CreateImplementationPart(RightPowerRail rightPowerRail);
		T CreateImplementationPart(Action action);
	}
}
