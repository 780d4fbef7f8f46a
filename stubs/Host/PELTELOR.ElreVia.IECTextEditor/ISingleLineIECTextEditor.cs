// Stands in for the host framework's ISingleLineIECTextEditor.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface ISingleLineIECTextEditor
	{
	}
}
