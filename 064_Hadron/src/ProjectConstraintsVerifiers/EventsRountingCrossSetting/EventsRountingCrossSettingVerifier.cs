/*
 * Checks a project's CPU events routing bindings for input variables whose memory location
 * overlaps an output variable's location, and reports each such binding through the device
 * adapter. Verify turns the bindings the adapter keeps into input and output variables via
 * EventsRoutingVariableFactory, sorts the outputs by data location, and binary-searches each input
 * among them. An exact location match is reported at once; otherwise the output sorted just below
 * the input is tested by AreVariablesCrossed. Output ranges are built lazily and cached per sorted
 * output index, so every input compared with the same output reuses one range.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using static Hadron.AP;
using CodeBase.Elementary;
using CodeBase.Expressions;
using DeviceBinding;
using Hadron.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility.Linq;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    public class EventsRountingCrossSettingVerifier
    {
        /// <summary>
        /// Loads the bindings, decides which of them are left out of the check, and receives the
        /// error notifications.
        /// </summary>
        private readonly IDeviceAdapter adapter;

        private readonly int projectHandle;

        public EventsRountingCrossSettingVerifier(int projectHandle, IDeviceAdapter adapter)
        {
            if (adapter == null)
            {
                throw new ArgumentNullException(nameof(adapter));
            }

            this.projectHandle = projectHandle;
            this.adapter = adapter;
        }

        /// <summary>
        /// Uses an adapter from the shared factory, created for the CpuEventsRoutingBinding type.
        /// </summary>
        public EventsRountingCrossSettingVerifier(int projectHandle) : this(projectHandle, CreateAdapter())
        {

        }

        public ICpuEventsRoutingBinding[] GetEventsRoutingBindings()
        {
           return adapter.LoadDevices(projectHandle, false, true).OfType<ICpuEventsRoutingBinding>().ToArray();
        }

        public void Verify()
        {
            ICpuEventsRoutingBinding[] eventsRoutingBinds = GetEventsRoutingBindings();
            // With no bindings there is nothing to compare, so no factory, list or range array is
            // created.
            if (eventsRoutingBinds.Length == 0)
            {
                return;
            }

            var comparer = new EventsRoutingVariableComparerByDataLocation();

            var factory = new ExpressionResumeFactory(projectHandle);

            var inputVariables = SelectEventRoutingVariable(true, factory, eventsRoutingBinds);

            // Outputs must be sorted with the same comparer that is later passed to BinarySearch,
            // or the search results have no meaning.
            var outputVariables = SelectEventRoutingVariable(false, factory, eventsRoutingBinds)
                .OrderBy(comparer)
                .ToList();

            // One slot per sorted output, filled on first use by GetRange; a null slot means its
            // range has not been built yet.
            var ranges = new Utility.Range[outputVariables.Count];

            Utility.Range GetRange(int index, Utility.Range[] ranges, EventsRoutingVariable eventsRoutingVariable)
            {
                var range = ranges[index];
                if (range == null)
                {
                    ranges[index] = range = CreateRange(eventsRoutingVariable);
                }
                return range;
            }

            foreach (var input in inputVariables)
            {
                var eventsRoutingBinding = input.EventsRoutingBinding;
                // A negative result is the bitwise complement of the insertion point, which is the
                // index of the first output sorted above the input.
                var foundOutputIndex = outputVariables.BinarySearch(input, comparer);

                // Zero or more means an output has exactly the same data location; -1 means the
                // input sorts below every output, so no check is made.
                if (foundOutputIndex >= 0)
                {
                    var sameOutput = outputVariables[foundOutputIndex];
                    NotifyError(eventsRoutingBinding, sameOutput);
                }
                else if (foundOutputIndex < -1)
                {
                    // Abs(r) - 2 equals the insertion point minus one: for r = -3 the insertion
                    // point is 2, so the output at index 1, the nearest one sorted below the
                    // input, is checked.
                    var lowerThanInputIndex = Math.Abs(foundOutputIndex) - 2;
                    var lowerThatInput = outputVariables[lowerThanInputIndex];

                    //Uso esse range no método AreVariablesCrossed ao invés do criado no próprio método para que seja somente
                    //uma única instância para toda chamada de método de uma mesma variável de saída.
                    var outputRange = GetRange(lowerThanInputIndex, ranges, lowerThatInput);

                    VerifyAndNotifyError(eventsRoutingBinding, input, lowerThatInput, outputRange);
                } 
            }
        }

        internal static Utility.Range CreateRange(EventsRoutingVariable eventsRoutingVariable)
        {
            // The range is built from the location offset and the size of the resolved expression.
            return new Utility.Range(eventsRoutingVariable.DataLocation.Offset, eventsRoutingVariable.ExpressionResume.Size);
        }

        internal static bool AreVariablesCrossed(EventsRoutingVariable input, EventsRoutingVariable output, Utility.Range outputRange)
        {
            // Variables in different areas never cross, whatever their offsets.
            if (input.Area != output.Area) return false;

            //true, se o range de alguma posição Input existente em outputs encostar apenas no range do próximo output
            //false, se o range de alguma posição Input existente em outputs não encostar em algum outro output
            var inputRange = CreateRange(input);

            if (!inputRange.Intersects(outputRange)) return false;

            //se não é bit não precisa comparar. Se intercecta, retorna true;
            if (!input.IsBit || !output.IsBit)
            {
                // When either side is not a bit location, any range overlap counts as a cross.
                return true;
            }

            var inputBit = input.DataLocation.BitNr;
            var outputBit = output.DataLocation.BitNr;

            // Two bit locations with intersecting ranges cross only on the same bit number; bits 3
            // and 5 of one location do not.
            return inputBit == outputBit;
        }

        private static IDeviceAdapter CreateAdapter()
        {
            return Deps.DeviceAdapterFactory.Create(typeof(CpuEventsRoutingBinding));
        }

        private IEnumerable<EventsRoutingVariable> SelectEventRoutingVariable(bool isInput, ExpressionResumeFactory factory, IEnumerable<ICpuEventsRoutingBinding> eventstRoutingBinds)
        {
            var variableFactory = new EventsRoutingVariableFactory(isInput, factory);

            // Only bindings for which adapter.Verifier returns false are kept; the factory returns
            // null for names without a data location, and those are dropped. The sequence is lazy,
            // so the factory runs when it is enumerated.
            return eventstRoutingBinds.Where(binding => !adapter.Verifier(binding, isInsertMessage: false))
                                      .Select(binding => variableFactory.Create(binding))
                                      .WhereIsNotNull();
        }

        private void VerifyAndNotifyError(ICpuEventsRoutingBinding eventsRoutingBinding, EventsRoutingVariable input, EventsRoutingVariable output, Utility.Range outputRange)
        {
            if (AreVariablesCrossed(input, output, outputRange))
            {
                NotifyError(eventsRoutingBinding, output);
            }
        }

        private void NotifyError(ICpuEventsRoutingBinding eventsRoutingBinding, EventsRoutingVariable originalOutput)
        {
            // Names are compared ignoring case to choose between the same-name and the
            // different-name message.
            var comparer = StringComparer.OrdinalIgnoreCase;

            var input = eventsRoutingBinding.InputVariableName;
            var output = originalOutput.VariableName;

            var sameVariableName = comparer.Equals(input, output);

            var errorMessage = sameVariableName ? Strings.EventRountingCrossSettingVerifier_ErrorMessageSameVariableName :
                                                  Strings.EventRountingCrossSettingVerifier_ErrorMessageDiffVariableName;

            // The error is attached to the binding's InputVariableName property, with the output
            // name and then the input name as message arguments.
            adapter.NotifyError(eventsRoutingBinding, nameof(ICpuEventsRoutingBinding.InputVariableName), errorMessage, output, input);
        }
    }
}
