using System;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// How a new object is added to the project.
    /// </summary>
    [Flags]
    public enum AddOptions
    {
        None = 0,

        /// <summary>
        /// The object factory is not told that the object was created.
        /// </summary>
        Silent = 1,

        Rename = 2,
    }
}
