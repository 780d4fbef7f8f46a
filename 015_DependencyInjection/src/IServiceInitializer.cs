namespace DependencyInjection
{
    /// <summary>
    /// Registers the services of one plug-in; the service manager runs every initializer found by
    /// the component model before it builds the container.
    /// </summary>
    public interface IServiceInitializer
    {
        void Initialize(IServiceBuilder builder);
    }
}
