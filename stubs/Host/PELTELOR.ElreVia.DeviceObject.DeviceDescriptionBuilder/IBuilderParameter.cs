// Stands in for the host framework's IBuilderParameter.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderParameter
	{
		void SetAttributeOfflineAccess(AccessRight access);

		void SetAttributeOnlineAccess(AccessRight access);

		void SetAttributeDownload(bool bDownload);

		void SetAttributeFunctional(bool bFunctional);

		void SetAttributeChannel(ChannelType channel);

		void SetDescription(IBuilderStringRef description);

		void SetUnit(IBuilderStringRef unit);
	}
}
