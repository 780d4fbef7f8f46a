/*
 * Guards for IMetaObjectStub arguments that throw ArgumentException when the stub's object type is
 * not assignable to TObject, and otherwise return the stub so a check can be used inline.
 */
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;
using System;

namespace CodeObject
{
    public static class StubContracts
    {
        public static IMetaObjectStub RequireStubOfType<TObject>(IMetaObjectStub arg, string paramName)
        {
            // A null stub passes this check unchanged.
            if (arg != null && !arg.IsType<TObject>())
            {
                throw new ArgumentException($"The argument must implement {typeof(TObject).FullName}.", paramName);
            }
            return arg;
        }

        public static IMetaObjectStub RequireStubNotNullAndOfType<TObject>(IMetaObjectStub arg, string paramName)
        {
            // Null must be rejected first, because the type check alone lets it through.
            Contracts.RequireArgNotNull(arg, paramName);
            RequireStubOfType<TObject>(arg, paramName);
            return arg;
        }
    }
}
