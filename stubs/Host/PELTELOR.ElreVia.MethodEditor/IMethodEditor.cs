// Stands in for the host framework's IMethodEditor.
using System;

namespace PELTELOR.ElreVia.MethodEditor
{
	public interface IMethodEditor
	{
	}
}
