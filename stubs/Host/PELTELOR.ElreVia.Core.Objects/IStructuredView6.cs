// Stands in for the host framework's IStructuredView6.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IStructuredView6 : IStructuredView
	{
		/// <summary>
		/// Raised before a pasted or dropped object is added; a handler refuses it by throwing.
		/// </summary>
		event EventHandler<SVNodeAddingEventArgs> NodeAdding;
	}
}
