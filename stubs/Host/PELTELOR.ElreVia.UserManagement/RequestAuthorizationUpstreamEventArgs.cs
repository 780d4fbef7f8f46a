// Stands in for the host framework's RequestAuthorizationUpstreamEventArgs.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public class RequestAuthorizationUpstreamEventArgs : EventArgs
	{
		public RequestAuthorizationUpstreamEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; private set; }

		public bool Handled { get; set; }
	}
}
