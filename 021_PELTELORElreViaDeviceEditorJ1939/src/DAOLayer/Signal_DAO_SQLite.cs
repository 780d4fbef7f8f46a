/*
 * Reads Signal definitions from a SQLite database and inserts new ones. Version 0 has no ID column
 * and links signals to groups by SPN and PGN; any other version puts ID first and links by row
 * ids. Each query builds its command on first use, prepares it, caches it in a field, and on later
 * calls only rebinds parameter values. Query methods catch every exception and return whatever
 * list was filled before the failure. Save checks FindSignalsBySPN for an equal stored signal
 * before inserting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    class Signal_DAO_SQLite : ISignalDAO
    {
        #region Construction
        /// <summary>
        /// The factory supplies the shared connection and the parameter group access object; the
        /// version fixes the column layout for this object's lifetime.
        /// </summary>
        public Signal_DAO_SQLite(SqLiteDaoFactory factory, uint databaseVersion)
        {
            _factory = factory;
            _databaseVersion = databaseVersion;
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Column positions shift by one in non-zero versions because ID comes first; version 0
        /// leaves _databaseId at zero. A NULL SPN leaves uiSPN at 0, but any other read failure
        /// makes the method return null instead of a partial object. Callers other than
        /// FindSignalsByPGN add that null to their lists.
        /// </summary>
        private Signal ReadSignal(IDataReader reader)
        {
            try
            {
                Signal s = new Signal();
                if (_databaseVersion == 0)
                {
                    if (!reader.IsDBNull(0))
                    {
                        s.uiSPN = (uint)reader.GetInt32(0);
                    }
                    s.sName = reader.GetString(1);
                    s.sDescription = reader.GetString(2);
                    s.sUnit = reader.GetString(3);
                    s.bBigEndian = reader.GetBoolean(4);
                    s.usBitSize = (ushort)reader.GetInt16(5);
                    s.eDatatype = (J1939Datatype)reader.GetByte(6);
                    s.dMin = reader.GetDouble(7);
                    s.dMax = reader.GetDouble(8);
                    s.dScaling = reader.GetDouble(9);
                    s.dOffset = reader.GetDouble(10);                    
                }
                else
                {
                    s._databaseId = reader.GetInt64(0);
                    if (!reader.IsDBNull(1))
                    {
                        s.uiSPN = (uint)reader.GetInt32(1);
                    }
                    s.sName = reader.GetString(2);
                    s.sDescription = reader.GetString(3);
                    s.sUnit = reader.GetString(4);
                    s.bBigEndian = reader.GetBoolean(5);
                    s.usBitSize = (ushort)reader.GetInt16(6);
                    s.eDatatype = (J1939Datatype)reader.GetByte(7);
                    s.dMin = reader.GetDouble(8);
                    s.dMax = reader.GetDouble(9);
                    s.dScaling = reader.GetDouble(10);
                    s.dOffset = reader.GetDouble(11);
                }
                return s;
            }
            catch
            {
                return null;
            }
        }
        #endregion
        #region ISignalDAO Interface
        public List<Signal> GetAllSignals()
        {
            List<Signal> signalList = new List<Signal>();
            try
            {
                // The lock covers both lazy creation and execution, so two threads never build or
                // run this cached command at the same time.
                lock (_getAllSignalsLock)
                {
                    if (null == _getAllSignalsStm)
                    {
                        _getAllSignalsStm = _factory.Connection.CreateCommand();

                        if (_databaseVersion == 0)
                        {
                            _getAllSignalsStm.CommandText = "SELECT SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal";
                        }
                        else
                        {
                            // Non-zero versions sort by SPN, then by name; the version 0 query has
                            // no ORDER BY.
                            _getAllSignalsStm.CommandText = "SELECT ID, SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal ORDER BY SPN, Name ASC";
                        }

                        _getAllSignalsStm.Prepare();
                    }

                    using (IDataReader reader2 = _getAllSignalsStm.ExecuteReader())
                    {
                        try
                        {
                            while (reader2.Read())
                            {
                                signalList.Add(ReadSignal(reader2));
                            }
                        }
                        finally
                        {
                            reader2.Close();
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception, including a failed prepare, lands in the empty catch, so the caller
            // gets an empty or partly filled list and never an error.
            return signalList;
        }

        public List<Signal> FindSignalsBySPN(uint SPN)
        {
            List<Signal> signalList = new List<Signal>();
            try
            {
                // The command is created, prepared and given its single positional parameter once;
                // later calls only rebind the SPN.
                if (null == _getSignalByIDStm)
                {
                    _getSignalByIDStm = _factory.Connection.CreateCommand();
                    if (_databaseVersion == 0)
                    {
                        _getSignalByIDStm.CommandText = "SELECT SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal WHERE SPN = (?)";
                    }
                    else
                    {
                        _getSignalByIDStm.CommandText = "SELECT ID, SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal WHERE SPN = (?) ORDER BY Name ASC";
                    }
                    _getSignalByIDStm.Prepare();
                    _getSignalByIDStm.Parameters.Add(new SQLiteParameter());
                }
                ((SQLiteParameter)_getSignalByIDStm.Parameters[0]).Value = (Object)SPN;

                using (IDataReader reader2 = _getSignalByIDStm.ExecuteReader())
                {
                    try
                    {
                        while (reader2.Read())
                        {
                            signalList.Add(ReadSignal(reader2));
                        }
                    }
                    finally
                    {
                        reader2.Close();
                    }
                }
            }
            catch
            {
            }
            return signalList;
        }

        public List<Signal> FindSignalsByPGN(uint PGN)
        {
            List<Signal> signalList = new List<Signal>();
            try
            {
                lock (_findSignalsByPgnLock)
                {
                    // get parameter group
                    if (_pgdao == null)
                    {
                        // The group access object is fetched from the factory once and kept until
                        // Close, which also closes it.
                        _pgdao = _factory.GetPgDao();
                    }
                    var pg = _pgdao.FindPGByPGN(PGN);

                    // An unknown PGN returns an empty list without touching the signal tables.
                    if (pg != null)
                    {
                        if (null == _getSignalsByPGStm)
                        {
                            _getSignalsByPGStm = _factory.Connection.CreateCommand();
                            if (_databaseVersion == 0)
                            {
                                // Version 0 joins on SPN and filters on the PGN column, while
                                // later versions join on row ids. Both sort by bit position, so
                                // signals come back in layout order.
                                _getSignalsByPGStm.CommandText = "SELECT Signal.SPN, Signal.Name, Signal.Description, Signal.Unit, Signal.BigEndian, Signal.BitLength, Signal.DataType, Signal.Min, Signal.Max, Signal.Scaling, Signal.Offset, PG_Signal.BitPos FROM Signal, PG_Signal WHERE PGN = (?) AND Signal.SPN = PG_Signal.SPN ORDER BY PG_Signal.BitPos ASC";
                            }
                            else
                            {
                                _getSignalsByPGStm.CommandText = "SELECT Signal.ID, Signal.SPN, Signal.Name, Signal.Description, Signal.Unit, Signal.BigEndian, Signal.BitLength, Signal.DataType, Signal.Min, Signal.Max, Signal.Scaling, Signal.Offset, PG_Signal.ID, PG_Signal.BitPos FROM Signal, PG_Signal WHERE PgID = (?) AND Signal.ID = PG_Signal.SignalID ORDER BY PG_Signal.BitPos ASC";
                            }
                            _getSignalsByPGStm.Prepare();
                            _getSignalsByPGStm.Parameters.Add(new SQLiteParameter());
                        }
                        ((SQLiteParameter)_getSignalsByPGStm.Parameters[0]).Value = (_databaseVersion == 0) ? (Object)PGN : (Object)pg._databaseId.ToString();
                        // The parameter bound just above is the PGN itself for version 0, and the
                        // group's row id as text for other versions.
                        using (IDataReader reader2 = _getSignalsByPGStm.ExecuteReader())
                        {
                            try
                            {
                                while (reader2.Read())
                                {
                                    Signal signal = ReadSignal(reader2);
                                    // Rows that ReadSignal could not read are skipped here, unlike
                                    // in the other queries.
                                    if (signal != null)
                                    {
                                        if (_databaseVersion == 0)
                                        {
                                            // Column 11 is PG_Signal.BitPos, right after the
                                            // eleven signal columns; the link's Pgn is the
                                            // requested number, not a value read from the row.
                                            signal.Link = new Signal.PGLink() { BitPos = (ushort)reader2.GetInt16(11), Pgn = PGN };
                                        }
                                        else
                                        {
                                            // Columns 12 and 13 are PG_Signal.ID and BitPos,
                                            // following the twelve signal columns that include ID.
                                            signal.Link = new Signal.PGLink() { _databaseId = reader2.GetInt64(12), BitPos = (ushort)reader2.GetInt16(13), Pgn = PGN };
                                        }

                                        signalList.Add(signal);
                                    }
                                }
                            }
                            finally
                            {
                                reader2.Close();
                            }
                        }
                    }                    
                }
            }
            catch
            {
            }
            return signalList;
        }

        public List<Signal> FindByText(string stSearchText)
        {
            List<Signal> signalList = new List<Signal>();
            try
            {
                lock (_findByTextLock)
                {
                    if (null == _FindByTextStm)
                    {
                        _FindByTextStm = _factory.Connection.CreateCommand();

                        if (_databaseVersion == 0)
                        {
                            _FindByTextStm.CommandText = "SELECT SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal WHERE (spn LIKE (?) or name LIKE (?) or description LIKE (?)) ORDER BY SPN ASC";
                        }
                        else
                        {
                            _FindByTextStm.CommandText = "SELECT ID, SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset FROM Signal WHERE (spn LIKE (?) or name LIKE (?) or description LIKE (?)) ORDER BY SPN, name ASC";
                        }

                        _FindByTextStm.Prepare();
                        // Three positional parameters match the three placeholders in either SQL
                        // text.
                        for (int i = 0; i < 3; i++)
                        {
                            _FindByTextStm.Parameters.Add(new SQLiteParameter());
                        }
                    }
                    // The same text is bound to all three placeholders, so one pattern is matched
                    // against SPN, name and description. It is used as given: without % or _
                    // wildcards, "Engine" matches only a whole value equal to it, and SQLite LIKE
                    // ignores ASCII letter case by default.
                    for (int i = 0; i < 3; i++)
                    {
                        ((SQLiteParameter)_FindByTextStm.Parameters[i]).Value = (Object)stSearchText;
                    }

                    using (IDataReader reader2 = _FindByTextStm.ExecuteReader())
                    {
                        try
                        {
                            while (reader2.Read())
                            {
                                signalList.Add(ReadSignal(reader2));
                            }
                        }
                        finally
                        {
                            reader2.Close();
                        }
                    }
                }
            }
            catch
            {
            }
            return signalList;
        }

        private void PrepareInsertSignalStatement(Signal signal)
        {
            if (_insertSignalStm == null)
            {
                this._insertSignalStm = this._factory.Connection.CreateCommand();

                _insertSignalStm.CommandText = "INSERT INTO Signal (SPN, Name, Description, Unit, BigEndian, BitLength, DataType, Min, Max, Scaling, Offset, Spec) " +
                    "VALUES(@spn,@name,@description,@unit,@bigendian,@bitlength,@datatype,@min,@max,@scaling,@offset,@spec)";

                this._insertSignalStm.Prepare();

                SQLiteParameter param1 = new SQLiteParameter("@spn");
                SQLiteParameter param2 = new SQLiteParameter("@name");
                SQLiteParameter param3 = new SQLiteParameter("@description");
                SQLiteParameter param4 = new SQLiteParameter("@unit");
                SQLiteParameter param5 = new SQLiteParameter("@bigendian");
                SQLiteParameter param6 = new SQLiteParameter("@bitlength");
                SQLiteParameter param7 = new SQLiteParameter("@datatype");
                SQLiteParameter param8 = new SQLiteParameter("@min");
                SQLiteParameter param9 = new SQLiteParameter("@max");
                SQLiteParameter param10 = new SQLiteParameter("@scaling");
                SQLiteParameter param11 = new SQLiteParameter("@offset");
                SQLiteParameter param12 = new SQLiteParameter("@spec");
                this._insertSignalStm.Parameters.Add(param1);
                this._insertSignalStm.Parameters.Add(param2);
                this._insertSignalStm.Parameters.Add(param3);
                this._insertSignalStm.Parameters.Add(param4);
                this._insertSignalStm.Parameters.Add(param5);
                this._insertSignalStm.Parameters.Add(param6);
                this._insertSignalStm.Parameters.Add(param7);
                this._insertSignalStm.Parameters.Add(param8);
                this._insertSignalStm.Parameters.Add(param9);
                this._insertSignalStm.Parameters.Add(param10);
                this._insertSignalStm.Parameters.Add(param11);
                this._insertSignalStm.Parameters.Add(param12);
            }
            ((SQLiteParameter)_insertSignalStm.Parameters[0]).Value = (Object)signal.uiSPN;
            ((SQLiteParameter)_insertSignalStm.Parameters[1]).Value = (Object)signal.sName;
            ((SQLiteParameter)_insertSignalStm.Parameters[2]).Value = (Object)signal.sDescription;
            ((SQLiteParameter)_insertSignalStm.Parameters[3]).Value = (Object)signal.sUnit;
            ((SQLiteParameter)_insertSignalStm.Parameters[4]).Value = (Object)signal.bBigEndian;
            ((SQLiteParameter)_insertSignalStm.Parameters[5]).Value = (Object)signal.usBitSize;
            ((SQLiteParameter)_insertSignalStm.Parameters[6]).Value = (Object)(int)signal.eDatatype;
            ((SQLiteParameter)_insertSignalStm.Parameters[7]).Value = (Object)signal.dMin;
            ((SQLiteParameter)_insertSignalStm.Parameters[8]).Value = (Object)signal.dMax;
            ((SQLiteParameter)_insertSignalStm.Parameters[9]).Value = (Object)signal.dScaling;
            ((SQLiteParameter)_insertSignalStm.Parameters[10]).Value = (Object)signal.dOffset;
            ((SQLiteParameter)_insertSignalStm.Parameters[11]).Value = (Object)String.Empty;
            
        }

        /// <summary>
        /// Stored rows with the same SPN are fetched and compared with IsEqual. If an equal row is
        /// found, its row id is copied and nothing is inserted; otherwise a new row is inserted.
        /// For example, saving SPN 190 with a definition that matches a stored row only copies that
        /// row's ID, while a changed unit adds a new row. Version 0 reads no IDs, so a match there
        /// copies 0. Exceptions from the insert are not caught.
        /// </summary>
        public void Save(Signal signal)
        {
            //check if there is an equal signal in the DB
            var sig = FindSignalsBySPN(signal.uiSPN).Find(item => item != null && item.IsEqual(signal));
            if (sig == null)
            {
                //save to db if not equal signal was found
                PrepareInsertSignalStatement(signal);
                if (_insertSignalStm.ExecuteNonQuery() == 1)
                {
                    // The new row id is read from the connection right after a one-row insert; for
                    // any other count, _databaseId keeps its previous value.
                    signal._databaseId = (uint)((SQLiteConnection)_factory.Connection).LastInsertRowId;                    
                }
            }
            else
            {
                //if equal signal was found, reuse it
                signal._databaseId = sig._databaseId;
            }
        }

        /// <summary>
        /// Sets the closed flag, closes the group access object, and disposes each cached command,
        /// setting its field to null. The null checks in the query methods would build new commands
        /// on a later call.
        /// </summary>
        public void Close()
        {
            this._bIsClosed = true;
            if (_pgdao != null)
            {
                _pgdao.Close();
                _pgdao = null;
            }

            if (this._getAllSignalsStm != null)
            {
                this._getAllSignalsStm.Dispose();
                this._getAllSignalsStm = null;
            }

            if (this._getSignalByIDStm != null)
            {
                this._getSignalByIDStm.Dispose();
                this._getSignalByIDStm = null;
            }

            if (this._getSignalsByPGStm != null)
            {
                this._getSignalsByPGStm.Dispose();
                this._getSignalsByPGStm = null;
            }

            if (this._getSPNsByPGStm != null)
            {
                this._getSPNsByPGStm.Dispose();
                this._getSPNsByPGStm = null;
            }

            if (this._FindByTextStm != null)
            {
                this._FindByTextStm.Dispose();
                this._FindByTextStm = null;
            }
            
            if (this._insertSignalStm != null)
            {
                this._insertSignalStm.Dispose();
                this._insertSignalStm = null;
            }
        }

        public bool IsClosed()
        {
            return this._bIsClosed;
        }

        #endregion

        #region Member Variables
        /// <summary>
        /// Fixed at construction; 0 selects the older layout without ID columns.
        /// </summary>
        readonly uint _databaseVersion;
        readonly SqLiteDaoFactory _factory;
        /// <summary>
        /// Each lock guards one cached query command, covering both its creation and its use.
        /// </summary>
        readonly Object _getAllSignalsLock = new object();
        readonly Object _findSignalsByPgnLock = new object();
        readonly Object _findByTextLock = new object();
        bool _bIsClosed = false;
        /// <summary>
        /// Commands are built lazily and reused across calls; null means the command has not been
        /// built yet or was disposed by Close.
        /// </summary>
        IDbCommand _FindByTextStm = null;
        IDbCommand _getAllSignalsStm = null;
        IDbCommand _getSignalByIDStm = null;
        IDbCommand _getSignalsByPGStm = null;
        IDbCommand _getSPNsByPGStm = null;
        IDbCommand _insertSignalStm = null;
        IPGDAO _pgdao = null;
        #endregion
    }
}
