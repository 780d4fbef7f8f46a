/*
 * The exception for operations refused on imported objects. The constructor is private, so
 * instances come only from the four factories. Each factory formats a resource template from
 * `Strings` with the object name, using the invariant culture.
 */
namespace SafetySupport
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "TODO: Fix and remove this when possible.")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "This class is not meant to be serialized.")]
    public sealed class ObjectsImportedException : Exception
    {
        private ObjectsImportedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The factories differ only in their template: adding a child, pasting, removing or
        /// editing. Each returns the exception, and the caller decides whether to throw it.
        /// </summary>
        internal static ObjectsImportedException CreateCanNotAddException(string objectName)
        {
            // The invariant culture keeps argument formatting independent of locale; the template
            // text itself still comes from localized resources.
            var message = string.Format(
                CultureInfo.InvariantCulture,
                Strings.ObjectsImportedException_CanNotAcceptChildException,
                objectName);

            var ex = new ObjectsImportedException(message);

            return ex;
        }

        internal static ObjectsImportedException CreateCanNotPasteException(string objectName)
        {
            var message = string.Format(
                CultureInfo.InvariantCulture,
                Strings.ObjectsImportedException_CanNotPastedException,
                objectName);

            var ex = new ObjectsImportedException(message);

            return ex;
        }

        internal static ObjectsImportedException CreateCanNotRemoveException(string objectName)
        {
            var message = string.Format(
                CultureInfo.InvariantCulture,
                Strings.ObjectsImportedException_CanNotRemovedException,
                objectName);

            var ex = new ObjectsImportedException(message);

            return ex;
        }

        internal static ObjectsImportedException CreateCanNotEditException(string objectName)
        {
            var message = string.Format(
                CultureInfo.InvariantCulture,
                Strings.ObjectsImportedException_CanNotEditedException,
                objectName);

            var ex = new ObjectsImportedException(message);

            return ex;
        }
    }
}
