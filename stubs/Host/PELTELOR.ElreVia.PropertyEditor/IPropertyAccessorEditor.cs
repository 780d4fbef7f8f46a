// Stands in for the host framework's IPropertyAccessorEditor.
using System;

namespace PELTELOR.ElreVia.PropertyEditor
{
	public interface IPropertyAccessorEditor
	{
	}
}
