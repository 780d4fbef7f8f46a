/*
 * Presents services from a repository as a read-only list but asks the repository for them only
 * when an element or an enumerator is first requested. Before that, Count returns the count given
 * to the constructor, so callers can learn the size without creating any instance.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace DependencyInjection
{
    internal class LazyServices<TService> : IReadOnlyList<TService> where TService : class
    {
        private readonly Lazy<IList<TService>> services;
        private readonly int startCount;

        public LazyServices(IServiceRepository repository, int startCount)
        {
            Guard.IsNotNull(repository, nameof(repository));
            Guard.IsGreaterThanOrEqualTo(startCount, 0, nameof(startCount));

            // The repository result is cast to IList on first access, so GetServices must return a
            // list-backed sequence.
            this.services = new Lazy<IList<TService>>(() => (IList<TService>)repository.GetServices<TService>());
            this.startCount = startCount;
        }

        public bool IsServicesCreated => this.services.IsValueCreated;
        public int Count => this.IsServicesCreated ? this.services.Value.Count : this.startCount;
        public TService this[int index] => this.services.Value[index];
        public IEnumerator<TService> GetEnumerator() => this.services.Value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
