using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The language "Continuous Function Chart (CFC) - page-oriented": it makes an empty CFC body
	/// drawn on pages.
	/// </summary>
	[TypeGuid("{D6B1E84A-3C7F-4A25-9E0D-5F2C8B1A7E63}")]
	public class CFCPageOrientedImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name
		{
			get { return "Continuous Function Chart (CFC) - page-oriented"; }
		}

		public string Description
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public IImplementationObject Create()
		{
			return new CFCPageOrientedImplementationObject();
		}
	}
}
