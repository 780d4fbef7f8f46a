// Stands in for the host framework's ILocalizableEditor.
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public interface ILocalizableEditor
	{
	}
}
