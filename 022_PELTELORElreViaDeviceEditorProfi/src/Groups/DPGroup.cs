/*
 * Names the eight fixed PROFIBUS groups; each member's value is its own group number, 1 to 8.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    /// <summary>fixed group numbers of profibus</summary>
    [System.Flags]
    enum DPGroup
    {
        Group1 = 1,
        Group2 = 2,
        Group3 = 3,
        Group4 = 4,
        Group5 = 5,
        Group6 = 6,
        Group7 = 7,
        Group8 = 8,
    }
}
