namespace MMS.Client.Helper
{
    /// <summary>
    /// Severity passed with the device messages of the IED verifiers.
    /// </summary>
    public enum ErrorMessageSeverities : short
    {
        Major = 1,
    }
}
