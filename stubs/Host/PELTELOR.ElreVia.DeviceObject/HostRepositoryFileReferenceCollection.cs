// Stands in for the host framework's additional files of a device description, by key.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRepositoryFileReferenceCollection : IRepositoryFileReferenceCollection
	{
		private readonly Dictionary<string, IRepositoryFileReference> _files = new Dictionary<string, IRepositoryFileReference>();

		public IRepositoryFileReference this[string stKey]
		{
			get
			{
				IRepositoryFileReference file;
				return _files.TryGetValue(stKey, out file) ? file : null;
			}
		}

		public void Add(string stKey, IRepositoryFileReference file)
		{
			_files[stKey] = file;
		}
	}
}
