// Stands in for the host framework's ISFCAttribute.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttribute : ISFCItem
	{
		Guid AttributeId { get; set; }
		IGenericValue Value { get; set; }
		event SFCAttributeValueChangedEventHandler ValueChanged;
	}
}
