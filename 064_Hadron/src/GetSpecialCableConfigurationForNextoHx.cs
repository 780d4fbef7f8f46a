/*
 * For modules whose device data is HX8305Data or HX8325Data, picks the cable type from a module
 * parameter value. "1" selects NX9500, "2" selects NX9501, and any other value or a missing
 * parameter gives null.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using CodeBase.Objects;
using DeviceEditorIEC61850.DeviceData.Configurations;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.Wizard.Communication;
using Evsatro.Devices.Configurations.Helpers;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.Cables;
using System;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using LantaLor.DeviceData.Modules.PowerSupply;

namespace Hadron
{
    [TypeGuid("{F356397D-A2F4-4D1D-A24D-CC2AA3488A03}")]
    internal class GetSpecialCableConfigurationForNextoHx : IGetSpecialCableConfiguration
    {
        private const string NX9500ElemId = "1";
        private const string NX9501ElemId = "2";

        public Type GetConfiguratedCable(IDeviceObject module)
        {
            // The null-conditional access leaves element null when ParameterHelper finds no
            // parameter.
            IParameter8 param = ParameterHelper.GetParameter(1627394049L, module, 40065);
            IDataElement element = param?.SubElements["Value"];
            if (element != null)
            {
                // The value is compared as an exact string.
                switch (element.Value)
                {
                    case NX9500ElemId:
                        return typeof(NX9500);
                    case NX9501ElemId:
                        return typeof(NX9501);
                }
            }
            // Null means no special cable is configured.
            return null;
        }

        public bool Match(IMetaObject module)
        {
            // Match tests only the type of the device data that Configuration finds for the
            // module.
            DeviceDataBase devData = Evsatro.Devices.DeviceData.Configuration.FindDevice(module);
            return devData is HX8305Data || devData is HX8325Data;
        }
    }
}
