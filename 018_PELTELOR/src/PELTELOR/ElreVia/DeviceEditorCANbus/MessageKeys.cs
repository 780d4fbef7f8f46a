/*
 * Groups named string keys as static readonly fields, so callers refer to a field instead of
 * repeating the literal.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus {
  public static class MessageKeys
  {
    public static readonly string UnknownConfigVersion = "UnknownConfigVersion";
    /// <summary>
    /// The value here is "UpgradeStorageFormat" while the field is UpdgradeStorageFormat, so a
    /// search by value and a search by field name give different results.
    /// </summary>
    public static readonly string UpdgradeStorageFormat = "UpgradeStorageFormat";
    public static readonly string DowngradeWarning3500 = "DowngradeWarning3500";
    public static readonly string Error_AddingDeviceToRepository = "Error_AddingDeviceToRepository";
    public static readonly string Error_Plugin_Missing = "Error_Plugin_Missing";
    public static readonly string Error_Unkown_service = "Error_Unkown_service";
    public static readonly string Error_NoLicense = "Error_NoLicense";
    public static readonly string Error_FDT_Busy = "Error_FDT_Busy";
    public static readonly string Error_FDT_Blocked = "Error_FDT_Blocked";
    public static readonly string EDSFileNotFound = "EDSFileNotFound";
    public static readonly string No_Gateway = "No_Gateway";
    public static readonly string ErrorReadingParams = "ErrorReadingParams";
    public static readonly string UpdateQueryKeepSettings = "UpdateQueryKeepSettings";
    public static readonly string UpdateQueryDifferentIDs = "UpdateQueryDifferentIDs";
  }
}
