// Stands in for the host framework's ISingleLineIECTextEditor11.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor11 : ISingleLineIECTextEditor3
	{
	}
}
