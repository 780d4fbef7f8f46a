using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// The GUIDs of the implementation factories for all programming languages.
    /// </summary>
    public static class ImplementationFactoryGuids
    {
        /// <summary>
        /// The GUID of the implementation factory of instruction list.
        /// </summary>
        public static readonly Guid ILGuid = new Guid("{7CED0289-1A1E-4049-AFC8-6B798C73F499}");

        /// <summary>
        /// The GUID of the implementation factory of sequential function chart.
        /// </summary>
        public static readonly Guid SFCGuid = new Guid("{ba020298-5c00-4558-8da5-551cff5b4aa9}");

        /// <summary>
        /// The GUID of the implementation factory of structured text.
        /// </summary>
        public static readonly Guid STGuid = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

        /// <summary>
        /// The GUID of the implementation factory of continuous function chart.
        /// </summary>
        public static readonly Guid CFCGuid = new Guid("{a4e3bc72-255d-4cf1-93a5-3d12da67b2e1}");

        /// <summary>
        /// The GUID of the implementation factory of continuous function chart with symbol pages.
        /// </summary>
        public static readonly Guid PagedCFCGuid = new Guid("{13c55f2e-a820-4b3a-8a86-f42bd395d87f}");

        /// <summary>
        /// The GUID of the implementation factory of function block diagram.
        /// </summary>
        public static readonly Guid FBDGuid = new Guid("{c2e2244b-c806-41b4-8ad3-7a0e25ce1393}");

        /// <summary>
        /// The GUID of the implementation factory of ladder diagram.
        /// </summary>
        public static readonly Guid LDGuid = new Guid("{29148beb-8dd2-4bb8-8b77-ab9fe196c1ba}");
    }
}
