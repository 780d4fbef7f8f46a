/*
 * Builds verification messages from composite format strings formatted with the current culture,
 * applying the same arguments to the full and the short text. A messager can carry a default
 * property name. Errors created without a property or position are then bound to that property,
 * and AddPositionTo rewrites already formed location-free messages the same way. Without the name,
 * such messages stay plain DeviceMessage instances.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using CommunityToolkit.Diagnostics;
using DeviceBinding.DefaultDeviceVerifiers;
using System;
using System.Globalization;

namespace DeviceBinding.Verifiers
{
    internal class DeviceMessager : IDeviceMessager
    {
        public DeviceMessager()
        {
        }

        public DeviceMessager(string defaultPropertyName)
        {
            DefaultPropertyName = defaultPropertyName;
        }

        /// <summary>
        /// May be null; then AddPositionTo returns every message unchanged and the location-free
        /// CreateError produces plain device messages.
        /// </summary>
        public string DefaultPropertyName { get; }

        public IPropertyMessage CreateError(string propertyName, string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            var severity = Severity.Error;
            return CreatePropertyMessage(propertyName, severity, textFormatFull, textFormatShort, textArgs);
        }

        public IPositionalMessage CreateError(long position, short positionOffset, string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            var severity = Severity.Error;
            var (messageFull, messageShort) = Format(textFormatFull, textFormatShort, textArgs);
            return new PositionalMessage(position, positionOffset, severity, isDeniedSave: false, messageFull, messageShort);
        }

        public IPositionalMessage CreateError(long combinedPosition, string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            // The combined value packs position and offset together; PositionHelper splits it
            // before the explicit overload builds the message.
            PositionHelper.SplitPosition(combinedPosition, out var position, out var positionOffset);
            return CreateError(position, positionOffset, textFormatFull, textFormatShort, textArgs);
        }

        public IDeviceMessage CreateError(string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            // With a null or empty default name no property can be named, so the message is left
            // without a location.
            if (!string.IsNullOrEmpty(this.DefaultPropertyName))
                return CreateError(this.DefaultPropertyName, textFormatFull, textFormatShort, textArgs);

            return CreateDeviceMessage(Severity.Error, textFormatFull, textFormatShort, textArgs);
        }

        public IDeviceMessage AddPositionTo(IDeviceMessage message)
        {
            if (this.DefaultPropertyName is null)
                return message;

            // Messages that already carry a location keep it, even if it refers to a different
            // property.
            if (message is IPropertyMessage || message is IPositionalMessage || message is ILegacyPositionable)
                return message;

            // The texts are already formatted, so they are taken as they are.
            return new PropertyMessage(this.DefaultPropertyName, message.Severity, message.FullMessage, message.ShortMessage);
        }

        #region Private

        private IDeviceMessage CreateDeviceMessage(Severity severity, string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            var (messageFull, messageShort) = Format(textFormatFull, textFormatShort, textArgs);
            return new DeviceMessage(severity, messageFull, messageShort);
        }

        private IPropertyMessage CreatePropertyMessage(string propertyName, Severity severity, string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            var (messageFull, messageShort) = Format(textFormatFull, textFormatShort, textArgs);
            return new PropertyMessage(propertyName, severity, messageFull, messageShort);
        }

        private static (string messageFull, string messageShort) Format(string textFormatFull, string textFormatShort, params object[] textArgs)
        {
            var messageFull = Format(textFormatFull, textArgs);
            var messageShort = Format(textFormatShort, textArgs);

            return (messageFull, messageShort);
        }

        private static string Format(string format, params object[] args)
        {
            // string.Format throws FormatException when the format refers to an argument index
            // beyond the arguments, for example {1} with a single argument; the short format may
            // use fewer arguments than the full one.
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        #endregion Private
    }
}
