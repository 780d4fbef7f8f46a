using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Evsatro.DiagramEditor.Wizard.Communication
{
    /// <summary>
    /// Gives the cable a module is configured for, for the modules it matches.
    /// </summary>
    public interface IGetSpecialCableConfiguration
    {
        Type GetConfiguratedCable(IDeviceObject module);

        bool Match(IMetaObject module);
    }
}
