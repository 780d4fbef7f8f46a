/*
 * Creates device editor wrappers from a project handle and object guid, from a device meta object,
 * or around an existing editor. It also looks up data elements for a parameter or for a connector
 * and parameter id.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions.Logging;
using DeviceBinding.ParameterBinding;

namespace DeviceBinding
{
    public interface IDeviceEditorWrapperFactory
    {
        IDeviceEditorWrapper Create(int projectHandle, Guid objectGuid);

        IDeviceEditorWrapper Create(IMetaObject deviceMetaObject);

        IDeviceEditorWrapper Create(IEditor editorWrapped);

        IDataElement GetDataElement(IParameter parameter, string subElement = null);

        [Obsolete("Duplicated code. Use 'IParameterHelper.GetDataElement()'.")]
        IDataElement GetDataElement(IConnector connector, long parameterId, string subElement = null);
    }
}
