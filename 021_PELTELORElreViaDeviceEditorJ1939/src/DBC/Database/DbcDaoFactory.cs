namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database
{
    using System;
    using System.Data;
    using System.Linq;
    using DAOLayer;

    /// <summary>
    /// Reads parameter groups and signals from a message file (.dbc). The file is parsed when the
    /// factory opens its connection; there is no database connection behind it.
    /// </summary>
    internal sealed class DbcDaoFactory : DAOFactory
    {
        private readonly DbcFile _dbcFile;
        private readonly ErrorReporter _reporter = new ErrorReporter();
        private bool _parsed;

        internal DbcDaoFactory(string sDatabasePath)
        {
            _dbcFile = new DbcFile(sDatabasePath);
        }

        internal override IDbConnection OpenConnection()
        {
            _parsed = _dbcFile.Parse(_reporter);
            return null;
        }

        public override IPGDAO GetPgDao() => new DbcPgDao(_dbcFile);

        public override ISignalDAO GetSignalDao() => new DbcSignalDao(_dbcFile);

        /// <summary>
        /// Writes the parsed groups and signals into a new database file at filePath.
        /// </summary>
        public override bool SaveToFile(string filePath, out string error)
        {
            if (!_parsed)
            {
                error = string.Join(Environment.NewLine, _reporter.LogMessages.Select(message => message.DisplayText));
                return false;
            }

            using (var factory = GetDaoFactory(":memory:"))
            {
                var pgDao = factory.GetPgDao();
                foreach (var pg in _dbcFile.ParameterGroups.Values)
                {
                    pgDao.Save(pg);
                }

                var signalDao = factory.GetSignalDao();
                _dbcFile.UnlinkedSignals.ForEach(signalDao.Save);

                return factory.SaveToFile(filePath, out error);
            }
        }
    }
}
