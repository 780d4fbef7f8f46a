/// <summary>
/// Minimum firmware versions as four-part strings, compared per feature against the device
/// firmware.
/// </summary>
internal static class Versions
{
    /// <summary>
    /// Check if device firmware supports OPC-UA
    /// </summary>
    public const string V360 = "3.60.300.00";

    /// <summary>
    /// Check if device firmware supports VarOrigin
    /// </summary>
    public const string V361 = "3.61.300.00";

    /// <summary>
    /// Check if device firmware supports DeviceNetwork
    /// </summary>
    public const string V362 = "3.62.300.00";

    /// <summary>
    /// Check if device firmware supports Remanent retain/persistent variables
    /// </summary>
    public const string V363 = "3.63.300.00";

    /// <summary>
    /// Check if device firmware supports CertificateName (Secure OPC-UA)
    /// </summary>
    public const string V370 = "3.70.300.00";

    /// <summary>
    /// Check if device firmware supports DeviceNetworkMode 2
    /// </summary>
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// Check if device firmware supports Secure Communication Channel
    /// </summary>
    public const string V375 = "3.75.300.00";

    /// <summary>
    /// Check if firmware support buffers for Secure Communication Channel
    /// </summary>
    public const string V376 = "3.76.300.00";

    /// <summary>
    /// Check if firmware supports eCockpit
    /// </summary>
    public const string V377 = "3.77.201.00";

    /// <summary>
    /// Version, stage and target all hold one value; changing the version does not update the
    /// target.
    /// </summary>
    public const string V400_Version = "4.0.0.20";

    public const string V400_Stage = "beta";

    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// Const, so assemblies compiling against this copy the value at build time and need a rebuild
    /// after a change.
    /// </summary>
    public const string CurrentVersion  = V400_Version;

    public const string CurrentStage    = V400_Stage;

    public const string CurrentTarget   = V400_Target;
}
