// Stands in for the host framework's delegate by which an additional DTM control reports a change.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public delegate void FdtAdditionalControlIsModifed(object sender, EventArgs e);
}
