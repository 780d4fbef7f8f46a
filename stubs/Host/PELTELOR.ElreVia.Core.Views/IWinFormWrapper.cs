// Stands in for the host framework's IWinFormWrapper.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IWinFormWrapper : IWin32Window
	{
		bool InvokeRequired { get; }

		object Invoke(Delegate method, params object[] args);
	}
}
