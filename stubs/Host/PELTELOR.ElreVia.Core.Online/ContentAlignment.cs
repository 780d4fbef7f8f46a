// Stands in for the host framework's ContentAlignment.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public enum ContentAlignment
	{
		Align40,
		Align41,
		Align42,
		Align44,
		Align48,
	}
}
