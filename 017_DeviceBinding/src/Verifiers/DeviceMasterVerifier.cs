/*
 * Runs device and property verifiers over the device bindings of meta object stubs and reports
 * what they find. Every public Verify overload narrows its input to a DeviceVerifierMasterContext.
 * The context-based overload then walks the devices by index and lazily collects device-level
 * verifier messages, followed by per-property messages. Each message marks its device as failed in
 * the context and, when a messager is given, is turned into a source position and added to it.
 * Numeric range-type properties also get an implicit range verifier unless they opt out or already
 * carry one.
 */
using CodeObject;
using CommunityToolkit.Diagnostics;
using static DeviceBinding.AP;
using DeviceBinding.PropertyBindings;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Messages;
using PELTELOR.ElreVia.Core.Messages;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.Helper;
using System.Reflection;
using DeviceBinding.ParameterBinding;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding.DefaultDeviceVerifiers;
using CdsObjectsHelper.Objects;
using Stubber = CodeObject.Stubber;

namespace DeviceBinding.Verifiers
{
    internal class DeviceMasterVerifier : IDeviceMasterVerifier
    {
        /// <summary>
        /// Source of device loading, property bindings, property descriptions and verifiers for
        /// every verification path.
        /// </summary>
        private readonly DeviceAdapter deviceAdapter;

        public DeviceMasterVerifier(DeviceAdapter deviceAdapter)
        {
            // Checks
            Guard.IsNotNull(deviceAdapter, nameof(deviceAdapter));

            // Set
            this.deviceAdapter = deviceAdapter;
        }

        /// <summary>
        /// Builds a full context in which all property bindings of each distinct device type are
        /// loaded, so every property of every binding can be visited.
        /// </summary>
        public IDeviceVerifierMasterContext CreateMasterContext(IMetaObjectStub stub, IEnumerable<IDeviceBinding> deviceBindings)
        {
            // Checks
            Guard.IsNotNull(stub, nameof(stub));
            Guard.IsNotNull(deviceBindings, nameof(deviceBindings));

            // Prepare
            var masterContext = new DeviceVerifierMasterContext(stub, this.deviceAdapter, deviceBindings);

            return masterContext;
        }

        public bool Verify(IEnumerable<IMetaObjectStub> stubs, IMessager messager)
        {
            // Checks
            Guard.IsNotNull(stubs, nameof(stubs));
            Guard.IsNotNull(messager, nameof(messager));

            var verified = false;
            foreach (var stub in stubs)
            {
                // The non-short-circuiting OR verifies every stub and reports its messages even
                // after an earlier stub returned true; the result is true if any stub produced a
                // message.
                verified |= Verify(stub, messager);
            }
            return verified;
        }

        public bool Verify(IMetaObjectStub stub, IMessager messager)
        {
            // Checks
            Guard.IsNotNull(stub, nameof(stub));
            Guard.IsNotNull(messager, nameof(messager));

            // Prepare
            var deviceVerifierContexts = deviceAdapter.LoadDevices(stub, isTryUseEditor: false, isReloadProperties: true);

            return Verify(stub, deviceVerifierContexts, messager);
        }

        public bool Verify(IMetaObjectStub stub, IEnumerable<IDeviceBinding> deviceBindings, IMessager messager)
        {
            // Checks
            Guard.IsNotNull(stub, nameof(stub));
            Guard.IsNotNull(deviceBindings, nameof(deviceBindings));
            Guard.IsNotNull(messager, nameof(messager));

            // Prepare
            var masterContext = CreateMasterContext(stub, deviceBindings);

            return Verify(masterContext, messager); ;
        }

        public bool Verify(IDeviceBinding deviceBinding, IMessager messager)
        {
            // Checks
            Guard.IsNotNull(deviceBinding, nameof(deviceBinding));

            // Prepare
            var stub = Stubber.ToStub(deviceBinding.MetaObject);
            // Single-element context: only this binding is walked, with every property binding of
            // its type.
            var masterContext = CreateMasterContext(stub, new IDeviceBinding[] { deviceBinding });

            // The messager is not guarded here; the context overload accepts null and then only
            // registers errors.
            return Verify(masterContext, messager);

        }

