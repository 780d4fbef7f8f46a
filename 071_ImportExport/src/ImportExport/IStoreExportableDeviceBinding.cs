using System;
using System.Collections.Generic;
using System.Linq;

namespace ImportExport
{
    /// <summary>
    /// Interface for storing the types of the exportable device bindings.
    /// This interface is needed for 
    /// allowing the export/import routine to find the matching ExportableParams object when 
    /// creating the additional parameters list in the MDispObject.
    /// </summary>
    public interface IStoreExportableDeviceBinding
    {
        /// <summary>
        /// Adds a device binding, which is to be exported.
        /// This method is called from the static constructor of the
        /// device bindings. 
        /// </summary>
        /// <param name="deviceBindingType"></param>
        void Add(Type deviceBindingType);

        /// <summary>
        /// Returns the types passed to Add, so import can look up the matching extra-parameter
        /// binding; types registered after a call may be missing if the static constructor has not
        /// run yet.
        /// </summary>
        IEnumerable<Type> GetTypes();
    }
}
