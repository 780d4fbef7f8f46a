/*
 * Declares a delegate that builds a verifier from an attribute, and an internal repository that
 * creates verifiers for a reflected member.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using CodeBase.Verifiers;
using CommunityToolkit.Diagnostics;
using DeviceBinding.Mappings.Services;

namespace DeviceBinding.Verifiers
{
    internal delegate IDeviceVerifier CreateDeviceVerifier(Attribute attribute);

    internal interface IDeviceVerifierRepository
    {
        IEnumerable<IDeviceVerifier> CreateDeviceVerifiers(MemberInfo memberInfo);
    }
}
