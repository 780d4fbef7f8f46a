// Stands in for the host framework's ObjectModifiedEventHandler.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ObjectModifiedEventHandler(object sender, ObjectModifiedEventArgs e);
}
