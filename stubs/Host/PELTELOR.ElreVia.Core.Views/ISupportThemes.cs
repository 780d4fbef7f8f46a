// Stands in for the host framework's ISupportThemes.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ISupportThemes
	{
	}
}
