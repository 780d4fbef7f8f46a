// Stands in for the host framework's ILibManObject3.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManObject3 : ILibManObject
	{
		ILibManItem[] GetAllLibraries(bool bRecursive);

		int IndexOf(ILibManItem item);

		void RemoveAt(int nIndex);
	}
}
