// Stands in for the host framework's IApplicationObject8.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public interface IApplicationObject8 : IApplicationObject4
	{
		IMetaObject MetaObject { get; }

		IList<string> EncryptedDownloadX509Thumbprints { get; }

		void SetEncryptedDownloadX509Thumbprints(string[] thumbprints);
	}
}
