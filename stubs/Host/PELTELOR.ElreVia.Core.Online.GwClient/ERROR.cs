// Stands in for the host framework's ERROR: the result codes of the gateway client library.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public enum ERROR
	{
		ERR_OK = 0,
		ERR_FAILED = 1,
		ERR_PARAMETER = 2,
		ERR_NO_OBJECT = 3,
		ERR_ASYNC = 4,
		ERR_CONNECTION_CLOSED = 5
	}
}
