// Stands in for the host framework's ISFCAttributeCategory.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttributeCategory
	{
		Guid Factory { get; set; }
		Guid ParentCategory { get; set; }
		Guid Id { get; set; }
		string Identifier { get; set; }
		string Title { get; set; }
		string Description { get; set; }
	}
}
