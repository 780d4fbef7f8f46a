namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Provides access to a list of device repository sources.
    /// </summary>
    internal class ScriptRepositorySourceList : IScriptRepositorySourceList
    {
        /// <summary>
        /// Sources in the device repository.
        /// </summary>
        private IRepositorySourceCollection _sources;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptRepositorySourceList"/> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public ScriptRepositorySourceList(IRepositorySourceCollection collection)
        {
            // The collection is held live and not copied, so additions, removals and moves done by
            // other code are visible at once.
            this._sources = collection;
        }

        /// <summary>
        /// Gets a device repository source.
        /// </summary>
        /// <param name="name">The name of the repository source.</param>
        /// <returns>
        /// The device repository source with the specified name.
        /// </returns>
        public IScriptRepositorySource this[string name]
        {
            get
            {
                // The search is a linear, case-sensitive ordinal comparison and returns the first
                // source with that name; an unknown name gives null rather than an exception.
                foreach (IRepositorySource item in this._sources)
                {
                    if (item.RepositoryName == name)
                    {
                        return new ScriptRepositorySource(item);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a device repository source.
        /// </summary>
        /// <param name="index">The index of the repository source.</param>
        /// <returns>
        /// The device repository source at the specified index.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// index is less than 0.
        /// -or-
        /// index is equal to or greater than <see cref="IScriptRepositorySourceList.__len__()"/>.
        /// </exception>
        public IScriptRepositorySource this[int index]
        {
            get
            {
                // Out-of-range indexes surface as whatever exception the underlying collection
                // throws; there is no range check here.
                return new ScriptRepositorySource(this._sources[index]);
            }
        }

        /// <summary>
        /// Adds a repository source.
        /// </summary>
        /// <param name="name">The name of the source.</param>
        /// <param name="location_url">The location URL pointing to the repository source.</param>
        /// <returns>
        /// The repository source which was added to the list.
        /// </returns>
        public IScriptRepositorySource add(string name, string location_url)
        {
            // The name goes to the collection, which applies its own naming rules; the URL is set
            // only after the source exists, so a failing URL setter leaves a source added with no
            // location.
            var repo = this._sources.AddRepositorySource(name);
            repo.LocationUrl = location_url;

            return new ScriptRepositorySource(repo);
        }

        /// <summary>
        /// Removes the repository source.
        /// </summary>
        /// <param name="source">The repository source.</param>
        /// <exception cref="System.ArgumentNullException">source is null.</exception>
        /// <exception cref="System.ArgumentException">source is no known ScriptEngine repository source.</exception>
        public void remove(IScriptRepositorySource source)
        {
            this._sources.RemoveRepositorySource(ScriptRepositorySource.Unwrap(source));
        }

        /// <summary>
        /// Moves a repository source.
        /// </summary>
        /// <param name="source">The repository source.</param>
        /// <param name="index">
        /// The index at which the repository source should be placed after the operation. This index must be greater or 
        /// equal to 0 and less than <see cref="IScriptRepositorySourceList.__len__()"/>.
        /// </param>
        /// <exception cref="System.ArgumentNullException">source is null.</exception>
        /// <exception cref="System.ArgumentException">source is no known ScriptEngine repository source.</exception>
        /// <exception cref="System.InvalidOperationException">The repository source collection does not implement <see cref="IRepositorySourceCollection2"/>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">index is less than 0.
        /// -or-
        /// index is equal to or greater than <see cref="IScriptRepositorySourceList.__len__()"/>.</exception>
        /// <exception cref="System.ArgumentException">source is not an element of the collection.</exception>
        public void move(IScriptRepositorySource source, int index)
        {
            // Reordering needs the extended collection interface; the base one has no move
            // operation.
            IRepositorySourceCollection2 sources2 = this._sources as IRepositorySourceCollection2;
            if (sources2 == null)
            {
                throw new InvalidOperationException("The repository source list does not implement IRepositorySourceCollection2.");
            }

            // Unwrap throws for null or foreign wrappers before the move is tried.
            sources2.MoveRepositorySource(ScriptRepositorySource.Unwrap(source), index);
        }

        /// <summary>
        /// Gets the number of elements in this list.
        /// </summary>
        /// <returns>
        /// The number of elements in this list.
        /// </returns>
        public int __len__()
        {
            return this._sources.Count;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the 
        /// collection.
        /// </returns>
        public IEnumerator<IScriptRepositorySource> GetEnumerator()
        {
            // A fresh wrapper is yielded per item, so the enumeration reflects the collection as
            // it is while it is iterated.
            foreach (IRepositorySource item in this._sources)
            {
                yield return new ScriptRepositorySource(item);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
