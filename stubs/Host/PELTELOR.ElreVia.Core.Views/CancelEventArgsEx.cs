// Stands in for the host framework's CancelEventArgsEx.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public class CancelEventArgsEx : System.ComponentModel.CancelEventArgs
	{
	}
}
