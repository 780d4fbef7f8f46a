// Stands in for the host framework's IThemeService.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IThemeService
	{
		System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, System.Drawing.Color?>> GetSectionColors(string stSection);
	}
}
