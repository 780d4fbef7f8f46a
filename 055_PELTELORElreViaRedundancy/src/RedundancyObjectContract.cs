/*
 * Declares the contract of the redundancy object and its parts. These are the object with its
 * settings, its registered redundant areas (a start name and a size), its non-redundant areas (an
 * object guid, a name and an ObjectType), and separate lists of default areas that raise change
 * events. Newer capabilities come as numbered interfaces, each derived from the one before, so an
 * object that implements a later one is also each earlier one. Several of these numbered
 * interfaces add no members. The file ends with an empty RedundancyObject namespace.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Kind of object that a non-redundant area names.
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Undefined is the first member and therefore the value 0, which an unset ObjectType field
        /// holds by default.
        /// </summary>
        Undefined,
        POU,
        GVL,
    }

    /// <summary>
    /// Both change events use the plain EventArgs signature, so handlers learn only that a list
    /// changed, not which entry changed.
    /// </summary>
    public delegate void DefaultRedundantAreasChangedEventHandler(object sender, EventArgs e);

    public delegate void DefaultNonRedundantAreasChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Stored redundancy object: settings, registered areas and default areas.
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyObject : IObject, ILanguageModelProvider
    {
        event DefaultRedundantAreasChangedEventHandler DefaultRedundantAreasChanged;
        event DefaultNonRedundantAreasChangedEventHandler DefaultNonRedundantAreasChanged;

        string LibraryName { get; set; }
        IRedundancySettings Settings { get; set; }
        Guid DeviceObjectGuid { get; set; }
        /// <summary>
        /// The area lists have setters, so a caller can replace a whole list as well as edit it in
        /// place.
        /// </summary>
        List<IRedundantArea> DefaultRedundantAreas { get; set; }
        List<INonRedundantArea> DefaultNonRedundantAreas { get; set; }
        List<IRedundantArea> RedundantAreas { get; set; }
        List<INonRedundantArea> NonRedundantAreas { get; set; }
        List<Guid> OrderedRegisteredAreas { get; set; }
        String[] AllowedPages { get; set; }
        String[] AllowedSettingsTabs { get; set; }
        bool LocatedReadonly { get; set; }
        bool LocatedHidden { get; set; }

        /// <summary>
        /// Redundant areas are registered by start and size and found again by the returned id.
        /// Non-redundant areas are registered and unregistered by object guid instead.
        /// </summary>
        long RegisterRedundantArea(string stStart, long nSize);
        IRedundantArea GetRedundantArea(long id);
        bool UnregisterRedundantArea(long id);
        long RegisterNonRedundantArea(Guid objGuid);
        bool UnregisterNonRedundantArea(Guid objGuid);
        bool IsDefaultNonRedundantArea(string stName, ObjectType eType);
        long RegisterDefaultRedundantArea(string stStart, long nSize);
        IRedundantArea GetDefaultRedundantArea(long id);
        bool UnregisterDefaultRedundantArea(long id);
        /// <summary>
        /// A default redundant area can also be unregistered by the same start and size it was
        /// registered with, without keeping its id.
        /// </summary>
        bool UnregisterDefaultRedundantArea(string stStart, long nSize);
        bool UnregisterAllDefaultRedundantAreas();
        long RegisterDefaultNonRedundantArea(string stName, ObjectType eType);
        bool UnregisterDefaultNonRedundantArea(long id);
        bool UnregisterDefaultNonRedundantArea(string stName, ObjectType eType);
        bool UnregisterAllDefaultNonRedundantAreas();
        /// <summary>
        /// These four queries return object guids split into GVLs and programs, each either local
        /// or global.
        /// </summary>
        List<Guid> GetLocalGVLs();
        List<Guid> GetGlobalGVLs();
        List<Guid> GetLocalPrograms();
        List<Guid> GetGlobalPrograms();
    }

    [ReleasedInterface]
    public interface IRedundancyObject2 : IRedundancyObject
    {
        bool WriteSubsequentFlagOnlyBeforeCompile { get; set; }
    }

    [ReleasedInterface]
    public interface IRedundancyObject3 : IRedundancyObject2
    {
        bool DisablePointerChecks { get; set; }
    }

    /// <summary>
    /// IRedundancyObject4 and IRedundancyObject5 declare no members; they add nothing beyond being
    /// distinct types a class can implement.
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyObject4 : IRedundancyObject3
    {
    }

    [ReleasedInterface]
    public interface IRedundancyObject5 : IRedundancyObject4
    {
    }

    /// <summary>
    /// Connection and synchronisation settings of a redundancy object.
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancySettings
    {
        /// <summary>
        /// Addresses are held as strings for each link and each controller, with one ushort port
        /// per link, so a port ranges from 0 to 65535.
        /// </summary>
        string IpAddressPlc1FirstLink { get; set; }
        string IpAddressPlc2FirstLink { get; set; }
        ushort PortFirstLink { get; set; }
        bool UseSecondLink { get; set; }
        string IpAddressPlc1SecondLink { get; set; }
        string IpAddressPlc2SecondLink { get; set; }
        ushort PortSecondLink { get; set; }
        uint StandbyWaitTime { get; set; }
        string RedundancyTaskName { get; set; }
        /// <summary>
        /// Sync services are kept as a list of group and id pairs, and AddSynchService and
        /// RemoveSynchService take the same pair.
        /// </summary>
        List<IRedundancySynchService> SynchServices { get; set; }
        bool Ethercat { get; set; }
        string EthercatNICSettingPlc1 { get; set; }
        string EthercatNICSettingPlc2 { get; set; }
        bool Profibus { get; set; }

        bool IsEqual(IRedundancySettings settings);
        void AddSynchService(ushort usServiceGroup, ushort usServiceId);
        void RemoveSynchService(ushort usServiceGroup, ushort usServiceId);
        uint GetLockTimeout(int nProjectHandle, Guid appGuid);
    }

    [ReleasedInterface]
    public interface IRedundancySettings2 : IRedundancySettings
    {
        string MacAddressPlc1 { get; set; }
        string MacAddressPlc2 { get; set; }
    }

    [ReleasedInterface]
    public interface IRedundancySettings3 : IRedundancySettings2
    {
        bool TransmitSynchServices { get; set; }
    }

    [ReleasedInterface]
    public interface IRedundancySynchService
    {
        ushort ServiceGroup { get; set; }
        ushort ServiceId { get; set; }
    }

    /// <summary>
    /// An area registered at the redundancy object.
    /// </summary>
    [ReleasedInterface]
    public interface IRegisteredArea
    {
        /// <summary>
        /// Id has no setter, so callers cannot renumber an area, while FromDevDesc stays writable.
        /// </summary>
        long Id { get; }
        bool FromDevDesc { get; set; }
    }

    [ReleasedInterface]
    public interface IRedundantArea : IRegisteredArea
    {
        string Start { get; set; }
        long Size { get; set; }
    }

    [ReleasedInterface]
    public interface INonRedundantArea : IRegisteredArea
    {
        /// <summary>
        /// A non-redundant area has only getters: it is identified by ObjectGuid and cannot be
        /// edited through this interface.
        /// </summary>
        Guid ObjectGuid { get; }
        string Name { get; }
        ObjectType ObjectType { get; }
    }

    /// <summary>
    /// A page that a redundancy editor shows; the editor reads its identifier and online mode.
    /// </summary>
    [ReleasedInterface]
    public interface IRedundancyEditorPage : IEditorPage, IEditorPageAppearance2
    {
    }

    [ReleasedInterface]
    public interface IRedundancyEditorPageAppearance : IRedundancyEditorPage
    {
    }
}

namespace PELTELOR.ElreVia.RedundancyObject
{
}
