// Stands in for the TCI support COM server (an outside assembly the device tools call back): gives its ProgID.
namespace TCISupportCOMServer
{
	public class Contract
	{
		public static string GetProgID()
		{
			return "TCISupportCOMServer.ComServer";
		}
	}
}
