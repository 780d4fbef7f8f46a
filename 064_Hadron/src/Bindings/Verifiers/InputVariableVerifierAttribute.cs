/*
 * Checks the whole input list of a CPU events-grouping binding and reports one generic error for
 * it. An empty list is an error of its own. Otherwise each variable must resolve without error
 * text, have a size of at most 1, and be BIT or BOOL or have an access name that the DBP check
 * accepts. No variable is named in the message, and the scan stops at the first bad one.
 */
namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CodeBase;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Verifiers;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InputVariableVerifierAttribute : Attribute, ILegacyDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        public bool Verifier(IDeviceBinding deviceBinding)
        {
            List<IMappingVariable> mappingVariableInputsEvnt = (deviceBinding as CpuEventsGroupingBinding)
                .InputsMappingVariables.ToList();

            var isMultipleDataTypesValid = true;
            if (0 < mappingVariableInputsEvnt.Count)
            {
                foreach (IMappingVariable mappingVariable in mappingVariableInputsEvnt)
                {
                    // A variable with error text fails here before its type is looked at, as does
                    // any variable with a size above 1.
                    if (!string.IsNullOrEmpty(mappingVariable.ErrorText) || mappingVariable.Size > 1)
                    {
                        isMultipleDataTypesValid = false;
                        break;
                    }
                    else
                    {
                        // Type names compare ignoring case, so "Bool" counts as BOOL.
                        var isBIT = mappingVariable.VariableType.Equals("BIT", StringComparison.OrdinalIgnoreCase);
                        var isBool = mappingVariable.VariableType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);
                        var isDbp = CodeBase.CommonCode.IsLibDataTypeDbpVariable(mappingVariable.AccessName);
                        if (!isBIT && !isBool && !isDbp)
                        {
                            isMultipleDataTypesValid = false;
                            // The scan ends at the first bad variable; for a BOOL followed by an
                            // INT, the INT stops it.
                            break;
                        }
                    }
                }

                if (!isMultipleDataTypesValid)
                {
                    this.FullMessage = Hadron.Strings.InputVerifier_InvalidVariable_FullMessage;
                    this.ShortMessage = Hadron.Strings.InputVerifier_InvalidVariable_ShortMessage;
                    this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }
            else
            {
                // An empty input list gets its own message rather than the invalid-variable one.
                this.FullMessage = Hadron.Strings.InputVerifier_Empty;
                this.ShortMessage = Hadron.Strings.InputVerifier_Empty;
                this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
