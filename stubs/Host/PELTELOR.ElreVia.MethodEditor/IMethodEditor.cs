// Stands in for the host framework's IMethodEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.MethodEditor
{
	public interface IMethodEditor : IEditor
	{
	}
}
