/*
 * Rejects a CPU binding whose HotSwap value is zero when the redundancy info for its project
 * reports Primary. The project handle comes from the binding's meta object. On failure, the
 * message and error severity are stored on the attribute.
 */
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Enuns;
using DeviceBinding;
using DeviceBinding.Verifiers;
using Hadron;
using System;
using static Evsatro.Devices.Configurations.Helpers.RedundancyHelper;

namespace Hadron.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public class HotSwapVerifierAttribute : Attribute, ILegacyDeviceVerifier, IDeviceMessage
    {
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var variableBinding = deviceBinding as CpuBinding;

            var projectHandle = deviceBinding.MetaObject.ProjectHandle;

            // Both conditions are needed: HotSwap 0 with any other redundancy result passes, and
            // so does any non-zero HotSwap.
            var errorHotswap = variableBinding.HotSwap == 0 && GetRedundancyInfo(projectHandle) == RedundancyInfoEnum.Primary;

            if (errorHotswap)
            {
                FullMessage = Strings.HotSwapVerifier_Message;
                ShortMessage = Strings.HotSwapVerifier_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;

                return false;
            }

            return true;
        }

        /// <summary>
        /// gets the full message.
        /// </summary>
        public string FullMessage
        { get; private set; }

        /// <summary>
        /// gets the short message.
        /// </summary>
        public string ShortMessage
        { get; private set; }

        /// <summary>
        /// gets the verification severity.
        /// </summary>
        public Severity Severity
        { get; private set; }

        public bool IsDeniedSave
        { get; private set; }
    }
}
