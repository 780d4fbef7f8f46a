// Stands in for the host framework's ISFCPropertyFlagData.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCPropertyFlagData
	{
		bool Use { get; set; }
		bool Declare { get; set; }
		void AssignFrom(ISFCPropertyFlagData source);
	}
}
