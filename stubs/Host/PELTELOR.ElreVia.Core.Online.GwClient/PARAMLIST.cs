// Stands in for the host framework's PARAMLIST: the parameter values passed to a gateway connect.
using System;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct PARAMLIST : IDisposable
	{
		public uint nNumParams;

		public PARAM[] paramsList;

		public void Dispose()
		{
			nNumParams = 0;
			paramsList = null;
		}
	}
}
