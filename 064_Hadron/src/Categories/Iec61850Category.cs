/*
 * Registers a device category whose Category value is the fixed constant below and whose display
 * name comes from the resource strings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
	/// <summary>
	/// Category for the IEC61850 device.
	/// </summary>
	[TypeGuid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}")]
	public class Iec61850Category : BaseCategory
	{
        private const int CategoryId = 0xA942;

        public override int Category => CategoryId;

        public override string Name => Strings.DeviceCategory_Iec61850;
    }
}
