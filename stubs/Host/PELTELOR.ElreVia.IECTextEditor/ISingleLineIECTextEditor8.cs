// Stands in for the host framework's ISingleLineIECTextEditor8.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor8 : ISingleLineIECTextEditor3
	{
	}
}
