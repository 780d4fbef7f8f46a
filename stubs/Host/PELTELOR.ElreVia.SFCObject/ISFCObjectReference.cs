// Stands in for the host framework's ISFCObjectReference.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCObjectReference
	{
		string Name { get; set; }
		Guid ObjectGuid { get; set; }
		Guid OwnerObjectGuid { get; set; }
		SFCReferencedObjectType RefType { get; set; }
		ISFCAttribute Attribute { get; set; }
		ISFCTransition Transition { get; set; }
		ISFCStep Step { get; set; }
		bool Embedded { get; set; }
	}
}
