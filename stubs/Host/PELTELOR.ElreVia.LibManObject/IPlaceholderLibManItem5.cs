// Stands in for the host framework's IPlaceholderLibManItem5.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IPlaceholderLibManItem5 : IPlaceholderLibManItem
	{
		IDictionary<Guid, string> GetDeviceResolutions(ILibraryResolutionContext context);
	}
}
