/*
 * Reads the SCD name parameter from the first MMS client device's connector and parses it as a
 * Guid. It returns Guid.Empty when the parameter is missing or is empty once apostrophes are
 * removed.
 */
using System;
using System.Linq;
using CodeBase.Extensions;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using MMS.Client.SCD;

namespace MMS.Client.SCD
{
    [TypeGuid("{D352898C-FCBB-4E04-97B6-D9ADAE126D6C}")]
    public class GetSCDName : IGetSCDName
    {
        public Guid Execute(IMetaObjectStub referenceStub)
        {
            IDeviceObject deviceObject = AP.Deps.GetMmsClientDevices.Execute(referenceStub).FirstOrDefault().To<IDeviceObject>();
            IConnector connector = deviceObject?.Connectors.GetConnector(43514, ConnectorRole.Parent);

            if (!AP.Deps.ParameterHelper.TryGetValue(connector, MmsConstants.ScdNameParameterId, out string name))
            {
                return Guid.Empty;
            }

            // The stored value can contain apostrophes, which the Guid constructor would not
            // accept, so they are removed before parsing.
            string nameWithoutApostrophe = name.Replace("'", string.Empty);

            if (string.IsNullOrEmpty(nameWithoutApostrophe))
            {
                return Guid.Empty;
            }

            return new Guid(nameWithoutApostrophe);
        }
    }
}
