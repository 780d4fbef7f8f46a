/*
 * Library relationship exposing only the filter applied to libraries.
 */
namespace DeviceService
{
    public interface ILibraryRelationship
    {
		ILibraryFilter Filter
		{
			get;
		}
    }
}
