/*
 * Defines the contract for objects exposing a CAN identifier, the owning meta object, and which
 * service kind (PDO, emergency, sync or time) the identifier belongs to.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.COBID
{
    public enum CanIdProviderType
    {
        Pdo,
        Emcy,
        Sync,
        Time
    }

    public interface ICanIdProvider
    {
        IMetaObject MetaObject { get; }
        uint CanId { get; }
        CanIdProviderType Type { get; }
    }
}
