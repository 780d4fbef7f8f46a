// Stands in for the host framework's folder object (a folder of the project structure).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[TypeGuid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}")]
	public class HostFolderObject : HostObject, IFolderObject
	{
		public Guid StructuredViewGuid { get; set; }
	}
}
