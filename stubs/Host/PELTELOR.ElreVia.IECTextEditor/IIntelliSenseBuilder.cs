// Stands in for the host framework's IIntelliSenseBuilder.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public interface IIntelliSenseBuilder
	{
	}
}
