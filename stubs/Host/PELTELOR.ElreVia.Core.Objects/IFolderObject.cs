// Stands in for the host framework's IFolderObject (a folder of the project structure).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IFolderObject : IObject
	{
		Guid StructuredViewGuid { get; set; }
	}
}
