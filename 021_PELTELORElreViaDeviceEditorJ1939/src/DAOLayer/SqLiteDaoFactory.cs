/*
 * Opens the SQLite connection the DAOs share, creates the schema for an in-memory database, checks
 * the stored schema version of a file database, and can copy the current database into a file.
 * OpenConnection must run before GetPgDao and GetSignalDao, because it sets both Connection, on
 * which the DAOs build their commands, and _databaseVersion, which they receive at construction. A
 * file database is accepted only when its Properties table holds version 1. Otherwise the
 * connection is closed and null is returned. SaveToFile uses SQLite's online backup to write the
 * open database to a new path.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    internal sealed class SqLiteDaoFactory : DAOFactory
    {
        /// <summary>
        /// The only schema version this code creates and accepts. CreateDatabaseScheme writes it
        /// into Properties, and OpenConnection compares the stored value against it.
        /// </summary>
        private const uint s_newestDatabaseVersion = 1u;
        private readonly string _sDatabasePath;
        /// <summary>
        /// Starts at the newest version, so an in-memory database, which never reads a version,
        /// gives its DAOs the ID layout. For a file, ReadDatabaseVersion overwrites it.
        /// </summary>
        private uint _databaseVersion = s_newestDatabaseVersion;

        internal SqLiteDaoFactory(string sDatabasePath)
        {
            _sDatabasePath = sDatabasePath;
        }

        /// <summary>
        /// Every statement runs in one transaction. If any of them throws, Commit is not reached
        /// and disposing the transaction rolls back, so the database never keeps half a schema.
        /// PG_Signal links through PgID and SignalID, the layout the DAOs use for any version other
        /// than 0.
        /// </summary>
        private static void CreateDatabaseScheme(IDbConnection connection)
        {
            ////////////////////////////////////////////////////////////////////////////
            // Begin transaction
            ////////////////////////////////////////////////////////////////////////////
            using (IDbTransaction transaction = connection.BeginTransaction())
            {
                ////////////////////////////////////////////////////////////////////////////
                // CREATE PG table
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand pgCommand = connection.CreateCommand())
                {
                    pgCommand.CommandText = "CREATE TABLE \"PG\" (\"ID\" INTEGER NOT NULL,\"PGN\" INTEGER NOT NULL,\"Name\" TEXT NOT NULL,\"Description\" TEXT,\"Length\" INTEGER NOT NULL,\"Priority\" INTEGER NOT NULL DEFAULT 3,\"TransmissionRate\" TEXT,\"Spec\" TEXT,PRIMARY KEY(\"ID\" AUTOINCREMENT))";
                    pgCommand.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // CREATE index for PGN
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand pgCommand = connection.CreateCommand())
                {
                    pgCommand.CommandText = "CREATE INDEX \"PGN_Index\" ON \"PG\" (\"PGN\")";
                    pgCommand.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // CREATE Signal table
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand sigCommand = connection.CreateCommand())
                {
                    sigCommand.CommandText = "CREATE TABLE \"Signal\" (\"ID\" INTEGER NOT NULL,\"SPN\" INTEGER NOT NULL,\"Name\" TEXT NOT NULL,\"Description\" TEXT,\"Unit\" TEXT,\"BigEndian\"\tBOOL NOT NULL DEFAULT FALSE,\"BitLength\"\tINTEGER NOT NULL,\"DataType\" INTEGER NOT NULL,\"Min\" NUMERIC NOT NULL,\"Max\" NUMERIC NOT NULL,\"Scaling\" NUMERIC NOT NULL,\"Offset\" NUMERIC NOT NULL,\"Spec\" TEXT,PRIMARY KEY(\"ID\" AUTOINCREMENT))";
                    sigCommand.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // CREATE index for SPN
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand sigCommand = connection.CreateCommand())
                {
                    sigCommand.CommandText = "CREATE INDEX \"SPN_Index\" ON \"Signal\" (\"SPN\")";
                    sigCommand.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // CREATE PG_Signal relation table
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand cmdCreateTableRelation = connection.CreateCommand())
                {
                    cmdCreateTableRelation.CommandText = "CREATE TABLE \"PG_Signal\" (\"ID\" INTEGER NOT NULL,\"PgID\" INTEGER NOT NULL,\"SignalID\" INTEGER NOT NULL,\"BitPos\" INTEGER NOT NULL,FOREIGN KEY(\"SignalID\") REFERENCES \"Signal\"(\"ID\"),FOREIGN KEY(\"PgID\") REFERENCES \"PG\"(\"ID\"),PRIMARY KEY(\"ID\" AUTOINCREMENT))";
                    cmdCreateTableRelation.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // CREATE Properties table
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand cmdCreateTableRelation = connection.CreateCommand())
                {
                    cmdCreateTableRelation.CommandText = "CREATE TABLE \"Properties\" (\"Key\" TEXT NOT NULL,\"Value\" TEXT,PRIMARY KEY(\"Key\"))";
                    cmdCreateTableRelation.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // Insert database version
                ////////////////////////////////////////////////////////////////////////////
                using (IDbCommand cmdOptimize = connection.CreateCommand())
                {
                    // The version row is written from s_newestDatabaseVersion, so
                    // ReadDatabaseVersion on this database yields 1.
                    cmdOptimize.CommandText = string.Format("INSERT INTO Properties (Key, Value) VALUES(\"Version\", {0})", s_newestDatabaseVersion);
                    cmdOptimize.ExecuteNonQuery();
                }

                ////////////////////////////////////////////////////////////////////////////
                // Commit
                ////////////////////////////////////////////////////////////////////////////
                transaction.Commit();
            }
        }

        internal override IDbConnection OpenConnection()
        {
            // Null is returned only in the version-mismatch branch. When anything below throws,
            // the exception is swallowed and this object is returned as it stands.
            IDbConnection connection = new SQLiteConnection();

            try
            {
                var connectionStringBuilder = SQLiteFactory.Instance.CreateConnectionStringBuilder() as SQLiteConnectionStringBuilder;
                if (connectionStringBuilder != null)
                {
                    connectionStringBuilder.DataSource = _sDatabasePath;
                    connectionStringBuilder.Pooling = true;
                    // With FailIfMissing set, a file path that does not exist makes Open throw
                    // instead of creating an empty database, and control ends in the catch.
                    connectionStringBuilder.FailIfMissing = true;
                    connection.ConnectionString = connectionStringBuilder.ConnectionString;
                    connection.Open();

                    if (connection.State == ConnectionState.Open)
                    {
                        // Assigned before the version check because ReadDatabaseVersion queries
                        // through Connection, not through the local variable.
                        Connection = connection;

                        // Database 'in memory' is only used for TEMPORARY DB!
                        if (_sDatabasePath.Equals(":memory:", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Create database schema
                            CreateDatabaseScheme(connection);
                        }
                        else
                        {
                            // Check existing database version
                            _databaseVersion = ReadDatabaseVersion();

                            // Only the newest database version is accepted
                            if (_databaseVersion != s_newestDatabaseVersion)
                            {
                                // Close connection
                                connection.Close();
                                connection.Dispose();
                                connection = null;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return connection;
        }

        /// <summary>
        /// Any failure, such as a missing Properties table, no Version row or a non-numeric value,
        /// returns 0. OpenConnection then rejects 0 because it is not the newest version.
        /// </summary>
        private uint ReadDatabaseVersion()
        {
            try
            {
                using (IDbCommand stm = Connection.CreateCommand())
                {
                    stm.CommandText = "SELECT Value FROM Properties WHERE Key=\"Version\"";
                    using (IDataReader reader = stm.ExecuteReader())
                    {
                        // The result of Read is not checked. When there is no row, GetString
                        // throws and the catch returns 0.
                        reader.Read();
                        return uint.Parse(reader.GetString(0));
                    }
                }
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // Saves current database to new location
        ////////////////////////////////////////////////////////////////////////////
        public override bool SaveToFile(string filePath, out string error)
        {
            bool bOk = false;
            error = string.Empty;
            try
            {
                // Only a SQLite connection can be backed up. Any other connection returns false
                // with Strings.DatabaseNotSupported as the error.
                var memConnection = Connection as SQLiteConnection;
                if (memConnection != null)
                {
                    // Open the new persistent database at the destination path.

                    var connectionStringBuilder = SQLiteFactory.Instance.CreateConnectionStringBuilder() as SQLiteConnectionStringBuilder;
                    // FailIfMissing is not set here, so opening the destination creates the file
                    // if it does not exist.
                    connectionStringBuilder.DataSource = filePath;

                    // The backup below copies the source's "main" database into the target's
                    // "main". A page count of -1 copies all pages in one step, without a progress
                    // callback.
                    using (var connection = new SQLiteConnection(connectionStringBuilder.ConnectionString))
                    {
                        // Open the db
                        connection.Open();

                        //This command is what will perform the actual backup.

                        //It takes the memory based connection and dumps it's schema and data into the file connection.

                        memConnection.BackupDatabase(connection, "main", "main", -1, null, 0);

                        //Close the file based connection.  At this point, the database should be written!

                        connection.Close();

                        // Reached only after the backup and the close finished. Any exception
                        // leaves the result false and puts the exception's message into error.
                        bOk = true;
                    }
                }
                else
                {
                    error = Strings.DatabaseNotSupported;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return bOk;
        }

        public override IPGDAO GetPgDao()
        {
            // Passes the version read by the last OpenConnection, so call this after
            // OpenConnection for the DAO to pick the matching SQL.
            return new PG_DAO_SQLite(this, _databaseVersion);
        }

        public override ISignalDAO GetSignalDao()
        {
            return new Signal_DAO_SQLite(this, _databaseVersion);
        }
    }
}
