/*
 * Finds the name of a J1939 SPN by looking it up in the default signal database. It returns the
 * unknown-SPN text when nothing matches or anything fails.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using System.IO;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    /// <summary>
    /// converts the SAE J1939 SPN Number to an understandable form
    /// </summary>
    internal static class SpnConverter
    {
        #region Methods (1) 

        // Public Methods (1) 

        public static string Convert(string stText)
        {
            string sSpnDescription =SpnStrings.UnkownSpn;

            try
            {
                UInt32 uiFormat = UInt32.Parse(stText);

                // A new database factory is opened on every call and disposed when the using block
                // ends.
                using (DAOFactory df = DAOFactory.GetDaoFactory(Path.Combine(J1939Helper.GetDatabaseFolder(), J1939Constants.DEFAULT_DATABASE_NAME)))
                {
                    var dao = df.GetSignalDao();
                    var signals = dao.FindSignalsBySPN(uiFormat);
                    // When several signals share the SPN, the name of the first one returned is
                    // used.
                    if (signals.Any())
                    {
                        sSpnDescription = signals[0].sName;
                    }
                    dao.Close();
                }
            }
            catch
            {

            }
            return sSpnDescription;
        } 
        #endregion 
    }
}
