// Stands in for the host framework's IArchiveReporter2.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveReporter2 : IArchiveReporter
	{
		void ReportDataSkipped(Type type, string stSerializableValueName);

		void Warn(string stMessage);

		void Cancel(string stMessage);
	}
}
