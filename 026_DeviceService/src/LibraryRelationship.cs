/*
 * Wraps a library filter, and substitutes the factory's allow-every-library default when given
 * null.
 */
namespace DeviceService
{
    internal class LibraryRelationship : ILibraryRelationship
    {
        public LibraryRelationship(ILibraryFilter filter)
        {
            Filter = filter ?? AP.Deps.LibraryConstraintsFactory.DefaultFilterAnyLibrary;
        }

        public ILibraryFilter Filter { get; private set; }
    }
}
