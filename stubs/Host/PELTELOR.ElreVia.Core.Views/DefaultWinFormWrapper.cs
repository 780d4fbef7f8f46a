// Stands in for the host framework's DefaultWinFormWrapper: it wraps a form as the owner of dialogs.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
	public class DefaultWinFormWrapper : IWinFormWrapper
	{
		private readonly Form _form;

		public DefaultWinFormWrapper(Form form)
		{
			_form = form;
		}

		public IntPtr Handle
		{
			get { return _form.Handle; }
		}

		public bool InvokeRequired
		{
			get { return _form.InvokeRequired; }
		}

		public object Invoke(Delegate method, params object[] args)
		{
			return _form.Invoke(method, args);
		}
	}
}