        /// <summary>
        /// Checks one property of one binding and returns its first message, or null when no
        /// property binding is found or nothing is reported. A null propertyName selects the first
        /// property binding the adapter lists for the device.
        /// </summary>
        public IDeviceMessage Verify(IDeviceBinding deviceBinding, string propertyName)
        {
            // Prepare
            var propertyBinding = propertyName is null ? deviceAdapter.GetPropertyBindings(deviceBinding).FirstOrDefault() : deviceAdapter.GetPropertyBinding(deviceBinding, propertyName);
            if (propertyBinding is null)
                return null;
            // This context holds only the chosen property binding for the device's type, so
            // property index 0 addresses it wherever it sits in the type's full list.
            var masterContext = new DeviceVerifierMasterContext(Stubber.ToStub(deviceBinding.MetaObject), deviceAdapter, deviceBinding, propertyBinding);
            var propertyContext = new DeviceVerifierContext(masterContext, deviceIndex: 0, propertyIndex: 0);

            // FirstOrDefault stops the lazy sequence after the first message, so later verifiers
            // of the property do not run.
            return VerifyProperty(masterContext, propertyContext).FirstOrDefault();
        }

        public bool Verify(IDeviceVerifierMasterContext masterContext, IMessager messager)
        {
            // Checks
            Guard.IsNotNull(masterContext, nameof(masterContext));

            // Prepare
            var masterCtx = (DeviceVerifierMasterContext)masterContext;
            var verified = false;

            // Starts at -1 because HasNextDevice yields the index after the one passed; with two
            // bindings the loop visits 0 and 1 and stops when 2 reaches the count.
            for (var deviceIndex = -1; masterCtx.HasNextDevice(deviceIndex, out var nextDeviceIndex); deviceIndex = nextDeviceIndex)
            {
                var deviceContext = new DeviceVerifierContext(masterContext, nextDeviceIndex);
                var deviceBinding = deviceContext.GetDeviceBinding();

                // Messages are produced lazily, so leaving this loop early also keeps the device's
                // remaining verifiers from running.
                foreach (var message in VerifyDevice(masterCtx, deviceContext))
                {
                    verified = true;

                    // Called once per message, but the error set holds one entry per binding
                    // reference, so repeated calls change nothing.
                    masterCtx.RegisterError(deviceBinding);

                    // Without a messager only the existence of an error matters, so the first
                    // message per device is enough and the rest are never produced.
                    if (messager is null)
                        break;
                    AddMessage(deviceBinding, message, messager);
                }

            }
            // True when any device produced at least one message of any severity, not when
            // everything passed.
            return verified;
        }

        /// <summary>
        /// Picks the position source by message type, tested in this order, so a message
        /// implementing several of these interfaces takes the first match. Legacy and positional
        /// messages carry an explicit position and offset, property messages are located through
        /// their property binding, and anything else gets position -1 on the object.
        /// </summary>
        internal ISourcePosition CreateSourcePosition(IDeviceBinding deviceBinding, IDeviceMessage deviceMessage)
        {
            // Create
            var objectRef = ObjectRef.ToObjectRef(deviceBinding.MetaObject);
            if (deviceMessage is ILegacyPositionable legacyPositionableMessage)
            {
                return Deps.SourcePositionFactory.Create(objectRef, legacyPositionableMessage.Position, legacyPositionableMessage.PositionOffset, 0);
            }
            else if (deviceMessage is IPositionalMessage positionableMessage)
            {
                return Deps.SourcePositionFactory.Create(objectRef, positionableMessage.Position, positionableMessage.PositionOffset, 0);
            }
            else if (deviceMessage is IPropertyMessage propertyMessage)
            {
                // The message's property name must resolve to a property binding of this device,
                // since the result is used directly.
                return this.deviceAdapter.GetPropertyBinding(deviceBinding, propertyMessage.PropertyName).CreateSourcePosition(deviceBinding);
            }
            else
            {
                return Deps.SourcePositionFactory.Create(objectRef, -1, 0, 0);
            }
        }

        #region Verify

        /// <summary>
        /// Device-level verifiers are chosen by the binding's runtime type; their messages precede
        /// all property messages, and nothing runs until the sequence is enumerated.
        /// </summary>
        private IEnumerable<IDeviceMessage> VerifyDevice(DeviceVerifierMasterContext masterContext, DeviceVerifierContext deviceContext)
        {
            var type = deviceContext.GetDeviceBinding().GetType();
            var deviceMessages = deviceAdapter.GetDeviceVerifiers(type)
                .SelectMany(verifier => verifier.Verify(deviceContext), (verifier, deviceMessage) => deviceMessage);

            var propertyMessages = VerifyProperties(masterContext, deviceContext);

            return deviceMessages
                .Concat(propertyMessages);
        }

