using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding;

namespace Evsatro.Devices.ModuleBindings
{
    /// <summary>
    /// Base of the I/O-module bindings: one binding per mapped channel, filled by the device
    /// adapter from the module's I/O mapping (see <see cref="IOMappingBindAttribute"/>).
    /// </summary>
    public abstract class IOMappingAbstract : IDeviceBinding, IIOMappingData
    {
        public IMetaObject MetaObject { get; private set; }

        public char IndexOffsetDelimiter => '.';

        public string IndexOffset { get; set; }

        public string Variable { get; set; }

        public string Mapping { get; set; }

        public bool IsCreateVariable { get; set; }

        public string Channel { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string Unit { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }
    }
}
