using PELTELOR.ElreVia.Core.Objects;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Project-wide facts about the controller that a reference object belongs to.
	/// </summary>
	public interface IProjectInformationProvider
	{
		bool IsClusterRedundancyEnabledFrom(IMetaObjectStub referenceStub);

		bool IsHighPerformancePlc(IMetaObjectStub referenceStub);
	}
}
