// Stands in for the host framework's OnChangingPreparedValuesEventHandler.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public delegate void OnChangingPreparedValuesEventHandler(object sender, EventArgs e);
}
