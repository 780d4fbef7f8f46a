/*
 * Answers signal queries from the signals of a parsed message file held in memory. Every query
 * filters that list with LINQ and returns a new list, and a file without a signal list behaves as
 * empty.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database
{
    using System.Collections.Generic;
    using System.Linq;
    using DAOLayer;

    /// <summary>
    /// The signals of a parsed message file. The file is read only: Save changes nothing.
    /// </summary>
    internal sealed class DbcSignalDao : ISignalDAO
    {
        private readonly DbcFile _dbcFile;
        private bool _closed;

        public DbcSignalDao(DbcFile dbcFile)
        {
            _dbcFile = dbcFile;
        }

        private IEnumerable<Signal> Signals => _dbcFile.Signals ?? Enumerable.Empty<Signal>();

        public List<Signal> GetAllSignals() => Signals.ToList();

        public List<Signal> FindSignalsBySPN(uint SPN) => Signals.Where(signal => signal.uiSPN == SPN).ToList();

        /// <summary>
        /// Signals without a Link never match.
        /// </summary>
        public List<Signal> FindSignalsByPGN(uint PGN) => Signals.Where(signal => signal.Link?.Pgn == PGN).ToList();

        /// <summary>
        /// A signal matches when either its name or its description contains the text.
        /// </summary>
        public List<Signal> FindByText(string stSearchText) =>
            Signals.Where(signal => DbcPgDao.Contains(signal.sName, stSearchText) || DbcPgDao.Contains(signal.sDescription, stSearchText)).ToList();

        public void Save(Signal signal)
        {
        }

        /// <summary>
        /// Only sets the flag; the queries keep working after Close.
        /// </summary>
        public void Close() => _closed = true;

        public bool IsClosed() => _closed;
    }
}
