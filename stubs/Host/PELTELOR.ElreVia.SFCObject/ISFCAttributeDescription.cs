// Stands in for the host framework's ISFCAttributeDescription.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttributeDescription : ISFCAttributeCategory
	{
		bool ReadOnly { get; set; }
		bool Hidden { get; set; }
	}
}
