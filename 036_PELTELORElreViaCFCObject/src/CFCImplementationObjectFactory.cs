using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The language "Continuous Function Chart (CFC)" for new POUs, actions, methods and transitions:
	/// it makes an empty CFC body.
	/// </summary>
	[TypeGuid("{a4e3bc72-255d-4cf1-93a5-3d12da67b2e1}")]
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
