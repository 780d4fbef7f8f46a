namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    using System;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Scripting wrapper for a device repository source.
    /// </summary>
    internal class ScriptRepositorySource : IScriptRepositorySource
    {
        /// <summary>
        /// The device repository source.
        /// </summary>
        private readonly IRepositorySource _source;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptRepositorySource"/> class.
        /// </summary>
        /// <param name="source">The device repository source.</param>
        public ScriptRepositorySource(IRepositorySource source)
        {
            this._source = source;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is internal.
        /// </summary>
        /// <value>
        /// True if this instance is internal, otherwise false.
        /// </value>
        public bool is_internal
        {
            get { return this._source.Internal; }
        }

        /// <summary>
        /// Gets or sets the URL pointing to the repository source.
        /// </summary>
        /// <value>
        /// The repository source location URL.
        /// </value>
        public string location_url
        {
            get
            {
                return this._source.LocationUrl;
            }

            set
            {
                this._source.LocationUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the repository source.
        /// </summary>
        /// <value>
        /// The name of the repository source.
        /// </value>
        /// <exception cref="System.ArgumentNullException">
        /// The passed value for the repository source name is a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The passed string for the repository source name is empty, contains only whitespaces or one of "@!?".
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The passed repository source name is already in use.
        /// </exception>
        public string name
        {
            get
            {
                return this._source.RepositoryName;
            }

            set
            {
                // The underlying source checks the name for null, blanks, reserved characters and
                // duplicates, so those exceptions come from the setter.
                this._source.RepositoryName = value;
            }
        }

        /// <summary>
        /// Wraps the specified repository source into its scripting counterpart.
        /// </summary>
        /// <param name="source">The repository source.</param>
        /// <returns>
        /// The wrapped repository source.
        /// </returns>
        internal static IScriptRepositorySource Wrap(IRepositorySource source)
        {
            // Equivalent to the constructor; provided as the inverse of Unwrap.
            return new ScriptRepositorySource(source);
        }

        /// <summary>
        /// Unwrap the underlying device repository source from the scripting wrapper.
        /// </summary>
        /// <param name="source">The scripting wrapper for a device repository source.</param>
        /// <returns>
        /// The unwrapped device repository source instance.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">source is null.</exception>
        /// <exception cref="System.ArgumentException">source is no known ScriptEngine repository source.</exception>
        internal static IRepositorySource Unwrap(IScriptRepositorySource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Only this class is accepted, because the raw source can be reached only through its
            // private field; other implementations of the interface are rejected with an
            // ArgumentException.
            ScriptRepositorySource repo = source as ScriptRepositorySource;
            if (!(source is ScriptRepositorySource))
            {
                throw new ArgumentException(string.Format(
                    Strings.TheType0IsNoKnownImplementationOf1, source.GetType(), typeof(IScriptRepositorySource)));
            }

            return repo._source;
        }
    }
}
