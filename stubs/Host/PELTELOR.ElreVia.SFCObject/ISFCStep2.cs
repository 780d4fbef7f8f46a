// Stands in for the host framework's ISFCStep2.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCStep2 : ISFCStep
	{
		IObject EmbeddedMainAction { get; }
		IObject EmbeddedEntryAction { get; }
		IObject EmbeddedExitAction { get; }
		IList<IObjectProperty> EmbeddedMainActionProperties { get; }
		IList<IObjectProperty> EmbeddedEntryActionProperties { get; }
		IList<IObjectProperty> EmbeddedExitActionProperties { get; }
	}
}
