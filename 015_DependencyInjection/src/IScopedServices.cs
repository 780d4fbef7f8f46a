using CodeObject;

namespace DependencyInjection
{
    /// <summary>
    /// The values of the current scope.
    /// </summary>
    public interface IScopedValues
    {
        ObjectRef Reference { get; }
    }

    /// <summary>
    /// Holds one value per type for the lifetime of a scope.
    /// </summary>
    public interface IScopedServiceStore
    {
        void AddService<TValue>(TValue value) where TValue : class;

        TValue GetService<TValue>() where TValue : class;
    }
}
