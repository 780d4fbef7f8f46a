using PELTELOR.ElreVia.Core.Objects;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Keeps the automatic address allocation away from the devices it answers true for.
	/// </summary>
	public interface IManualMappingBlocker
	{
		bool ShouldBlockManualMapping(IMetaObjectStub deviceStub);
	}
}
