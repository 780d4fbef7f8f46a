using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace MMS.Client.IEDs.Categories
{
    /// <summary>
    /// Describes the IED device category: a fixed id, the localized name reused as the description,
    /// no icons, and a fixed parent category, with the icon and parent members virtual so
    /// subclasses can override them.
    /// </summary>
    [TypeGuid("{AFA9D535-3116-40D6-8744-475F5D0FD015}")]
    public class IedCategory : IDeviceCategory
    {
        private const int CategoryId = 43301;

        public string Name => Strings.IntelligentElectronicDevice;

        public int Category => CategoryId;

        public string Description => Name;

        public virtual Icon LargeIcon => null;

        public virtual Guid ParentDeviceCategory => new Guid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}");

        public virtual Icon SmallIcon => null;
    }
}
