// Stands in for the host framework's FieldChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class FieldChangedEventArgs : EventArgs
	{
	}
}
