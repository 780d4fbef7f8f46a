namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;

    /// <summary>
    /// This is a special verifier attribute that will calls GenerateErrorMessages()
    /// and performs the IEnumerator on the IEnumerable that will be the return during the method verify
    /// of the DeviceBinding.Verifiers. This will allow IEnumerable.Current to be used in Messages,
    /// because it belongs to the IEnumerator context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InputMultiVariableVerifierAttribute : Attribute, ILegacyMultipleMessagesVerifier
    {
        /// <summary>
        /// Holds the lazily evaluated sequence started by Verifier; MoveNext reads from it, so
        /// Verifier must run first or MoveNext throws on a null field.
        /// </summary>
        private IEnumerator<InputMultiVariableVerifierAttribute> _errorMessages;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputMultiVariableVerifierAttribute"/> class.
        /// </summary>
        /// <param name="firstMappingParameterId">The first port parameter id.</param>
        /// <param name="indexColumnOffset">The index to column offset.</param>
        public InputMultiVariableVerifierAttribute(long firstMappingParameterId, short indexColumnOffset)
        {
            this.FirstMappingParameterId = firstMappingParameterId;
            this.IndexColumnOffset = indexColumnOffset;
        }

        #region properties

        /// <summary>
        /// Gets FirstMappingParameterId.
        /// </summary>
        public long FirstMappingParameterId { get; private set; }

        /// <summary>
        /// Gets IndexColumnOffset.
        /// </summary>
        public short IndexColumnOffset { get; private set; }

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
        /// Gets Position.
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Gets PositionOffset.
        /// </summary>
        public short PositionOffset { get; private set; }
        #endregion properties

        /// <summary>
        /// Starts the enumeration of the error messages produced by GenerateErrorMessages()
        /// and exposes the first one through the message properties.
        /// </summary>
        /// <param name="deviceBinding"> A binding for a device instance in the Device Editor. </param>
        /// <returns>True when no error message was generated; otherwise false.</returns>
        public bool Verifier(DeviceBinding.IDeviceBinding deviceBinding)
        {
            // Each call restarts the sequence from the first variable, dropping any enumeration
            // still in progress.
            this._errorMessages = this.GenerateErrorMessages(deviceBinding).GetEnumerator();
            // The first MoveNext both fills the message properties and tells whether any error
            // exists, so an empty sequence means the binding is valid.
            return !this.MoveNext();
        }

        /// <summary>
        /// Advances the state of the enumerator in order to enter into the foreach loop state machine in
        /// the context of the verifier. This will allow only exposes each item of the IEnumerable in a
        /// controlled manner by making the Current property visible.
        /// </summary>
        /// <returns> Returns if has more items to check. </returns>
        public bool MoveNext()
        {
            var hasMoreItemsToCheck = this._errorMessages.MoveNext();
            // Once the sequence is exhausted Current is the default null, so the message
            // properties keep the last error instead of being cleared.
            var errorMessage = this._errorMessages.Current;
            if (errorMessage != null)
            {
                this.FullMessage = errorMessage.FullMessage;
                this.ShortMessage = errorMessage.ShortMessage;
                this.Severity = errorMessage.Severity;
                this.Position = errorMessage.Position;
                this.PositionOffset = errorMessage.PositionOffset;
            }

            return hasMoreItemsToCheck;
        }

        /// <summary>
        /// Yields one new attribute per offending input, carrying its own message and position, so
        /// the caller can report several errors from one verifier.
        /// </summary>
        private IEnumerable<InputMultiVariableVerifierAttribute> GenerateErrorMessages(IDeviceBinding deviceBinding)
        {
            var deviceIndexed = deviceBinding as IDeviceIndexed;           
            var inputsVarsEventsGroupingBind = deviceBinding as CpuEventsGroupingBinding;
            // Both casts must succeed; any other binding type yields nothing and so passes the
            // check.
            if (deviceIndexed != null &&
                inputsVarsEventsGroupingBind != null)
            {
                foreach (var mappingVariable in inputsVarsEventsGroupingBind.InputsMappingVariables)
                {
                    string message = string.Empty;

                    // An existing mapping error takes precedence over the data type check, so only
                    // one message is produced per variable.
                    if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
                    {
                        message = mappingVariable.ErrorText;
                    }
                    else
                    {
                        var isBIT = mappingVariable.VariableType.Equals("BIT", StringComparison.OrdinalIgnoreCase);
                        var isBool = mappingVariable.VariableType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);
                        var isDbp = CodeBase.CommonCode.IsLibDataTypeDbpVariable(mappingVariable.AccessName);

                        // A variable fails when it spans more than one unit or is none of BIT,
                        // BOOL or a DBP library type; a BOOL with Size 2 still fails.
                        if (mappingVariable.Size > 1 || (!isBIT && !isBool && !isDbp))
                        {
                            message = string.Format(
                                CultureInfo.CurrentCulture,
                                Hadron.Strings.InputVerifier_MultiDataType,
                                mappingVariable.VariableName,
                                "BIT",
                                "BOOL",
                                "DBP");
                        }
                    }

                    if (!string.IsNullOrEmpty(message))
                    {
                        var errorMessage = new InputMultiVariableVerifierAttribute(this.FirstMappingParameterId, this.IndexColumnOffset)
                        {
                            FullMessage = message,
                            ShortMessage = message,
                            Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error,
                            Position = this.FirstMappingParameterId + deviceIndexed.Index,
                            PositionOffset = this.IndexColumnOffset,
                            IsDeniedSave = false,
                        };
                        yield return errorMessage;
                    }
                }
            }
        }
    }
}
