/*
 * Looks up the parameter group name for a decimal PGN text in the default J1939 database file
 * inside the database folder. Returns the unknown-SPN text when nothing is found.
 */
using System.IO;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
	internal static class PgnConverter
	{
		public static string Convert(string stText)
		{
			string spnName = SpnStrings.UnkownSpn;

			// Any exception, such as unparsable text or a database that can't be opened, is
			// swallowed, and the default name is returned.
			try
			{
				var pgConverter = new PGN
				{
					uiPgn = uint.Parse(stText)
				};
				if (pgConverter.Type == ParameterGroup.PGType.P2P)
					pgConverter.PDUSpecific = 0;

				using (var factory =
					DAOFactory.GetDaoFactory(Path.Combine(J1939Helper.GetDatabaseFolder(), J1939Constants.DEFAULT_DATABASE_NAME)))
				{
					var pgDao = factory.GetPgDao();

					var pg = pgDao.FindPGByPGN(pgConverter.uiPgn);
					if (pg != null)
						spnName = pg.sName;

					pgDao.Close();
				}
			}
			catch
			{
			}

			return spnName;
		}
	}
}
