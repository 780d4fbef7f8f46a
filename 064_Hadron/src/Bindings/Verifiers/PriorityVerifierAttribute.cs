namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using DeviceBinding;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// Represents the verifier that has to be used in the class
    /// ControlCenterPriorityVerifierAttribute property declaration.
    /// The corresponding verification process will be carried out after a
    /// intervention in some field of this property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PriorityVerifierAttribute : Attribute, ILegacyDeviceVerifier, ILegacyPropertyVerifier
    {
        /// <summary>
        ///  The information about the property being verified.
        /// </summary>
        private PropertyInfo _propertyInfo;

        /// <summary>
        /// Gets FullMessage.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets ShortMessage.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets Severity.
        /// </summary>
        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether IsDeniedSave.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Sets the information about the property being verified.
        /// </summary>
        /// <param name="propertyInfo">The information about the property being verified.</param>
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            this._propertyInfo = propertyInfo;
        }

        /// <summary>
        /// Method the corresponding verification process. It is necessary to implement
        /// the interface IVerifier.
        /// </summary>
        /// <param name="deviceBinding"> A binding for a device instance in the Device Editor. </param>
        /// <returns> A Boolean parameter indicating if the verification is false(error) or true(valid). </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            if (deviceBinding == null)
            {
                throw new ArgumentNullException(nameof(deviceBinding));
            }

            var cpuBinding = deviceBinding as CpuBinding;
            // Returns true with no conflict; otherwise SetMessageError fills the messages and
            // always returns false.
            return !this.HasPriorityConflict(cpuBinding) || this.SetMessageError();
        }

        /// <summary>
        /// Requires SetPropertyInfo to have been called; a null property info throws here.
        /// </summary>
        private bool HasPriorityConflict(CpuBinding cpuBinding)
        {
            var isControlCenterPriorityProperty = _propertyInfo.Name == nameof(CpuBinding.ControlCenterPriority);
            var isSntpPriorityProperty = _propertyInfo.Name == nameof(CpuBinding.SntpPriority);
            var isPtpPriorityProperty = _propertyInfo.Name == nameof(CpuBinding.PtpPriority);

            // A pair conflicts only when both sources are enabled, share a priority, and the
            // verified property is one of the pair, so the error is shown on the involved fields
            // only.
            var hasControlCenterAndSntpConflict =
                cpuBinding.EnableControlCenter &&
                cpuBinding.EnableSntp &&
                cpuBinding.ControlCenterPriority == cpuBinding.SntpPriority &&
                (isControlCenterPriorityProperty || isSntpPriorityProperty);

            var hasControlCenterAndPtpConflict =
                cpuBinding.EnableControlCenter &&
                cpuBinding.EnablePtp &&
                cpuBinding.ControlCenterPriority == cpuBinding.PtpPriority &&
                (isControlCenterPriorityProperty || isPtpPriorityProperty);

            var hasSntpAndPtpConflict =
                cpuBinding.EnableSntp &&
                cpuBinding.EnablePtp &&
                cpuBinding.SntpPriority == cpuBinding.PtpPriority &&
                (isSntpPriorityProperty || isPtpPriorityProperty);

            return hasControlCenterAndSntpConflict || hasControlCenterAndPtpConflict || hasSntpAndPtpConflict;
        }

        private bool SetMessageError()
        {
            this.FullMessage = string.Format(
                CultureInfo.InvariantCulture,
                Hadron.Strings.PriorityVerifier_SynchronismSourcesSamePriority);
            this.ShortMessage = string.Format(
                CultureInfo.InvariantCulture,
                Hadron.Strings.PriorityVerifier_SynchronismSourcesSamePriority);
            this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
            this.IsDeniedSave = false;
            return false;
        }
    }
}
