namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Database
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using DAOLayer;

    /// <summary>
    /// The parameter groups of a parsed message file. The file is read only: Save changes nothing.
    /// </summary>
    internal sealed class DbcPgDao : IPGDAO
    {
        private readonly DbcFile _dbcFile;
        private bool _closed;

        public DbcPgDao(DbcFile dbcFile)
        {
            _dbcFile = dbcFile;
        }

        private IEnumerable<ParameterGroup> Groups =>
            _dbcFile.ParameterGroups?.Values.OrderBy(pg => pg.uiPGN) ?? Enumerable.Empty<ParameterGroup>();

        public List<ParameterGroup> GetAllPGs() => Groups.ToList();

        public Task<List<ParameterGroup>> GetAllPGsAsync(CancellationToken cancellationToken) => Task.FromResult(GetAllPGs());

        public List<ParameterGroup> GetAllPGsByRange(uint uiPgnMin, uint uiPgnMax) =>
            Groups.Where(pg => pg.uiPGN >= uiPgnMin && pg.uiPGN <= uiPgnMax).ToList();

        // The signals of a group in a message file are read together with the group.
        public void LoadSignalRelations(List<ParameterGroup> list)
        {
        }

        public void LoadSignalRelations(ParameterGroup pg)
        {
        }

        public Task<bool> LoadSignalRelationsAsync(List<ParameterGroup> list, CancellationToken cancellationToken) => Task.FromResult(true);

        public ParameterGroup FindPGByPGN(uint PGN) => Groups.FirstOrDefault(pg => pg.uiPGN == PGN);

        public List<ParameterGroup> FindByText(string stSearchText) =>
            Groups.Where(pg => Contains(pg.sName, stSearchText) || Contains(pg.sDescription, stSearchText)).ToList();

        public Task<List<ParameterGroup>> FindByTextAsync(string stSearchText, CancellationToken cancellationToken) =>
            Task.FromResult(FindByText(stSearchText));

        public void Save(ParameterGroup pg)
        {
        }

        public void Close() => _closed = true;

        public bool IsClosed() => _closed;

        // The callers search with the SQL pattern "%text%"; the percent signs stand for any text.
        internal static bool Contains(string text, string searchText) =>
            text?.IndexOf(searchText.Trim('%'), StringComparison.InvariantCultureIgnoreCase) >= 0;
    }
}
