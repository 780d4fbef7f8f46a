// Stands in for the host framework's IExportableOption.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IExportableOption
	{
	}
}
