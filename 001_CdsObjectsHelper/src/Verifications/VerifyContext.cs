/*
 * Bundles the finder and messager that compile verifiers receive and rejects null for either. It
 * is registered as scoped, so verifiers run within one scope share a single instance.
 */
using CommunityToolkit.Diagnostics;

using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;

namespace CdsObjectsHelper.Verifications
{
    class VerifyContext : IVerifyContext
    {
        public VerifyContext(IFinder finder, IMessager messager)
        {
            Guard.IsNotNull(finder, nameof(finder));
            Guard.IsNotNull(messager, nameof(messager));

            Finder = finder;
            Messager = messager;
        }

        public IFinder Finder { get; }
        public IMessager Messager { get; }
    }
}