        private IEnumerable<IDeviceMessage> VerifyProperties(DeviceVerifierMasterContext masterContext, DeviceVerifierContext deviceContext)
        {
            var deviceIndex = deviceContext.DeviceIndex;
            // HasNextProperty returns the next index whose binding is not ignored, so ignored
            // properties are skipped and the loop ends after the last binding of the device type.
            for (var propertyIndex = deviceContext.PropertyIndex; masterContext.HasNextProperty(deviceIndex, propertyIndex, out var nextPropertyIndex); propertyIndex = nextPropertyIndex)
            {
                var nextPropertyContext = new DeviceVerifierContext(masterContext, deviceIndex, nextPropertyIndex);

                foreach (var message in VerifyProperty(masterContext, nextPropertyContext))
                    yield return message;
            }
        }

        private IEnumerable<IDeviceMessage> VerifyProperty(DeviceVerifierMasterContext masterContext, DeviceVerifierContext propertyContext)
        {
            // A property whose parameter binding finds no data element and asks to be ignored in
            // that case yields no messages.
            if (masterContext.IgnoreProperty(propertyContext))
                return Enumerable.Empty<IDeviceMessage>();

            var verifiers = AppendDefaultRangeVerifier(propertyContext);
            var deviceBinding = propertyContext.GetDeviceBinding();
            var propertyName = propertyContext.GetPropertyName();
            var propertyBinding = deviceAdapter.GetPropertyBinding(deviceBinding, propertyName);
            var messager = propertyBinding.Messager;

            // Each message passes through the property binding's messager, which tags
            // location-free messages with its default property name so AddMessage can later place
            // them.
            return verifiers
                .SelectMany(verifier => verifier.Verify(propertyContext), (verifier, message) => messager.AddPositionTo(message));
        }

        /// <summary>
        /// Returns the property binding's own verifiers. A wrapped legacy range verifier is
        /// appended when the property is a range type with a numeric or string CLR type, has not
        /// opted out via IgnoreDefaultVerifier, and does not already list a verifier of that class.
        /// </summary>
        private IEnumerable<IDeviceVerifier> AppendDefaultRangeVerifier(DeviceVerifierContext propertyContext)
        {
            var deviceBinding = propertyContext.GetDeviceBinding();
            var propertyBinding = deviceAdapter.GetPropertyBinding(deviceBinding, propertyContext.GetPropertyName());
            // The explicit cast requires the description to be a PropertyDescription or null.
            var propertyDescription = (PropertyDescription)propertyContext.GetPropertyDescription();
            var verifiers = propertyBinding.Verifiers;

            if (propertyDescription is null || !propertyDescription.IsRangeType || propertyDescription.PropertyBinding.ParameterBind.IgnoreDefaultVerifier)
                return verifiers;

            // Type.GetTypeCode returns Object for nullable types and the underlying code for
            // enums, so an int? property gets no default verifier while an int-based enum does.
            var typeCode = Type.GetTypeCode(propertyDescription.PropertyInfo.PropertyType);
            if (!TypeCodesAcceptedNumericValue.Contains(typeCode))
                return verifiers;

            var classTypes = propertyBinding.Verifiers.Select(v => v.GetType());

            // A base type whose number style is anything other than Integer gets the floating
            // range verifier; integer-styled types get the default one.
            var legacyVerifier = propertyDescription.BaseType.VerifyNumberStyle() != NumberStyles.Integer ? (ILegacyDeviceVerifier)new FloatingRangeTypeVerifierAttribute(propertyDescription) : new DefaultRangeTypeVerifierAttribute(propertyDescription);

            // Compared by exact class, so a subclass of the chosen verifier already in the list
            // does not suppress the default.
            if (classTypes.Contains(legacyVerifier.GetType()))
                return verifiers;

            return verifiers
                .Append(new WrapLegacyDeviceVerifier(legacyVerifier));
        }

        #endregion Verify

        /// <summary>
        /// Type codes whose properties may receive a default range verifier; String is included,
        /// while Boolean, Char, DateTime and Object are not.
        /// </summary>
        private static readonly TypeCode[] TypeCodesAcceptedNumericValue = new[] { TypeCode.Byte, TypeCode.Decimal, TypeCode.Double, TypeCode.Int16, TypeCode.Int32, TypeCode.Int64, TypeCode.SByte, TypeCode.Single, TypeCode.UInt16, TypeCode.UInt32, TypeCode.UInt64, TypeCode.String };

        private void AddMessage(IDeviceBinding deviceBinding, IDeviceMessage deviceMessage, IMessager messager)
        {
            // The message's full text, not its short text, is what reaches the messager.
            var position = CreateSourcePosition(deviceBinding, deviceMessage);

            var severity = deviceMessage.Severity;
            var text = deviceMessage.FullMessage;

            messager.Add(position, severity, text);
        }
    }
}
