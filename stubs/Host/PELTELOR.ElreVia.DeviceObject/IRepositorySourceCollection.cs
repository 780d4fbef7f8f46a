// Stands in for the host framework's IRepositorySourceCollection.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositorySourceCollection : System.Collections.IEnumerable
	{
		IRepositorySource this[int nIndex] { get; }

		int Count { get; }

		IRepositorySource AddRepositorySource(string stName);

		void RemoveRepositorySource(IRepositorySource source);
	}
}
