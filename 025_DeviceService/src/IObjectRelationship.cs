/*
 * Object relationship exposing only its object filter.
 */
namespace DeviceService
{
    public interface IObjectRelationship
    {
		IObjectFilter Filter
		{
			get;
		}
    }
}
