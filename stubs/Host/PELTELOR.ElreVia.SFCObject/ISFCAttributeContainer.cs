// Stands in for the host framework's ISFCAttributeContainer.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttributeContainer
	{
		ISFCAttribute[] Attributes { get; }
		ISFCAttribute GetAttribute(Guid guidAttribute);
		IInputAssistantCategory[] GetInputAssistantCategories(ISFCItem item);
		IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute);
		event SFCAttributeEventHandler AttributeAdded;
	}
}
