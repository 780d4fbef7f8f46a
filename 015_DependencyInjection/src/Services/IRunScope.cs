using System;
using CodeObject;

namespace DependencyInjection.Services
{
    /// <summary>
    /// Runs code inside a new scope of the service container.
    /// </summary>
    public interface IRunScope
    {
        void Execute(Action<IServiceRepository> run);

        TResult Execute<TResult>(Func<IServiceRepository, TResult> run);
    }

    /// <summary>
    /// Runs code inside a new scope whose <see cref="IScopedValues"/> name the given object.
    /// </summary>
    public interface IRunReferencedScope
    {
        void Execute(ObjectRef reference, Action<IServiceRepository> run);

        TResult Execute<TResult>(ObjectRef reference, Func<IServiceRepository, TResult> run);

        void Execute<TService>(ObjectRef reference, Action<TService> run) where TService : class;

        TResult Execute<TService, TResult>(ObjectRef reference, Func<TService, TResult> run) where TService : class;
    }
}
