// Stands in for the host framework's IComplexNodeWriter.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IComplexNodeWriter
	{
		IDataNodeWriter AddDataTag(int nTagId, ContentAlignment alignment = ContentAlignment.Align40);
	}
}
