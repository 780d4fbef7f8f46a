/*
 * Numbers the ECU editor page and its TX and RX signal editor pages.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public enum EcuEditorPageIdentifiers
    {
        ECUEDITOR_PAGE = 0,
        TX_SIGNALEDITOR_PAGE = 1,
        RX_SIGNALEDITOR_PAGE = 2,
    }
}
