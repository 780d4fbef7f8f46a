// Stands in for the host framework's LibManItemEventArgs.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public class LibManItemEventArgs : EventArgs
	{
	}
}
