/*
 * Delegate type for looking up a diagram shape by its unique Guid.
 */
using System;
using Nevron.Diagram;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
	public delegate NShape FindShapeByUniqueId(Guid uniqueId);
}
