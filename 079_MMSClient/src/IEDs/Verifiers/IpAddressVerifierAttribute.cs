/*
 * Checks an IED's IP address against its parent client device and returns major-severity errors.
 * Verify resolves the IED stub, its parent stub and the IED address in formatted form. It then
 * runs the subnet check and the duplicate check, and each may add one message. The subnet check
 * reads gateway and mask parameters from the connector of the parent's own parent. The duplicate
 * check compares against the address of every sibling under the parent.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Helper;
using CodeObject;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using MMS.Client.IEDs.Bindings;
using System;
using System.Collections.Generic;
using System.Net;

namespace MMS.Client.IEDs.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IpAddressVerifierAttribute : Attribute, IDeviceVerifier
    {
        private IList<IDeviceMessage> messages;

        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            messages = new List<IDeviceMessage>();
            var ied = (IedDeviceBinding)context.GetDeviceBinding();

            var metaObjectStub = ied.MetaObject.ToStub();
            // The IED's parent is treated as the client device whose sub objects are the sibling
            // IEDs.
            var mmsClientStub = Stubber.ToStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
            var iedIpAddress = AP.Deps.GetIpAddress.GetFormattedIpAddress(ied.IpAddress);

            VerifySubnetMask(mmsClientStub, iedIpAddress, context);
            VerifyDuplicatedIp(mmsClientStub, metaObjectStub.ObjectGuid, iedIpAddress, context);

            return messages;
        }

        private void VerifyDuplicatedIp(IMetaObjectStub mmsClientStub, Guid iedGuid, IPAddress iedIpAddress, DeviceVerifierContext context)
        {
            if (HasIpAddress(mmsClientStub, iedGuid, iedIpAddress.ToString()))
            {
                messages.Add(context.Messager.CreateError((short)Client.Helper.ErrorMessageSeverities.Major, Strings.MultipleIedIpAddressError, Strings.MultipleIedIpAddressError, iedIpAddress));
            }
        }

        private void VerifySubnetMask(IMetaObjectStub mmsClientStub, IPAddress iedIpAddress, DeviceVerifierContext context)
        {
            var engineer = Stubber.ToStub(mmsClientStub.ProjectHandle, mmsClientStub.ParentObjectGuid);
            // Without a connector there is no gateway data, so the subnet check is skipped and no
            // error is added.
            var connector = engineer.To<IConnector10>(false);
            if (connector == null)
                return;

            // Parameter 2 feeds the gateway argument and parameter 3 the mask argument of
            // IsIPAdressInGatewaySubnet; a missing value falls back to an empty string before
            // formatting.
            var mmsClientGatewayAddress = GetAddress(connector, 2L);
            var mmsClientSubnetMaskAddress = GetAddress(connector, 3L);
            if (NetworkHelper.IsIPAdressInGatewaySubnet(iedIpAddress, mmsClientGatewayAddress, mmsClientSubnetMaskAddress))
                return;

            IPositionalMessage error = context.Messager.CreateError((short)Client.Helper.ErrorMessageSeverities.Major, Strings.SameGatewayError, Strings.SameGatewayError, iedIpAddress.ToString(), engineer.Name);
            messages.Add(error);
        }

        private IPAddress GetAddress(IConnector connector, long parameterId)
        {
            var mmsClientPoAddress = AP.Deps.ParameterHelper.GetValue(connector, parameterId, string.Empty);
            return AP.Deps.GetIpAddress.GetFormattedIpAddress(mmsClientPoAddress);
        }

        private bool HasIpAddress(IMetaObjectStub mmsClientStub, Guid iedObjectGuid, string iedDeviceIp)
        {
            var subObjects = mmsClientStub.SubObjectGuids;

            foreach (var subObject in subObjects)
            {
                // The IED under verification is skipped so it is not counted as its own duplicate;
                // the address comparison ignores case.
                if (iedObjectGuid.Equals(subObject))
                    continue;

                var metaObjectStub = Stubber.ToStub(mmsClientStub.ProjectHandle, subObject);
                var ip = AP.Deps.IEDService.GetIpAddress(metaObjectStub);
                if (ip.Equals(iedDeviceIp, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}
