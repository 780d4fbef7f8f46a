// Stands in for the host framework's ViewEventArgs: names the view opened, closed or activated.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public class ViewEventArgs : EventArgs
	{
		public ViewEventArgs(IView view)
		{
			View = view;
		}

		public IView View { get; }
	}
}
