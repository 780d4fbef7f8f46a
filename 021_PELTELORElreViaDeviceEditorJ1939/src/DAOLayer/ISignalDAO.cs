/*
 * Declares data access for signals: listing all, finding by SPN, PGN or text, saving and closing.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public interface ISignalDAO
    {
        List<Signal> GetAllSignals();

        List<Signal> FindSignalsBySPN(uint SPN);

        List<Signal> FindSignalsByPGN(uint PGN);

        List<Signal> FindByText(string stSearchText);

        void Save(Signal signal);

        void Close();

        bool IsClosed();
    }
}
