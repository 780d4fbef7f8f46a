using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Ordered list of POU names; enumeration yields the names in implementation order.
    /// </summary>
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.10.0")]
    public interface IScriptPouObjectCollection : IEnumerable<string>
    {
        /// <summary>
        /// Adds a POU name to the implementation order.
        /// </summary>
        /// <param name="pou_name">The POU name.</param>
        /// <param name="comment">The optional comment.</param>
        void add(string pou_name, string comment = null);

        /// <summary>
        /// Inserts a POU name to the implementation order at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        /// <param name="pou_name">The POU name.</param>
        /// <param name="comment">The optional comment.</param>
        void insert(int index, string pou_name, string comment = null);

        /// <summary>
        /// Replaces the POU name at the specified index in the implementation order.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        /// <param name="pou_name">The POU name.</param>
        /// <param name="comment">The optional comment.</param>
        void replace(int index, string pou_name, string comment = null);

        /// <summary>
        /// Removes a POU name at the specified index from the implementation order.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        void remove(int index);

        /// <summary>
        /// Removes all occurrences of the specified POU name from the implementation order.
        /// </summary>
        /// <param name="pou_name">The POU name.</param>
        void remove(string pou_name);

        /// <summary>
        /// Lets scripts get the entry count through the length protocol.
        /// </summary>
        [IndexProperty]
        int __len__();

        /// <summary>
        /// Gets the implementation order entries for the specified index.
        /// </summary>
        /// <param name="index">Zero-based index.</param>
        IList<object> this[int index]
        {
            // Each entry comes back as an object list, not as a plain name.
            get;
        }
    }

}
