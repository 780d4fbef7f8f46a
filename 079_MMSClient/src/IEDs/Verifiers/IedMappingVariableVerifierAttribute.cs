/*
 * Checks that an IED mapping row's variable type matches the IEC type of its data attribute node,
 * and returns the resulting errors. Verify resets the message list and then runs
 * VerifyMappingData. That step skips the check when the NotVerifyMmsClientDataTypes option is set
 * or the mapping variable has no type. Otherwise it looks the node up in the device's type tree
 * and hands it to VerifyVariableType.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using MMS.Client.IEDs.Bindings;
using MMS.Client.Nodes;
using MMS.Client.Types;
using System;
using System.Collections.Generic;
using Evsatro.Utilities;

namespace MMS.Client.IEDs.Verifiers
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IedMappingVariableVerifierAttribute : Attribute, IDeviceVerifier
    {
        private IList<IDeviceMessage> messages;
        private IDeviceMessager messager;

        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            messager = context.Messager;
            messages = new List<IDeviceMessage>();

            var iedMappingBinding = (IedMappingBinding)context.GetDeviceBinding();
            VerifyMappingData(iedMappingBinding);

            return messages;
        }

        private void VerifyMappingData(IedMappingBinding iedMappingBinding)
        {
            if (ConfigurationOptions.NotVerifyMmsClientDataTypes.Value)
                return;

            var mappingVariableType = GetMappingVariable(iedMappingBinding).VariableType;
            if (string.IsNullOrEmpty(mappingVariableType))
                return;

            var dataAttribute = iedMappingBinding.DA;

            var stub = iedMappingBinding.MetaObject.ToStub();
            // A missing node gives a null tag; the factory may still return node information, and
            // when it returns null no check is made.
            var tag = AP.Deps.TypeProvider.FindNodeByFullPath(stub, dataAttribute)?.Tag;

            var node = AP.Deps.NodeInformationFactory.Create(dataAttribute, tag);
            if (node != null)
                VerifyVariableType(node, mappingVariableType);
        }

        private void VerifyVariableType(NodeInformation nodeInformation, string mappingVariableType)
        {
            var variableType = nodeInformation.IecVariableType;

            // NotSupported is skipped here, so an unsupported attribute raises no type mismatch as
            // well. DataAttributeVerifierAttribute reports that case. The comparison ignores case,
            // so "FLOAT32" matches "Float32".
            if (variableType.Equals(Iec61850Types.NotSupported, StringComparison.OrdinalIgnoreCase))
                return;

            if (!variableType.Equals(mappingVariableType, StringComparison.OrdinalIgnoreCase))
            {
                var deviceMessage = messager.CreateError("VariableName", Strings.VariableTypeError, Strings.VariableTypeError, variableType);
                messages.Add(deviceMessage);
            }
        }

        private IMappingVariable GetMappingVariable(IedMappingBinding iedMappingBinding)
        {
            return iedMappingBinding.MappingVariable;
        }
    }
}
