using System;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Wraps an cfc-implementationsobject as an implementationsobj
    /// </summary>
    public class CFCCompareWrapper
    {
        #region Interface

        /// <summary>
        /// Gets or sets the original implementation provider
        /// </summary>
        public ICFCImplementationObjectProvider OriginalImplementationObjectProvider
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the implementations provider for project version
        /// </summary>
        public CFCProjectCompareImplementationObjectProvider ImplementationObjectProvider
        {
            get
            {
                // A new provider is built on every read around the current ImplementationObject,
                // which may be null. OriginalImplementationObjectProvider is not used here.
                return new CFCProjectCompareImplementationObjectProvider(this.ImplementationObject);
            }
        }

        /// <summary>
        /// Gets or sets the implementationsobject of cfc impl object
        /// </summary>
        public ICFCImplementationObject ImplementationObject
        {
            get;
            set;
        }

        /// <summary>
        /// Determines if current implementation objects provider is page oriented one
        /// </summary>
        public Boolean PageOriented
        {
            get
            {
                if (this.ImplementationObject != null)
                {
                    // Only an exact match of the type Guid counts. Any other implementation type
                    // gives false.
                    if (TypeGuidAttribute.FromObject(this.ImplementationObject).Guid != Common.GUID_PAGEORIENTED_CFCIMPLEMENTATIONOBJECT)
                        return false;
                    return true;
                }
                // Without an implementation object the wrapper is never page oriented.
                return false;
            }
        }

        #endregion
    }
}
