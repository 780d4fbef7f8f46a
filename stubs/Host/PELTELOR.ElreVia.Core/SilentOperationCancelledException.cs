// Stands in for the host framework's SilentOperationCancelledException.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class SilentOperationCancelledException : Exception
	{
		public SilentOperationCancelledException()
			: base("The operation has been cancelled.")
		{
		}
	}
}
