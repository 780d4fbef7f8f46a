// Stands in for the host framework's IPropertyAccessorEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyEditor
{
	public interface IPropertyAccessorEditor : IEditor
	{
	}
}
