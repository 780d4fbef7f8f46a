/*
 * Answers whether a library, a child device or an object type is allowed under a given PLC, using
 * constraint sets gathered once from every registered constraints provider. Each query first keeps
 * the constraints whose MatchPlc accepts the PLC, then takes the single matching library,
 * connector, device or object relationship, and throws when more than one matches. Parent–child
 * checks return whether a rule applies and set an out flag for whether the child is acceptable.
 * The stub-based overload dispatches to the connector or device overload, then lets external
 * relationship checkers veto a child that was accepted. LibraryFilterProvider calls the library
 * check and ObjectRelationshipCheckProvider calls the object check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.Extensions;
using CdsObjectsHelper.Devices;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    [TypeGuid("{6939fd21-7d41-43bc-8766-685dc2b71064}")]
    public class DeviceConstraintsService : IDeviceConstraintsService
    {
        /// <summary>
        /// Returns true (available) when the PLC has no library rule or no exclude matches the
        /// name. When excludes match, only their Excepts prefixes can still allow it: e.g. an
        /// exclude matching "NetBase" with excepts ["net"] allows the library, because StartsWith
        /// ignores case.
        /// </summary>
        public bool VerifyLibraryIsAvailableToPlc(IDeviceIdentification plcIdentification, string displayName)
        {
            var relationship = GetLibraryRelationship(plcIdentification);
            // No library rule for this PLC means every library is allowed.
            if (relationship == null)
                return true;
            var excludes = relationship.Filter.Excludes.Where(e => e.MatchLibrary(displayName));
            // Only the first matching exclude is consulted for exceptions, so later matching
            // excludes are ignored even if their Excepts would allow the name.
            return !excludes.Any() || HasLibExcept(excludes.FirstOrDefault(), displayName);
        }

        /// <summary>
        /// Returns the LibraryRelationship of the one constraint whose MatchPlc accepts the
        /// identification, or null when none does. A matching constraint with a null
        /// LibraryRelationship is not skipped, so it also yields null.
        /// </summary>
        public ILibraryRelationship GetLibraryRelationship(IDeviceIdentification plcIdentification)
        {
            IEnumerable<ILibraryRelationship> relationships =
                from constraint in _lazyDeviceConstraints.Value
                where constraint.MatchPlc(plcIdentification)
                select new {constraint, relationship = constraint.LibraryRelationship}
                into c
                select c.relationship;

            // SingleOrDefault throws InvalidOperationException when two or more constraints match
            // the PLC, and that is rethrown as NotExpectedMoreThatOneException carrying the PLC
            // identification.
            try
            {
                return relationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(plcIdentification);
            }
        }

        /// <summary>
        /// Returns whether a device rule exists for this PLC and parent, and the out flag tells
        /// whether that rule's filter has an include for the child. With no rule the result is
        /// false and false, so callers must read the return value before the flag.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
            IDeviceIdentification parentIdentification, IDeviceIdentification childIdentification,
            out bool parentChildAcceptable)
        {
            var constraint = GetDeviceRelationship(plcIdentification, parentIdentification);

            if (constraint != null)
            {
                parentChildAcceptable = constraint.MatchChild(childIdentification);
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// Works like the device overload, but looks the rule up by connector, and an include's
        /// MaxCount caps how many children of that same device the connector may already hold.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
            IExplicitConnector explicitConnector, IDeviceIdentification childIdentification,
            out bool parentChildAcceptable)
        {
            var constraint = GetConnectorRelationship(plcIdentification, explicitConnector);

            if (constraint != null)
            {
                parentChildAcceptable = constraint.MatchChild(childIdentification);

                var include = GetInclude(constraint, childIdentification);

                // When no include matches, or the include has no MaxCount, the MatchChild result
                // stands unchanged.
                if (include?.MaxCount == null)
                    return true;

                var counter = GetDeviceCounter(explicitConnector, childIdentification);

                // The cap is strict: with MaxCount 2 and two such children already present, 2 < 2
                // fails and the child is refused, and MaxCount 0 refuses every one.
                parentChildAcceptable = parentChildAcceptable && counter < include.MaxCount;
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// Dispatches on the parent stub's type. A stub that is neither a connector nor a device
        /// finds no rule and returns false with the flag false.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
            IMetaObjectStub parentStub, IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            parentChildAcceptable = false;

            var found = false;

            if (parentStub.IsType<IExplicitConnector>())
            {
                var explicitConnector = parentStub.To<IExplicitConnector>(false);
                found = VerifyParentChildRelationshipForPlc(plcIdentification, explicitConnector, childIdentification,
                    out parentChildAcceptable);
            }
            else if (parentStub.IsType<IDeviceObject>())
            {
                var parentIdentification = parentStub.GetDeviceIdentification();
                found = VerifyParentChildRelationshipForPlc(plcIdentification, parentIdentification, childIdentification,
                    out parentChildAcceptable);
            }

            // External checkers run only when a rule was found and accepted the child.
            // CheckParentObjectAcceptance returns true only when a checker vetoes, and its out
            // value is then false, so this step can only turn acceptance off.
            if (!found || !parentChildAcceptable ||
                !CheckParentObjectAcceptance(parentStub, childIdentification,
                    out var potentiallyAcceptable)) return found;
            parentChildAcceptable = potentiallyAcceptable;

            return found;
        }

        /// <summary>
        /// Returns true only when the PLC's object rule excludes the type, that is when objectType
        /// is the same as, or a base of, some exclude's ObjectType. objectAcceptable is false on
        /// every path, so the return value alone carries the answer.
        /// </summary>
        public bool VerifyObjectRelationshipForPlc(IDeviceIdentification plcIdentification, Type objectType,
            out bool objectAcceptable)
        {
            var relationship = GetObjectRelationship(plcIdentification);

            if (relationship != null && relationship.Filter.Excludes.Any(e => objectType.IsAssignableFrom(e.ObjectType)))
            {
                objectAcceptable = false;
                return true;
            }

            objectAcceptable = false;
            return false;
        }

        /// <summary>
        /// Asks each constraint matching the PLC for its relationship to this connector and drops
        /// nulls. No result gives null, and two or more surface as a plain Exception rather than
        /// NotExpectedMoreThatOneException.
        /// </summary>
        public IConnectorRelationship GetConnectorRelationship(IDeviceIdentification plcIdentification,
            IExplicitConnector explicitConnector)
        {
            IEnumerable<IConnectorRelationship> relationships =
                from constraint in _lazyDeviceConstraints.Value
                where constraint.MatchPlc(plcIdentification)
                let relationship = constraint.GetConnectorRelationship(explicitConnector)
                where relationship != null
                select new {constraint, relationship}
                into c
                select c.relationship;
            try
            {
                return relationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new Exception("Invalid ExplicitConnector.");
            }
        }

        /// <summary>
        /// Uses the same lookup as for connectors but keyed by the parent device, and duplicates
        /// throw NotExpectedMoreThatOneException naming the parent, not the PLC.
        /// </summary>
        public IDeviceRelationship GetDeviceRelationship(IDeviceIdentification plcIdentification,
            IDeviceIdentification parentIdentification)
        {
            IEnumerable<IDeviceRelationship> relationships =
                from constraint in _lazyDeviceConstraints.Value
                where constraint.MatchPlc(plcIdentification)
                let relationship = constraint.GetDeviceRelationship(parentIdentification)
                where relationship != null
                select new {constraint, relationship}
                into c
                select c.relationship;

            try
            {
                return relationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(parentIdentification);
            }
        }

        /// <summary>
        /// Unlike the connector and device lookups, this one keeps null ObjectRelationship values,
        /// so a matching constraint without one still counts toward the single-match rule.
        /// </summary>
        public IObjectRelationship GetObjectRelationship(IDeviceIdentification plcIdentification)
        {
            IEnumerable<IObjectRelationship> relationships =
                from constraint in _lazyDeviceConstraints.Value
                where constraint.MatchPlc(plcIdentification)
                select constraint.ObjectRelationship;
            try
            {
                return relationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(plcIdentification);
            }
        }

        /// <summary>
        /// Polls every checker, and a checker returning false has no opinion. The first checker
        /// that handles the case and reports it unacceptable stops the loop with a true return and
        /// a false flag. If some checkers handle it and all accept, the flag is true but the return
        /// is false, so the caller keeps its own result.
        /// </summary>
        private bool CheckParentObjectAcceptance(IMetaObjectStub parentStub, IDeviceIdentification childIdentification,
            out bool parentChildAcceptable)
        {
            var found = false;
            foreach (var checker in AP.Deps.TryCreateDeviceRelationshipCheckers())
                if (checker.CheckParentDeviceAcceptance(parentStub, childIdentification, out var potentiallyAcceptable))
                {
                    found = true;
                    if (potentiallyAcceptable) continue;
                    parentChildAcceptable = false;
                    return true;
                }

            if (found)
            {
                parentChildAcceptable = true;
                return false;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// Returns the first include in the connector's filter whose MatchDevice accepts the child,
        /// or null.
        /// </summary>
        private IDeviceInclude GetInclude(IConnectorRelationship connRelationship, IDeviceIdentification childDevIdent)
        {
            return connRelationship.Filter.Includes.Where(i => i.MatchDevice(childDevIdent)).FirstOrDefault();
        }

        /// <summary>
        /// Counts the connector's current child stubs that Devicer.IsDevice matches against the
        /// child identification.
        /// </summary>
        private int GetDeviceCounter(IExplicitConnector explicitConnector, IDeviceIdentification childDevIdent)
        {
            var childrenObjectStubs = CodeBase.Extensions.MetaObjectStubExtension.GetChildren(explicitConnector.ToStub());
            return childrenObjectStubs.Where(i => CodeObject.Devicer.IsDevice(childDevIdent, i)).Count();
        }

        /// <summary>
        /// Runs a case-insensitive prefix test of the name against each exception string, so an
        /// empty Excepts list grants no exception.
        /// </summary>
        private bool HasLibExcept(ILibraryExclude libExclude, string libFullName)
        {
            return libExclude.Excepts.Any(e => libFullName.StartsWith(e, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Built on first use by flattening the constraints of every registered provider into one
        /// array. Later queries reuse that array, so the providers are read once per service
        /// instance.
        /// </summary>
        private readonly Lazy<IDeviceConstraints[]> _lazyDeviceConstraints = new Lazy<IDeviceConstraints[]>(() =>
            AP.Deps.DeviceConstraintsProviders.SelectMany(p => p.GetDevicesConstraints()).ToArray()
        );
    }
}
