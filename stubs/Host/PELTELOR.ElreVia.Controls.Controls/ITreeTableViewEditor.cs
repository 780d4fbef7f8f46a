// Stands in for the host framework's ITreeTableViewEditor.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableViewEditor
	{
	}
}
