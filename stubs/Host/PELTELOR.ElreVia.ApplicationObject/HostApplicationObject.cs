// Stands in for the host framework's application object: it holds the thumbprints of the certificates for encrypted downloads.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
	[TypeGuid("{639b491f-5557-464c-af91-1471bac9f549}")]
	public class HostApplicationObject : HostObject, IApplicationObject8
	{
		[DefaultSerialization("EncryptedDownloadX509Thumbprints")]
		private List<string> _thumbprints = new List<string>();

		public string ApplicationName => MetaObject?.Name;

		public IList<string> EncryptedDownloadX509Thumbprints => _thumbprints;

		public void SetEncryptedDownloadX509Thumbprints(string[] thumbprints)
		{
			_thumbprints = new List<string>(thumbprints ?? new string[0]);
		}
	}
}
