/*
 * Gives a node's unit and hexadecimal display choice per model column index.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public interface IConfigPgSignalNode
    {
        string GetUnit(int nModelColumnIndex);

        bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex);
    }
}
