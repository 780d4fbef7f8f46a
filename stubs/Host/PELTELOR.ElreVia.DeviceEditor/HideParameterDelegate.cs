// Stands in for the host framework's HideParameterDelegate.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public delegate bool HideParameterDelegate(long lParameterId, string[] componentPath);
}
