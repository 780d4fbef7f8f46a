// Stands in for the host framework's IWorkspaceObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.WorkspaceObject
{
	public interface IWorkspaceObject
	{
		byte[] OptionData { get; set; }
	}
}
