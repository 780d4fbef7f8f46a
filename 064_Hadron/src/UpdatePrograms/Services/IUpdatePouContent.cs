/*
 * Writes interface and implementation text into a named program unit.
 */
using CdsObjectsHelper.Objects;

namespace Hadron.UpdatePrograms.Services
{
    public interface IUpdatePouContent
    {
        void Execute(IFinder finder, string pouName, string interfaceContent, string implementationContent);
    }
}
