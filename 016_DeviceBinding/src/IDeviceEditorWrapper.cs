/*
 * Wraps an editor of a device object so that binding code can test for, read and write data
 * elements. Elements are addressed by a ParameterReference, or directly by connector id, parameter
 * id and an optional sub element path. Values cross this interface as strings.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding.ParameterBinding;

namespace DeviceBinding
{
    public interface IDeviceEditorWrapper : IEditor
    {
        bool ContainsDataElement(ParameterReference paramRef);

        /// <summary>
        /// isToModify defaults to false here, as it does in GetDeviceObject.
        /// </summary>
        IDataElement GetDataElement(ParameterReference paramRef, bool isToModify = false);

        string GetDataElementValue(ParameterReference paramRef);

        /// <summary>
        /// Type of DataElement's Value => IntArray (e.g. when value into DataElement is array of int)
        /// </summary>
        string GetDataElementBaseType(ParameterReference paramRef);

        IDeviceObject GetDeviceObject(bool isToModify = false);

        string GetParameterType(ParameterReference paramRef);

        void SetDataElementValue(string value, ParameterReference paramRef);

        void SetDataElementValue(string value, int connectorId, long parameterId, string subElementPath = null);
    }
}
