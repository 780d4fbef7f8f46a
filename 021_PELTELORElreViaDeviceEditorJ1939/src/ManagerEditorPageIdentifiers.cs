/*
 * Numbers the manager editor pages; the database page, zero, is the only one.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public enum ManagerEditorPageIdentifiers
    {
        DATABASE_PAGE = 0,
    }
}
