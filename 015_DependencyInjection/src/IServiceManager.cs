using System;

namespace DependencyInjection
{
    /// <summary>
    /// Holds the application's service container.
    /// </summary>
    public interface IServiceManager
    {
        IServiceProvider ServiceProvider { get; }
    }
}
