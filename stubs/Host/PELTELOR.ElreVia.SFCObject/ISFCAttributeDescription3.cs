// Stands in for the host framework's ISFCAttributeDescription3.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttributeDescription3 : ISFCAttributeDescription2
	{
		bool MultiLineEdit { get; set; }
	}
}
