namespace PELTELOR.ElreVia.NWLObject
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// how to handle types used in a NWL EP
    /// </summary>
    public enum TypeHandlingMode
    {
        /// <summary>
        /// embedded, if there is also a POE of the same type, show error messages
        /// </summary>
        [ReleasedEnumMember]
        Embedded,
        /// <summary>
        /// declared, if there is no matching declaration POE, show error messages
        /// </summary>
        [ReleasedEnumMember]
        Declaration,
        /// <summary>
        /// embedded, if there is also a POE of the same type,
        /// no further checks are applied.
        /// Uses the type of the POE, if there is no embedded type.
        /// If no conflicting embedded type, do not show any errors or warnings
        /// </summary>
        [ReleasedEnumMember]
        PreferEmbedded,
        /// <summary>
        /// Uses the type of the POE, if there is no embedded type.
        /// If no conflicting embedded type, do not show any errors or warnings
        /// </summary>
        [ReleasedEnumMember]
        PreferDeclaration,
        /// <summary>
        /// decide on the types known without compiling (LD export)
        /// </summary>
        [ReleasedEnumMember]
        Fast,
        /// <summary>
        /// decide on the types of the compiled declarations (LD export)
        /// </summary>
        [ReleasedEnumMember]
        Precise,
    }
}
