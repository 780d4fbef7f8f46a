using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The language "Continuous Function Chart (CFC) - page-oriented": it makes an empty CFC body
	/// drawn on pages.
	/// </summary>
	[TypeGuid("{13c55f2e-a820-4b3a-8a86-f42bd395d87f}")]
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
