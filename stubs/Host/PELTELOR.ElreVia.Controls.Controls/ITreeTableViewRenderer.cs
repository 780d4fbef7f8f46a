// Stands in for the host framework's ITreeTableViewRenderer.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableViewRenderer
	{
	}
}
