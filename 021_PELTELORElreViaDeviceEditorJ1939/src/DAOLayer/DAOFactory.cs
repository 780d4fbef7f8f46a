using System;
using System.Data;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public abstract class DAOFactory : IDisposable
    {
        private enum DatabaseType
        {
            NONE,
            SQ_LITE,
            DBC,
        }

        /// <summary>
        /// Opens a database connection - Uses path to open
        /// </summary>
        internal abstract IDbConnection OpenConnection();
        public abstract IPGDAO GetPgDao();
        public abstract ISignalDAO GetSignalDao();
        public abstract bool SaveToFile(string filePath, out string error);
        public IDbConnection Connection { get; internal set; }


        public static DAOFactory GetDaoFactory(string sDatabasePath)
        {
            DAOFactory daoFactory;
            var databaseType = DatabaseType.NONE;

            // Matching is case-insensitive. A null path throws here. Any name ending in "db", not
            // only ".db", is opened as SQLite, and ":memory:" gives an in-memory store.
            if (sDatabasePath.EndsWith(".dbc", StringComparison.InvariantCultureIgnoreCase))
            {
                databaseType = DatabaseType.DBC;
            }
            else if (sDatabasePath.EndsWith("db", StringComparison.InvariantCultureIgnoreCase) || sDatabasePath.Equals(":memory:", StringComparison.InvariantCultureIgnoreCase))
            {
                databaseType = DatabaseType.SQ_LITE;
            }
            

            switch (databaseType)
            {
                case DatabaseType.SQ_LITE:
                    daoFactory = new SqLiteDaoFactory(sDatabasePath);
                    break;
                case DatabaseType.DBC:
                    daoFactory = new DbcDaoFactory(sDatabasePath);
                    break;
                default:
                    // An unrecognised file name returns null and opens no connection, so callers
                    // must check for null.
                    return null;
            }
            // The returned factory already holds an open connection, which the caller must release
            // by disposing the factory.
            daoFactory.Connection = daoFactory.OpenConnection();
            
            return daoFactory;
        }


        /// <summary>
        /// Call the method when the the underlying database is changed
        /// </summary>
        protected void ReleaseUnmanagedResources()
        {
            // This is needed to avoid "The database file is locked" exception.
            Connection?.Close();
            Connection?.Dispose();
            // Clearing the reference makes a second Dispose call do nothing.
            Connection = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            ReleaseUnmanagedResources();
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppress destruction as we made this class IDisposable due to the database connection Object.
            GC.SuppressFinalize(this);
        }
    }
}
