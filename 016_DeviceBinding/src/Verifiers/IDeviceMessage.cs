namespace DeviceBinding.Verifiers {
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// A message can block saving through IsDeniedSave, as well as through its Severity.
    /// </summary>
    public interface IDeviceMessage {
        string FullMessage { get; }

        string ShortMessage { get; }

        Severity Severity { get; }

        /// <summary>
        /// Query method; can be used to query if the <c>Save</c> operation can be denied.
        /// </summary>
        /// <returns><c>True</c> if the action cannot be done.</returns>
        bool IsDeniedSave { get; }
    }
}
