/*
 * Defines internal setting kinds; unknown is zero, so it is the default value.
 */
namespace PELTELOR.ElreVia.SecurityAgent
{
    #region Enums
    internal enum SecuritySettingType
    {
        unknown = 0,
        ListType,
        IntegerType,
        StringType
    }
    #endregion
}
