/*
 * An Exception subclass whose only constructor takes a message and passes it to the base class.
 * Every instance therefore carries a message and no inner exception.
 */
namespace SafetySupport.Commands
{
    using System;

    /// <summary>
    /// Implements <see cref="Exception"/>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "TODO: Fix and remove this when possible.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "This class is not meant to be serialized.")]
    public class ImportSafetyException : Exception
    {
        public ImportSafetyException(String message)
            : base(message)
        {
        }
    }
}
