using System;
using PELTELOR.ElreVia.Core.Objects;

namespace ImportExport.Attributes
{
    /// <summary>
    /// Interface for getting the safety flags and the parameter type guidelines from the object "_3S_DATA"
    /// at export time..
    /// </summary>
    public interface IDeviceExportableExtraData
    {
     
        /// <summary>
        /// Gets a list of all names, that are stored in this object.
        /// </summary>
        string[] Names { get; }

        /// <summary>
        /// Index operator. Returns the attribute with the specified name as string.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        string this[string name] { get; set; }

        /// <summary>
        /// Setter for the device binding object. 
        /// This method is mandatory. It is not called by the export/import system, but
        /// from the derived class attributes.
        /// </summary>
        /// <param name="metaObject"></param>
        void SetDeviceBinding(IMetaObject metaObject);

        /// <summary>
        /// Transfers the data to the function block, if commit, or to the XML document, if not commit.
        /// </summary>
        /// <param name="commit">Flag</param>
        void Save(bool commit);    
    }
}
