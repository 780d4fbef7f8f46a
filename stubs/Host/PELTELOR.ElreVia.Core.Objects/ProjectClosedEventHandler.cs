// Stands in for the host framework's ProjectClosedEventHandler.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ProjectClosedEventHandler(object sender, ProjectClosedEventArgs e);
}
