/*
 * Adapts a legacy verifier, whose check returns a bool and which is itself the message, to the
 * message-sequence verifier interface. Verify first pushes property details from the context into
 * verifiers that accept them. It then returns no message on success, or the verifier itself on
 * failure, repeated for verifiers that report several messages.
 */
using System.Collections.Generic;
using System.Reflection;
using CommunityToolkit.Diagnostics;
using System.Linq;

namespace DeviceBinding.Verifiers
{
    internal class WrapLegacyDeviceVerifier : IDeviceVerifier
    {
        private readonly ILegacyDeviceVerifier legacyDeviceVerifier;

        public WrapLegacyDeviceVerifier(ILegacyDeviceVerifier legacyDeviceVerifier)
        {
            Guard.IsNotNull(legacyDeviceVerifier, nameof(legacyDeviceVerifier));

            this.legacyDeviceVerifier = legacyDeviceVerifier;
        }

        public static WrapLegacyDeviceVerifier Wrap(ILegacyDeviceVerifier legacyDeviceVerifier)
        {
            return new WrapLegacyDeviceVerifier(legacyDeviceVerifier);
        }

        public static IEnumerable<WrapLegacyDeviceVerifier> Wrap(IEnumerable<ILegacyDeviceVerifier> legacyDeviceVerifiers)
        {
            Guard.IsNotNull(legacyDeviceVerifiers, nameof(legacyDeviceVerifiers));

            return legacyDeviceVerifiers.Select(Wrap);
        }

        public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
        {
            var verifier = legacyDeviceVerifier;
            var deviceBinding = context.GetDeviceBinding();

            // This setup runs as soon as Verify is called, but the legacy check itself runs only
            // when the returned sequence is enumerated.
            if (verifier is ILegacyPropertyVerifier hasProperty)
            {
                PropertyInfo propertyInfo = context.GetPropertyInfo();
                hasProperty.SetPropertyInfo(propertyInfo);
            }

            if (verifier is ILegacyPropertyVerifiable verifyProperty)
            {
                var propertyDescription = context.GetPropertyDescription();
                var verifyPropertyInfo = new LegacyPropertyVerifiableInfo(context.GetPropertyName(), propertyDescription);
                verifyProperty.SetPropertyVerifierInfo(verifyPropertyInfo);
            }

            if (verifier is ILegacyMultipleMessagesVerifier multipleMessages)
            {
                return VerifyMultiple(deviceBinding, multipleMessages);
            }
            else
            {
                return VerifySingle(deviceBinding, verifier);
            }
        }

        private IEnumerable<IDeviceMessage> VerifySingle(IDeviceBinding deviceBinding, ILegacyDeviceVerifier verifier)
        {
            if (verifier.Verifier(deviceBinding))
            {
                yield break;
            }

            // On failure the verifier object is yielded as the message, so its text comes from the
            // legacy verifier's own state.
            yield return verifier;
        }

        private IEnumerable<IDeviceMessage> VerifyMultiple(IDeviceBinding deviceBinding, ILegacyMultipleMessagesVerifier verifier)
        {
            if (verifier.Verifier(deviceBinding))
            {
                yield break;
            }

            // The same instance is yielded each time, and MoveNext advances it only after the
            // consumer resumes. Each message must therefore be read before the next is requested.
            // The first message is yielded before any MoveNext call.
            do
            {
                yield return verifier;
            }
            while (verifier.MoveNext());
        }
    }
}
