using CodeBase.Enuns;
using PELTELOR.ElreVia.Core.Device;

namespace Evsatro.DiagramEditor.Wizard
{
    /// <summary>
    /// Gives the body of MainPrg for the targets it matches.
    /// </summary>
    public interface IMainPrgImplementationProvider
    {
        bool Match(IDeviceIdentification targetIdentification);

        string GetImplementation(RedundancyInfoEnum redundancyInfo);
    }
}
