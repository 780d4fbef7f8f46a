/*
 * Reads device attributes as typed values and writes string attribute values through an editor.
 * Reads convert the stored string with the invariant culture and report failure with false instead
 * of throwing. Setters that take a stub validate it, open a generic editor and route to the editor
 * overload inside TryModifyAndSaveObject. The editor overloads compare each value with the current
 * one and request a modifiable object only when a value differs.
 */
using CodeBase.Extensions;
using CodeObject;
using DeviceBinding;
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions;

namespace CodeBase.Helper
{
    public static class DeviceAttributeHelper
    {
        /// <summary>
        /// Tries to get the value of the device's attribute with the attribute name provided.
        /// </summary>
        /// <param name="deviceObject">Device object to be asked.</param>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        /// <returns>True if attribute was found. Otherwise false.</returns>
        public static bool TryGetDeviceAttribute<T>(IDeviceObject deviceObject, string attributeName, out T value)
            where T : IConvertible
        {
            // A null device or an empty name yields false and default(T) without touching the
            // attribute collection.
            if (deviceObject is null || string.IsNullOrEmpty(attributeName))
            {
                value = default;
                return false;
            }
            string valueString = deviceObject.Attributes[attributeName];
            // A missing or empty attribute counts as not found, so an empty string is never
            // converted, even when T is string.
            if (string.IsNullOrEmpty(valueString))
            {
                value = default;
                return false;
            }
            try
            {
                // Invariant culture makes parsing independent of the user's locale, e.g. "1.5"
                // converts to the double 1.5 on any machine.
                value = (T)Convert.ChangeType(valueString, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentNullException)
            {
                // Only the four conversion failures listed above are swallowed; any other
                // exception propagates to the caller.
                value = default;
                return false;
            }
        }

        /// <summary>
        /// Shortcut for setting a device attribute value.
        /// </summary>
        public static void SetDeviceAttribute(IMetaObjectStub deviceStub, string attributeName, string value)
        {
            StubContracts.RequireStubNotNullAndOfType<IDeviceObject>(deviceStub, nameof(deviceStub));

            EditorHelper.ToGenericEditor(deviceStub).TryModifyAndSaveObject(editor => SetDeviceAttribute(editor, attributeName, value));
        }

        /// <summary>
        /// Shortcut for setting a device attribute value.
        /// </summary>
        public static void SetDeviceAttribute(IEditor deviceEditor, string attributeName, string value)
        {
            deviceEditor.RequireArgNotNull(nameof(deviceEditor));
            if (string.IsNullOrEmpty(attributeName)) { throw new ArgumentException($"The attribute name can't be null or empty.", nameof(attributeName)); }

            // Reads through the unmodified object first; an equal value returns early. An empty
            // current value fails the read and falls through to the write.
            if (TryGetDeviceAttribute(deviceEditor.GetObject<IDeviceObject>(), attributeName, out string currentValue) && value == currentValue)
                return;

            // The object is requested again with needsToChange: true before writing, unlike the
            // read above.
            deviceEditor.GetObject<IDeviceObject>(needsToChange: true).Attributes[attributeName] = value;
        }

        /// <summary>
        /// Shortcut for setting multiple device attribute values.
        /// </summary>
        public static void SetDeviceAttributes(IMetaObjectStub deviceStub, params (string attribName, string value)[] attributeDatas)
        {
            StubContracts.RequireStubNotNullAndOfType<IDeviceObject>(deviceStub, nameof(deviceStub));

            EditorHelper.ToGenericEditor(deviceStub).TryModifyAndSaveObject(editor => SetDeviceAttributes(editor, attributeDatas));
        }

        /// <summary>
        /// Shortcut for setting multiple device attribute values.
        /// </summary>
        public static void SetDeviceAttributes(IEditor deviceEditor, params (string attribName, string value)[] attributeDatas)
        {
            deviceEditor.RequireArgNotNull(nameof(deviceEditor));

            // Starts from the object requested without needsToChange; it is replaced by the
            // modifiable one at the first differing value.
            IDeviceObject deviceObject = deviceEditor.GetObject<IDeviceObject>();

            foreach ((string attribName, string value) in attributeDatas)
            {
                // Names are checked per pair inside the loop, so pairs before an empty name may
                // already be written to the editor when the exception is thrown.
                if (string.IsNullOrEmpty(attribName))
                { throw new ArgumentException($"None of the attribute names can be null or empty.", nameof(attributeDatas)); }

                // E.g. pairs ("A","1") and ("B","2") with A already "1": A is skipped, and only B
                // triggers the change request.
                if (TryGetDeviceAttribute(deviceObject, attribName, out string currentValue) && value == currentValue)
                    continue;

                deviceObject = deviceEditor.GetObject<IDeviceObject>(needsToChange: true);

                deviceObject.Attributes[attribName] = value;
            }
        }
    }
}
