// Stands in for the host framework's IIoModuleIterator.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IIoModuleIterator : IDisposable
	{
		IIoModule Current { get; }

		bool MoveToFirstChild();

		bool MoveToNextSibling();

		bool MoveToParent();
	}
}
