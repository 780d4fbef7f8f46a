using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The language "Continuous Function Chart (CFC)" for new POUs, actions, methods and transitions:
	/// it makes an empty CFC body.
	/// </summary>
	[TypeGuid("{8C4F2A7D-1E9B-4D36-A5C0-7B3E9D1F6A82}")]
	public class CFCImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name
		{
			get { return "Continuous Function Chart (CFC)"; }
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
			return new CFCImplementationObject();
		}
	}
}
