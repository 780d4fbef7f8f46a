/*
 * Device category with a fixed id, the name "IEC 61850 Server" doubling as its description, no
 * icons, and a fixed parent category GUID.
 */
namespace Iec104.Server.Categories
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.DeviceObject;

	[TypeGuid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d4666}")]
	public class Iec61850ServerCategory : IDeviceCategory
	{
		private const int CategoryId = 0xA924;

		public string Name
		{
			get { return "IEC 61850 Server"; }
		}

		public int Category
		{
			get { return CategoryId; }
		}

		public string Description
		{
			get { return Name; }
		}

		public virtual Icon LargeIcon
		{
			get { return null; }
		}

		public virtual Guid ParentDeviceCategory
		{
			// Builds a new Guid from the same string on each call.
			get { return new Guid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}"); }
		}

		public virtual Icon SmallIcon
		{
			get { return null; }
		}
	}
}
