namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Ids of the EtherCAT parameters that the master and slave descriptions carry in their
	/// connectors' host parameter sets.
	/// </summary>
	public static class ETCConstants
	{
		public const long ETC_PHYSADRPARAADR = 1;

		public const long ETC_MASTER_CYCLETIME = 2;

		public const long ETC_AUTOCONFIG = 3;

		public const long ETC_MASTER_SCANALIASADDRESS = 4;

		public const long ETC_AUTOINCPARAADR = 5;

		public const long ETC_STATIONALIAS = 6;

		public const long ETC_PORTSTATUS = 7;

		public const long ETC_PORTNUMBER = 8;

		public const long ETC_CHECKREVISIONNBR = 9;

		public const long ETC_REVNUMBEROFSLAVE = 10;

		public const long ETC_COMPLETEACCESS = 11;

		public const string ETC_DESCR_STATIONALIAS = "Station alias";
	}
}
