// Stands in for the host framework's ISingleLineIECTextEditor3.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor3
	{
	}
}
