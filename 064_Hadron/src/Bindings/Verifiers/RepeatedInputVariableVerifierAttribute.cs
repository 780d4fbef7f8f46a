/*
 * Reports each input access name used more than once across all CPU events-grouping bindings in
 * the verifier context. Variables that carry error text are left out. Each repeated name yields
 * one error placed on the "Inputs" column of the first binding that holds it. Results are yielded
 * lazily, so no gathering happens until the caller enumerates.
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
    using Hadron;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RepeatedInputVariableVerifierAttribute : Attribute, IDeviceVerifier
    {
        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            Hadron.AP.Deps.DeviceAdapterFactory.Create();
            var variableAccessNameList = new List<string>();
            // Runs parallel to the name list: entry i is the binding that supplied name i, so a
            // name can be traced back to its binding.
            var indexList = new List<CpuEventsGroupingBinding>();

            foreach (CpuEventsGroupingBinding inputsVarsEventsGroupingBind in
                context.GetDeviceBindingsOfType<CpuEventsGroupingBinding>())
            {
                foreach (IMappingVariable mappingVariable in inputsVarsEventsGroupingBind.InputsMappingVariables)
                {
                    if (string.IsNullOrEmpty(mappingVariable.ErrorText))
                    {
                        variableAccessNameList.Add(mappingVariable.AccessName);
                        indexList.Add(inputsVarsEventsGroupingBind);
                    }
                }
            }

            // Keeps one copy of each name seen twice or more; ["A","B","A","A"] groups to A×3 and
            // B×1, skipping the first of each leaves ["A","A"], and Distinct gives ["A"].
            var repeatedVariables = variableAccessNameList
                .GroupBy(x => x)
                .SelectMany(a => a.Skip(1))
                .Distinct();

            foreach (string variableAccessName in repeatedVariables)
            {
                // IndexOf finds the first occurrence, so the error points at the earliest binding;
                // a name listed twice inside one binding also counts as repeated.
                var errorReferenceBinding = indexList[variableAccessNameList.IndexOf(variableAccessName)];
                long combinedPosition = context.DeviceAdapter.GetCombinedPosition(errorReferenceBinding, "Inputs");
                IPositionalMessage errorMessage = context.Messager.CreateError(
                    combinedPosition,
                    Hadron.Strings.RepeatedInputVariableVerifier_Message,
                    Hadron.Strings.RepeatedInputVariableVerifier_Message,
                    variableAccessName);
                yield return errorMessage;
            }
        }
    }
}
