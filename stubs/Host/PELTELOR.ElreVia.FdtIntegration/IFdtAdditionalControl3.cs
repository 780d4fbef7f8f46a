// Stands in for the host framework's IFdtAdditionalControl3.
namespace PELTELOR.ElreVia.FdtIntegration
{
	public interface IFdtAdditionalControl3 : IFdtAdditionalControl
	{
		void ReloadCustomParameter();

		void SetCustomParameter(CustomParameterType paramType, string value);
	}
}
