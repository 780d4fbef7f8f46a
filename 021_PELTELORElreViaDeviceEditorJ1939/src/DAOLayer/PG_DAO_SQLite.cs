/*
 * Maps rows of the PG table of a SQLite database to ParameterGroup objects and writes them back
 * together with their signal links, handing signal rows to a Signal_DAO_SQLite it owns. Each query
 * is built on first use, prepared, kept in a field and reused with new parameter values on later
 * calls, and Close disposes them. The database version given to the constructor selects one of two
 * layouts: version 0 links PGs and signals by PGN and SPN and has no ID column, while any other
 * version uses autoincrement IDs, which shifts the column indexes ReadPg reads. The query methods
 * swallow exceptions and return an empty or partial list or null, while Save lets database errors
 * reach the caller. The async variants run the synchronous method on a thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Only GetAllPGs and FindByText take a lock. The other commands are shared by every call on
    /// the same instance without one.
    /// </summary>
    internal class PG_DAO_SQLite : IPGDAO
    {
        /// <summary>
        /// Fixed for the lifetime of the instance. 0 selects the PGN/SPN layout and any other value
        /// selects the ID layout, both in every SQL text below and in ReadPg.
        /// </summary>
        private readonly uint _databaseVersion;
        private readonly SqLiteDaoFactory _factory;
        /// <summary>
        /// Set only by Close and reported by IsClosed. No other member of this class checks it.
        /// </summary>
        private bool _bIsClosed;

        private IDbCommand _FindByTextStm;
        /// <summary>
        /// Guards the shared command and its parameter values. FindByTextAsync can run FindByText
        /// on several pool threads at once, and without the lock one call could overwrite another's
        /// search text between binding and execution.
        /// </summary>
        private readonly object _findByTextLock = new object();
        private IDbCommand _getAllPGsConditionStm;

        private IDbCommand _getAllPGsStm;
        /// <summary>
        /// Guards both the one-time creation of _getAllPGsStm and its execution, because
        /// GetAllPGsAsync can run GetAllPGs concurrently.
        /// </summary>
        private readonly object _getAllPgsLock = new object();

        private IDbCommand _getPGByIDStm;

        private IDbCommand _insertPgSignalStm;
        private IDbCommand _insertPgStm;
        /// <summary>
        /// Built in the constructor with the same factory and version, and closed and cleared by
        /// Close.
        /// </summary>
        private Signal_DAO_SQLite _sigDAO;

        public PG_DAO_SQLite(SqLiteDaoFactory factory, uint databaseVersion)
        {
            _factory = factory;
            _databaseVersion = databaseVersion;
            _sigDAO = new Signal_DAO_SQLite(factory, _databaseVersion);
        }

        /// <summary>
        /// Reads DataRecord instance from DB and creates ParameterGroup
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private ParameterGroup ReadPg(IDataReader reader)
        {
            try
            {
                var pg = new ParameterGroup();
                // Column positions follow the SELECT lists in this class. Version 0 starts with
                // PGN at index 0, while the ID layout puts ID first and shifts every field by one,
                // so Priority is read from index 4 in one layout and index 5 in the other.
                // TransmissionRate, selected last, is never read.
                if (_databaseVersion == 0)
                {
                    pg.uiPGN = (uint)reader.GetInt32(0);
                    pg.sName = ReadNullableString(reader, 1);
                    pg.sDescription = ReadNullableString(reader, 2);
                    pg.usLength = (ushort)reader.GetInt32(3);
                    pg.byPriority = reader.GetByte(4);
                }
                else
                {
                    // Only the ID layout fills _databaseId. In version 0 it keeps whatever default
                    // the new ParameterGroup has.
                    pg._databaseId = reader.GetInt64(0);
                    pg.uiPGN = (uint)reader.GetInt32(1);
                    pg.sName = ReadNullableString(reader, 2);
                    pg.sDescription = ReadNullableString(reader, 3);
                    pg.usLength = (ushort)reader.GetInt32(4);
                    pg.byPriority = reader.GetByte(5);
                }
                return pg;
            }
            catch
            {
            }
            // Any read or cast failure ends here, so a bad row comes back as null instead of
            // throwing. The list-building callers add that null to their result as is.
            return null;
        }

        private static string ReadNullableString(IDataReader reader, int index)
        {
            // Checked first so that a NULL Name or Description becomes null instead of making
            // GetString throw, which would turn the whole row into null in ReadPg.
            return reader.IsDBNull(index) ? null : reader.GetString(index);
        }

        /// <summary>
        /// Returns all available PGs
        /// </summary>
        /// <returns></returns>
        public List<ParameterGroup> GetAllPGs()
        {
            var list = new List<ParameterGroup>();
            try
            {
                lock (_getAllPgsLock)
                {
                    // Built once and reused on every later call. Only the ID-layout text has ORDER
                    // BY, so version 0 rows come back in whatever order SQLite returns them.
                    if (_getAllPGsStm == null)
                    {
                        _getAllPGsStm = _factory.Connection.CreateCommand();
                        _getAllPGsStm.CommandText = _databaseVersion == 0
                                                        ? "SELECT PGN, Name, Description, Length, Priority, TransmissionRate FROM PG"
                                                        : "SELECT ID, PGN, Name, Description, Length, Priority, TransmissionRate FROM PG ORDER BY PGN ASC";
                        _getAllPGsStm.Prepare();
                    }
                    using (IDataReader reader = _getAllPGsStm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(ReadPg(reader));
                        }
                    }
                }
            }
            catch
            {
            }
            // If reading fails partway, the catch keeps the rows already added, so the caller can
            // get a partial list that looks the same as a complete one.
            return list;
        }

        /// <summary>
        /// Returns all available PGs
        /// </summary>
        /// <returns></returns>
        public async Task<List<ParameterGroup>> GetAllPGsAsync(CancellationToken cancellationToken)
        {
            // The token is passed to StartNew, so it only prevents a task that has not started
            // yet. A running query is not interrupted, and a task cancelled before it starts makes
            // the await throw instead of returning a list.
            return await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        return GetAllPGs();
                    }
                    catch
                    {
                    }
                    return new List<ParameterGroup>();
                }, cancellationToken);
        }

        /// <summary>
        /// Gets all PGs in a specified PGN range
        /// </summary>
        /// <param name="uiPgnMin"></param>
        /// <param name="uiPgnMax"></param>
        /// <returns></returns>
        public List<ParameterGroup> GetAllPGsByRange(uint uiPgnMin, uint uiPgnMax)
        {
            var list = new List<ParameterGroup>();
            try
            {
                // No lock is taken here. The command and its two parameters are shared by every
                // call on this instance.
                if (_getAllPGsConditionStm == null)
                {
                    _getAllPGsConditionStm = _factory.Connection.CreateCommand();
                    _getAllPGsConditionStm.CommandText = _databaseVersion == 0
                                                             ? "SELECT PGN, Name, Description, Length, Priority, TransmissionRate FROM PG WHERE PGN >= (?) AND PGN <= (?)"
                                                             : "SELECT ID, PGN, Name, Description, Length, Priority, TransmissionRate FROM PG WHERE PGN >= (?) AND PGN <= (?) ORDER BY PGN ASC";
                    _getAllPGsConditionStm.Prepare();

                    // The two positional parameters fill the two (?) placeholders in order: index
                    // 0 is the lower bound and index 1 the upper bound.
                    _getAllPGsConditionStm.Parameters.Add(new SQLiteParameter());
                    _getAllPGsConditionStm.Parameters.Add(new SQLiteParameter());
                }
                ((SQLiteParameter)_getAllPGsConditionStm.Parameters[0]).Value = uiPgnMin.ToString();
                ((SQLiteParameter)_getAllPGsConditionStm.Parameters[1]).Value = uiPgnMax.ToString();

                // Both bounds are inclusive and are bound as decimal text. For example, min 65280
                // and max 65535 return the PGs numbered 65280 through 65535, and a min greater
                // than the max returns an empty list.
                using (IDataReader reader = _getAllPGsConditionStm.ExecuteReader())
                {
                    try
                    {
                        while (reader.Read())
                        {
                            list.Add(ReadPg(reader));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Gets a PG object by the specified PGN
        /// </summary>
        /// <param name="PGN"></param>
        /// <returns></returns>
        public ParameterGroup FindPGByPGN(uint PGN)
        {
            try
            {
                // Built once with a single positional parameter that carries the PGN as decimal
                // text on every call.
                if (_getPGByIDStm == null)
                {
                    _getPGByIDStm = _factory.Connection.CreateCommand();
                    _getPGByIDStm.CommandText = _databaseVersion == 0
                                                    ? "SELECT PGN, Name, Description, Length, Priority, TransmissionRate FROM PG WHERE PGN = (?)"
                                                    : "SELECT ID, PGN, Name, Description, Length, Priority, TransmissionRate FROM PG WHERE PGN = (?) ORDER BY PGN ASC";
                    _getPGByIDStm.Prepare();

                    _getPGByIDStm.Parameters.Add(new SQLiteParameter());
                }

                ((SQLiteParameter)_getPGByIDStm.Parameters[0]).Value = PGN.ToString();

                using (IDataReader reader = _getPGByIDStm.ExecuteReader())
                {
                    try
                    {
                        // Only the first matching row is read, and any further rows with the same
                        // PGN are ignored. No matching row gives null, the same result a failure
                        // gets from the catch below.
                        return (reader.Read()) ? ReadPg(reader) : null;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Loads the signal relations for the PGs in the given list
        /// </summary>
        /// <param name="list"></param>
        public void LoadSignalRelations(List<ParameterGroup> list)
        {
            // Processes the PGs in list order. An exception from one PG stops the loop, leaving
            // earlier PGs loaded and later ones unchanged.
            foreach (var pg in list)
            {
                LoadSignalRelations(pg);
            }
        }

        /// <summary>
        /// Loads the signal relations for the specified PG
        /// </summary>
        /// <param name="pg"></param>
        public void LoadSignalRelations(ParameterGroup pg)
        {
            // Replaces any existing list. Signals are looked up by PGN in both layouts. A null
            // result becomes an empty list, so SignalList is never null after this line.
            // Exceptions are not caught here.
            pg.SignalList = _sigDAO.FindSignalsByPGN(pg.uiPGN) ?? new List<Signal>();
        }

        /// <summary>
        /// Loads the signal relations for the PGs in the given list
        /// </summary>
        /// <param name="list"></param>
        public async Task<bool> LoadSignalRelationsAsync(List<ParameterGroup> list, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            LoadSignalRelations(list);
                        }
                        catch
                        {
                            // Returns false for any exception. PGs handled before the failure keep
                            // their new signal lists.
                            return false;
                        }
                        return true;
                    }, cancellationToken);
        }

        /// <summary>
        /// Get all parameter groups coerned to given string
        /// </summary>
        /// <param name="stSearchText"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<List<ParameterGroup>> FindByTextAsync(string stSearchText, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        return FindByText(stSearchText);
                    }
                    catch
                    {
                    }
                    return new List<ParameterGroup>();
                }, cancellationToken);
        }

        /// <summary>
        /// Gets all parameter groups matching given string in PG or found within signals
        /// </summary>
        /// <param name="stSearchText"></param>
        /// <returns></returns>
        public List<ParameterGroup> FindByText(string stSearchText)
        {
            var list = new List<ParameterGroup>();
            try
            {
                lock (_findByTextLock)
                {
                    if (_FindByTextStm == null)
                    {
                        _FindByTextStm = _factory.Connection.CreateCommand();
                        // the UNION select is a hack! too slow (and further to easiy to find something) if we only use left join.

                        if (_databaseVersion == 0)
                        {
                            // The first SELECT inner-joins PG to PG_Signal and Signal, so it only
                            // finds PGs that have at least one signal, matching on PG fields or on
                            // signal SPN and name. The SELECT after UNION matches PGs on their own
                            // fields, including PGs without signals. UNION drops rows that both
                            // parts return.
                            _FindByTextStm.CommandText =  "SELECT DISTINCT pg.pgn, pg.name, pg.description, pg.length, pg.priority FROM PG, PG_Signal, Signal ";
                            _FindByTextStm.CommandText += "where pg.pgn = pg_signal.pgn and pg_signal.spn = signal.spn and ";
                            _FindByTextStm.CommandText += "(pg.pgn LIKE (?) OR pg.name LIKE (?) or pg.Description LIKE (?) or signal.spn LIKE (?) or signal.name LIKE (?)) UNION ";
                            _FindByTextStm.CommandText += "SELECT DISTINCT pg.pgn, pg.name, pg.description, pg.length, pg.priority FROM PG";
                            _FindByTextStm.CommandText += " where (pg.pgn LIKE (?) OR pg.name LIKE (?) or pg.Description LIKE (?))";
                        }
                        else
                        {
                            // The same two-part query in the ID layout, joined through the ID
                            // columns. It ends with an ORDER BY pgn over the combined result,
                            // which the version 0 text lacks.
                            _FindByTextStm.CommandText = "SELECT DISTINCT pg.ID, pg.pgn, pg.name, pg.description, pg.length, pg.priority FROM PG, PG_Signal, Signal ";
                            _FindByTextStm.CommandText += "where pg.ID = pg_signal.PgID and pg_signal.SignalID = signal.ID and ";
                            _FindByTextStm.CommandText += "(pg.pgn LIKE (?) OR pg.name LIKE (?) or pg.Description LIKE (?) or signal.spn LIKE (?) or signal.name LIKE (?)) UNION ";
                            _FindByTextStm.CommandText += "SELECT DISTINCT pg.ID, pg.pgn, pg.name, pg.description, pg.length, pg.priority FROM PG";
                            _FindByTextStm.CommandText += " where (pg.pgn LIKE (?) OR pg.name LIKE (?) or pg.Description LIKE (?)) ORDER BY pg.pgn";
                        }
                        _FindByTextStm.Prepare();

                        // We have only one string and query it against 8 columns
                        for (int i = 0; i < 8; i++)
                        {
                            // The first SELECT has 5 placeholders and the second has 3, giving the
                            // 8 parameters here. All of them later receive the same value.
                            _FindByTextStm.Parameters.Add(new SQLiteParameter());
                        }
                    }

                    // We have only one string and query it against 8 columns
                    for (int i = 0; i < 8; i++)
                    {
                        ((SQLiteParameter)_FindByTextStm.Parameters[i]).Value = stSearchText;
                    }

                    // The search text is bound unchanged, so each LIKE compares against the whole
                    // value, ignoring ASCII case, unless the caller includes wildcards. For
                    // example, "Engine" matches only a name that is exactly "Engine", while
                    // "%Engine%" matches any name containing it.
                    using (IDataReader reader = _FindByTextStm.ExecuteReader())
                    {
                        try
                        {
                            while (reader.Read())
                            {
                                list.Add(ReadPg(reader));
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Saves the pg an its signal relations
        /// </summary>
        /// <param name="pg"></param>
        public void Save(ParameterGroup pg)
        {
            // There is no try/catch here, unlike the query methods, so a database error from the
            // PG insert reaches the caller.
            PrepareInsertPgCommand(pg);
            // Success means exactly one inserted row. Otherwise neither the ID nor any signal is
            // written, and no error is raised.
            if (_insertPgStm.ExecuteNonQuery() == 1)
            {
                // Must be read right after the PG insert and before any signal save, because those
                // inserts on the same connection change LastInsertRowId. In the ID layout, the
                // link rows are built from this value.
                pg._databaseId = (uint)((SQLiteConnection)_factory.Connection).LastInsertRowId; // retrieve inserted ID

                if (pg.SignalList != null)
                {
                    // First save back the signals to the DB
                    foreach (var signal in pg.SignalList)
                    {
                        // A failure stops the save at this signal and is passed on. Earlier signals
                        // and the PG row stay in the database, and there is no transaction to roll
                        // them back.
                        // Each signal is saved before its link, because from version 1 on the
                        // link stores signal._databaseId, which the save is expected to fill in.
                        _sigDAO.Save(signal);

                        // Insert the pg-signal relation
                        PrepareInsertPgSignalCommand(pg, signal);
                        _insertPgSignalStm.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the shared insert statement from pg. TransmissionRate and Spec are always written
        /// as empty strings, whatever the PG holds.
        /// </summary>
        private void PrepareInsertPgCommand(ParameterGroup pg)
        {
            // Built once. Parameters are added in the same order as the column list, and the
            // values are set by index, so the two orders must stay aligned.
            if (_insertPgStm == null)
            {
                _insertPgStm = _factory.Connection.CreateCommand();
                // The ID column is left out so that SQLite assigns it through the AUTOINCREMENT
                // key in the schema the factory creates.
                _insertPgStm.CommandText = "INSERT INTO PG (PGN, Name, Description, Length, Priority, TransmissionRate, Spec) VALUES(@pgn,@name,@description,@length,@priority,@transmissionrate,@spec)";
                _insertPgStm.Prepare();

                var pgnParameter = new SQLiteParameter("@pgn");
                var nameParameter = new SQLiteParameter("@name");
                var descriptionParameter = new SQLiteParameter("@description");
                var lengthParameter = new SQLiteParameter("@length");
                var priorityParameter = new SQLiteParameter("@priority");
                var transmissionrateParameter = new SQLiteParameter("@transmissionrate");
                var specparameter = new SQLiteParameter("@spec");

                _insertPgStm.Parameters.Add(pgnParameter);
                _insertPgStm.Parameters.Add(nameParameter);
                _insertPgStm.Parameters.Add(descriptionParameter);
                _insertPgStm.Parameters.Add(lengthParameter);
                _insertPgStm.Parameters.Add(priorityParameter);
                _insertPgStm.Parameters.Add(transmissionrateParameter);
                _insertPgStm.Parameters.Add(specparameter);
            }
            ((SQLiteParameter)_insertPgStm.Parameters[0]).Value = pg.uiPGN;
            ((SQLiteParameter)_insertPgStm.Parameters[1]).Value = pg.sName;
            ((SQLiteParameter)_insertPgStm.Parameters[2]).Value = pg.sDescription;
            ((SQLiteParameter)_insertPgStm.Parameters[3]).Value = pg.usLength;
            ((SQLiteParameter)_insertPgStm.Parameters[4]).Value = pg.byPriority;
            ((SQLiteParameter)_insertPgStm.Parameters[5]).Value = string.Empty;
            ((SQLiteParameter)_insertPgStm.Parameters[6]).Value = string.Empty;
        }

        /// <summary>
        /// Insert the relation PGN - Signal ID to DB incl. bitpos in Link object
        /// </summary>
        /// <param name="signal"></param>
        private void PrepareInsertPgSignalCommand(ParameterGroup pg, Signal signal)
        {
            if (_insertPgSignalStm == null)
            {
                _insertPgSignalStm = _factory.Connection.CreateCommand();
                // Only the column names differ between layouts (PGN/SPN against PgID/SignalID).
                // The parameter names stay the same, so the binding below works by position.
                _insertPgSignalStm.CommandText = _databaseVersion == 0
                                                    ? "INSERT INTO PG_Signal (PGN, SPN, BitPos) VALUES(@pgId,@signalId,@bitpos)"
                                                    : "INSERT INTO PG_Signal (PgID, SignalID, BitPos) VALUES(@pgId,@signalId,@bitpos)";
                _insertPgSignalStm.Prepare();

                var pgnParameter = new SQLiteParameter("@pgId");
                var signalIdParameter = new SQLiteParameter("@signalId");
                var bitposParameter = new SQLiteParameter("@bitpos");

                _insertPgSignalStm.Parameters.Add(pgnParameter);
                _insertPgSignalStm.Parameters.Add(signalIdParameter);
                _insertPgSignalStm.Parameters.Add(bitposParameter);
            }
            // Version 0 writes signal.Link.Pgn and the SPN, not pg.uiPGN. The ID layout writes
            // pg._databaseId as set by Save and signal._databaseId, so both must be filled before
            // this call.
            if (_databaseVersion == 0)
            {
                ((SQLiteParameter) _insertPgSignalStm.Parameters[0]).Value = signal.Link.Pgn;
                ((SQLiteParameter) _insertPgSignalStm.Parameters[1]).Value = signal.uiSPN;
                ((SQLiteParameter) _insertPgSignalStm.Parameters[2]).Value = signal.Link.BitPos;
            }
            else
            {
                ((SQLiteParameter)_insertPgSignalStm.Parameters[0]).Value = pg._databaseId;
                ((SQLiteParameter)_insertPgSignalStm.Parameters[1]).Value = signal._databaseId;
                ((SQLiteParameter)_insertPgSignalStm.Parameters[2]).Value = signal.Link.BitPos;
            }
        }

        /// <summary>
        /// Closes all connections to DB
        /// </summary>
        public void Close()
        {
            // Disposes only the statements that were created, and clears each field. The shared
            // connection held by the factory stays open.
            _bIsClosed = true;
            if (_getAllPGsStm != null)
            {
                _getAllPGsStm.Dispose();
                _getAllPGsStm = null;
            }
            if (_getPGByIDStm != null)
            {
                _getPGByIDStm.Dispose();
                _getPGByIDStm = null;
            }
            if (_FindByTextStm != null)
            {
                _FindByTextStm.Dispose();
                _FindByTextStm = null;
            }
            if (_getAllPGsConditionStm != null)
            {
                _getAllPGsConditionStm.Dispose();
                _getAllPGsConditionStm = null;
            }
            if (_insertPgStm != null)
            {
                _insertPgStm.Dispose();
                _insertPgStm = null;
            }
            if (_insertPgSignalStm != null)
            {
                _insertPgSignalStm.Dispose();
                _insertPgSignalStm = null;
            }
            if (_sigDAO != null)
            {
                // The signal DAO is closed and released as well. LoadSignalRelations and Save
                // depend on it, so they cannot be used on this instance after Close.
                _sigDAO.Close();
                _sigDAO = null;
            }
        }

        public bool IsClosed()
        {
            return _bIsClosed;
        }
    }
}
