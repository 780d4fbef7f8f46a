// Stands in for the host framework's ISFCAttributeDescription2.
using System;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCAttributeDescription2 : ISFCAttributeDescription
	{
		bool EditorVisibilityHint { get; set; }
	}
}
