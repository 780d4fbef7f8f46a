/*
 * Declares data access for parameter groups: listing all or by PGN range, finding by PGN or text,
 * loading signal relations for one or many groups, saving and closing. Listing, searching and
 * relation loading also have async forms that take a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface IPGDAO
    {
        List<ParameterGroup> GetAllPGs();

        Task<List<ParameterGroup>> GetAllPGsAsync(CancellationToken cancellationToken);

        List<ParameterGroup> GetAllPGsByRange(uint uiPgnMin, uint uiPgnMax);

        void LoadSignalRelations(List<ParameterGroup> list);

        void LoadSignalRelations(ParameterGroup pg);

        Task<bool> LoadSignalRelationsAsync(List<ParameterGroup> list, CancellationToken cancellationToken);

        ParameterGroup FindPGByPGN(uint PGN);

        List<ParameterGroup> FindByText(string stSearchText);

        Task<List<ParameterGroup>> FindByTextAsync(string stSearchText, CancellationToken cancellationToken);

        void Save(ParameterGroup pg);

        void Close();

        bool IsClosed();
    }
}
