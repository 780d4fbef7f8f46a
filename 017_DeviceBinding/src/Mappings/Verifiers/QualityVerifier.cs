using System;
using System.Globalization;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;

namespace DeviceBinding.Mappings.Verifiers
{
    /// <summary>
    /// Verifier that validates if it's correctly configured
    /// </summary>
    public sealed class QualityVerifier : ILegacyDeviceVerifier, ILegacyPropertyVerifier
    {
        #region <<< Inits >>>

        private PropertyInfo _propertyInfo;

        #endregion
      
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            _propertyInfo = propertyInfo;
        }

        #region <<< Members >>>

        /// <summary>
        /// The full message to be shown to the user.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// The reduced message to be shown to the user.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Indicates how the message should be handled.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Indicates if the file will be saved if this message has an error and the verification must be done.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        #endregion
       
        public bool Verifier(DeviceBinding.IDeviceBinding deviceBinding)
        {
            // Without a property from SetPropertyInfo the binding always passes.
            if (_propertyInfo != null)
            {
                IMappingVariable mappingVarAttr = MappingVariableNameVerifier.GetMappingVariable(deviceBinding, _propertyInfo);
                IHasMappingVariable hasVariable = deviceBinding as IHasMappingVariable;

                // A missing mapping variable counts as valid here, and so does an empty variable
                // name, which is left to the name verifiers.
                if (mappingVarAttr == null || string.IsNullOrEmpty(mappingVarAttr.VariableName))
                {
                    return true;
                }

                // Type and size are only checked once neither the binding's variable nor the
                // attribute carries a resolution error.
                if (string.IsNullOrEmpty(hasVariable.MappingVariable.ErrorText) && string.IsNullOrEmpty(mappingVarAttr.ErrorText))
                {
                    if (CodeBase.CommonCode.IsLibDataTypeQualityVariable(mappingVarAttr.AccessName))
                    {
                        // The attribute's size must match the binding variable's size for a
                        // quality-typed variable.
                        if (!mappingVarAttr.Size.Equals(hasVariable.MappingVariable.Size))
                        {
                            FullMessage = CodeBase.Strings.QualityVerifier_SizeFullMesssage;
                            ShortMessage = CodeBase.Strings.QualityVerifier_SizeShortMesssage;
                            Severity = Severity.Error;
                            IsDeniedSave = false;
                            return false;
                        }
                    }
                    else
                    {
                       // Any type that is not the library quality type is rejected, naming QUALITY
                       // in the message.
                       FullMessage = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.QualityVerifier_TypeFullMesssage, "QUALITY");
                       ShortMessage = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.QualityVerifier_TypeShortMesssage, "QUALITY");
                       Severity = Severity.Error;
                       IsDeniedSave = false;
                       return false;
                    }
                }
            }

            return true;
        }
    }
}
