// Stands in for the host framework's theme service: the colours of the active theme by section, as they are set on it; no theme is set by default, so the editors keep their own colours.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[TypeGuid("{7C1E5A3B-9D2F-4E6A-8B0C-1F2E3D4C5B6A}")]
	public class HostThemeService : IThemeService
	{
		/// <summary>
		/// The colours of each section of the active theme, by their names.
		/// </summary>
		public Dictionary<string, Dictionary<string, Color?>> Sections { get; } = new Dictionary<string, Dictionary<string, Color?>>(StringComparer.OrdinalIgnoreCase);

		public IEnumerable<KeyValuePair<string, Color?>> GetSectionColors(string stSection)
		{
			Dictionary<string, Color?> colors;
			return Sections.TryGetValue(stSection, out colors) ? colors : new Dictionary<string, Color?>();
		}
	}
}
