// Stands in for the host framework's ObjectAddedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectAddedEventArgs : ObjectEventArgs
	{
		public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, object pastedObject)
			: base(nProjectHandle, objectGuid)
		{
			PastedObject = pastedObject;
		}

		/// <summary>
		/// The event of an object added at the index among its siblings (-1: at the end).
		/// </summary>
		public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, int nIndex, object pastedObject)
			: this(nProjectHandle, objectGuid, pastedObject)
		{
			Index = nIndex;
		}

		public int Index { get; } = -1;

		/// <summary>
		/// The pasted object the new object comes from, or null when it was not pasted.
		/// </summary>
		public object PastedObject { get; }
	}
}
