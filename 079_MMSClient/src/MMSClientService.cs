/*
 * Writes MMS client data into parameters of a device's parent connector with id 43514, and removes
 * sub-objects of a stub. The string writes (a file's MD5 hash, the SCD name) and the integer
 * address write all go through SaveParameterValue. That method opens the stub through the editor
 * helper, finds the connector and runs the given setter inside the modify-and-save call.
 */
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using CodeObject;
using MMS.Client.Hashes;
using NetExtensions;

namespace MMS.Client
{
    [TypeGuid("{EDEA9E8D-3847-4C5A-9FCF-B59D64B381B2}")]
    public class MMSClientService : IMMSClientService
    {
        public void RemoveIedDevice(IMetaObjectStub mmsClientStub)
        {
            // ToList copies the GUIDs first so that removals do not change the sequence being
            // walked; every sub-object is removed, whatever its kind.
            mmsClientStub.SubObjectGuids.ToList().ForEach(g => AP.Deps.ObjectMgr.RemoveObject(mmsClientStub.ProjectHandle, g));
        }

        public void SaveMD5Hash(IMetaObjectStub mmsClientStub, string filePath)
        {
            // A missing file leaves any stored hash as it was instead of raising an error.
            if (!File.Exists(filePath))
                return;

            var hashMd5 = new HashMD5(filePath);
            SaveStringParameterValue(mmsClientStub, hashMd5.Hash, MmsConstants.MD5HashParameterId);
        }

        public void SaveScdNameParameter(IMetaObjectStub mmsClientStub, string guidString)
        {
            SaveStringParameterValue(mmsClientStub, guidString, MmsConstants.ScdNameParameterId);
        }

        public void SaveNetAddress(IMetaObjectStub mmsClientStub)
        {
            var ethernetConnector = Stubber.ToStub(mmsClientStub.ProjectHandle, mmsClientStub.ParentObjectGuid);
            if (!Devicer.IsExplicitConnector(ethernetConnector, 60000))
                return;

            // Parameter 0 of the parent's host parameters must parse as an int, for example "5"
            // gives 5; a null anywhere in the chain or non-numeric text makes TryParse return
            // false, and then nothing is written.
            if (!int.TryParse(ethernetConnector?.To<IConnector>(false)?.HostParameterSet?.GetParameter(0)?.Value, out var address))
                return;
            
            SaveParameterValue(mmsClientStub, connector =>
            {
                AP.Deps.ParameterHelper.TrySetInt32Value(address, connector, 0);
            });
        }

        private void SaveStringParameterValue(IMetaObjectStub mmsClientStub, string value, int parameterId)
        {
            SaveParameterValue(mmsClientStub, connector =>
            {
                // Wraps the value in single quotes, so abc is stored as 'abc', the form
                // IEDService.GetIedName trims off when reading.
                AP.Deps.ParameterHelper.TrySetValue($"'{value}'", connector, parameterId);
            });
        }

        private void SaveParameterValue(IMetaObjectStub mmsClientStub, System.Action<IConnector> setter)
        {
            // A null stub is ignored without any message.
            if (mmsClientStub == null)
                return;

            AP.Deps.EditorHelper.TryModifyAndSaveDevice(mmsClientStub, editor =>
            {
                var iedDevice = editor.GetObject<IDeviceObject>(true);
                // The connector is null when the edited object is not a device, and the setter
                // receives it as it is.
                var connector = iedDevice?.Connectors.GetConnector(43514, ConnectorRole.Parent);
                setter.Invoke(connector);
            });
        }
    }
}
