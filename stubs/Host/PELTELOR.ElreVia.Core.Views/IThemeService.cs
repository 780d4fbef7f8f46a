// Stands in for the host framework's IThemeService.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IThemeService
	{
	}
}
