// Stands in for the host framework's ITaggedServiceWriter.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITaggedServiceWriter : IServiceWriter
	{
		IDataNodeWriter AddDataTag(int nTagId, ContentAlignment alignment);

		IComplexNodeWriter AddComplexTag(int nTagId);
	}
}
