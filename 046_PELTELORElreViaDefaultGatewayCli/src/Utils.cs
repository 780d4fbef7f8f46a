using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal static class Utils
	{
		/// <summary>
		/// The handle of no gateway.
		/// </summary>
		internal const ulong INVALID_HANDLE = 0;

		/// <summary>
		/// The TCP/IP driver of the gateway client library.
		/// </summary>
		internal static readonly Guid GUID_DRIVERTCPIP = new Guid("{221ED8B5-EF13-4F12-B4AA-C16F66291F2D}");

		/// <summary>
		/// Turns a failed result of the gateway client library into the exception that tells of it.
		/// </summary>
		internal static void ThrowResultException(ERROR result)
		{
			if (result == ERROR.ERR_CONNECTION_CLOSED)
				throw new GWException(Strings.ErrGwConnectionClosed);
			throw new GWException(string.Format("Unknown error: 0x{0:X}", (int)result));
		}
	}
}
