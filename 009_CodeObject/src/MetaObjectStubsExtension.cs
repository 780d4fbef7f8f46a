using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Dependencies;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeObject
{
    /// <summary>
    /// Collection of <see cref="IMetaObjectStub"/> extension methods
    /// </summary>
    public static class MetaObjectStubsExtension
    {
        /// <summary>
        /// Filters out non-existent stubs
        /// </summary>
        /// <param name="stubs"></param>
        /// <returns>existing <see cref="MetaObjectStub"/> objects</returns>
        public static IEnumerable<IMetaObjectStub> WhereExists(
            this IEnumerable<IMetaObjectStub> stubs)
        {
            // Stubs whose object is missing from the object manager are dropped, as are null
            // stubs, since Exists returns false for null.
            return stubs.WhereMatch(s => s.Exists());
        }

        /// <summary>
        /// Filters out <see langword="null"/> stubs
        /// </summary>
        /// <param name="stubs"></param>
        /// <returns>existing <see cref="MetaObjectStub"/> objects</returns>
        public static IEnumerable<IMetaObjectStub> WhereAreNotNull(
            this IEnumerable<IMetaObjectStub> stubs)
        {
            // Only null entries are dropped; a stub whose object no longer exists still passes, so
            // use WhereExists when that matters.
            return stubs.WhereMatch(s => s != null);
        }

        /// <summary>
        /// Selects stubs that are descendants of a project
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="projectHandle"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereOfProject(this IEnumerable<IMetaObjectStub> stubs
            , int projectHandle)
        {
            // A null stub in the sequence throws here when ProjectHandle is read; apply
            // WhereAreNotNull first if nulls can occur.
            return stubs.WhereMatch(s => s.ProjectHandle == projectHandle);
        }

        /// <summary>
        /// Selects stubs that are descendants of a project
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="project"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereOfProject(this IEnumerable<IMetaObjectStub> stubs
            , IProject project)
        {
            // A null sequence or a null project gives an empty result instead of throwing.
            return stubs != null && project != null
                    ? stubs.WhereOfProject(project.Handle)
                    : Enumerable.Empty<IMetaObjectStub>();
        }

        /// <summary>
        /// Selects stubs that are descendants of the unique PLC device under which lies <param name="referenceStub"/>
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="referenceStub">reference stub</param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereAreDescendantsFromPlc(
            this IEnumerable<IMetaObjectStub> stubs
            , IMetaObjectStub referenceStub)
        {
            // The top used for scanning is the PLC device found from the reference stub, not the
            // reference stub itself; a null sequence or reference gives an empty result.
            return stubs != null && (referenceStub != null)
                    ? new DescendantStubsScanner(Finder.GetPlcDeviceFrom(referenceStub))
                        .GetDescendantsOfTop(stubs)
                    : Enumerable.Empty<IMetaObjectStub>();
        }

        /// <summary>
        /// Selects stubs that are descendants of <param name="topStub"/>
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="topStub">top stub</param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereAreDescendantsOf(
            this IEnumerable<IMetaObjectStub> stubs
            , IMetaObjectStub topStub)
        {
            // A null sequence or top stub gives an empty result; all other filtering is done by
            // the scanner.
            return stubs != null && topStub != null
                    ? new DescendantStubsScanner(topStub)
                        .GetDescendantsOfTop(stubs)
                    : Enumerable.Empty<IMetaObjectStub>();
        }

        /// <summary>
        /// Selects stubs that match predicate <param name="match"/>
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="match">predicate</param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereMatch(
            this IEnumerable<IMetaObjectStub> stubs
            , Func<IMetaObjectStub, bool> match)
        {
            // The predicate must not be null, but a null sequence is allowed and gives an empty
            // sequence.
            Contracts.RequireArgNotNull(match, nameof(match));
            // Filtering is deferred, so the predicate runs only when the result is enumerated, and
            // again on each enumeration.
            return stubs?.Where(match)
                    ?? Enumerable.Empty<IMetaObjectStub>();
        }

        /// <summary>
        /// Selects stubs that match predicate <param name="match"/>
        /// Also filter stub to objects of type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject"> Object type </typeparam>
        /// <param name="stubs"></param>
        /// <param name="match">predicate</param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereMatch<TObject>(
            this IEnumerable<IMetaObjectStub> stubs,
            Func<IMetaObjectStub, bool> match)
        {
            // The check runs here eagerly, so a null predicate fails at the call and not on first
            // enumeration.
            Contracts.RequireArgNotNull(match, nameof(match));
            // The type test runs before the predicate, so the predicate only sees non-null stubs
            // of TObject.
            return stubs.WhereMatch(stub => stub.IsMatch<TObject>(match));
        }

        /// <summary>
        /// Selects stubs of object type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject">object type</typeparam>
        /// <param name="stubs"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereIsOfType<TObject>(
            this IEnumerable<IMetaObjectStub> stubs)
        {
            // Null stubs are excluded because IsType returns false for null.
            return stubs.WhereMatch(MetaObjectStubExtension.IsType<TObject>);
        }

        /// <summary>
        /// Selects stubs of object type <typeparamref name="TObject0"/> OR <typeparamref name="TObject1"/>
        /// </summary>
        /// <typeparam name="TObject0">object type</typeparam>
        /// <typeparam name="TObject1">other object type</typeparam>
        /// <param name="stubs"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereIsAnyTypes<TObject0, TObject1>(
            this IEnumerable<IMetaObjectStub> stubs)
        {
            // A stub passes when its object type is assignable to either type argument.
            return stubs.WhereMatch(MetaObjectStubExtension.IsAnyTypes<TObject0, TObject1>);
        }

        /// <summary>
        /// Selects stubs of object type <typeparamref name="TObject0"/> OR <typeparamref name="TObject1"/>
        /// OR <typeparamref name="TObject2"/>
        /// </summary>
        /// <typeparam name="TObject0">object type</typeparam>
        /// <typeparam name="TObject1">other object type</typeparam>
        /// <typeparam name="TObject2">other object type</typeparam>
        /// <param name="stubs"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereIsAnyTypes<TObject0, TObject1, TObject2>(
            this IEnumerable<IMetaObjectStub> stubs)
        {
            // A stub passes when its object type is assignable to any of the three type arguments.
            return stubs.WhereMatch(MetaObjectStubExtension.IsAnyTypes<TObject0, TObject1, TObject2>);
        }

        /// <summary>
        /// <para> Selects stubs of object types <param name="types"></param> </para>
        /// <para> 
        ///     If one of the <param name="types"> is IMetaObjectStub,
        ///     Then stubs of all types are selected
        /// </para>
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="types"></param>
        /// <returns>stubs that satisfy the query</returns>
        public static IEnumerable<IMetaObjectStub> WhereIsAnyTypes(
            this IEnumerable<IMetaObjectStub> stubs,
            params Type[] types)
        {
            // An empty array is allowed and selects nothing, because Any over no types is false.
            Contracts.RequireArgNotNull(types, nameof(types));
            // Passing typeof(object) selects every non-null stub, since every object type is
            // assignable to it.
            return stubs.WhereMatch(stub => stub.IsAnyTypes(types));
        }

        /// <summary>
        /// Selects the first stub that matches predicate <param name="match"/> 
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="match">predicate</param>
        /// <returns>first stub that matches predicate <param name="match"/> </returns>
        public static IMetaObjectStub GetStub(this IEnumerable<IMetaObjectStub> stubs,
            Func<IMetaObjectStub, bool> match)
        {
            // Returns null when the sequence is null, empty, or has no match.
            return stubs.WhereMatch(match).FirstOrDefault();
        }

        /// <summary>
        /// Selects the first stub of object type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject"> object type </typeparam>
        /// <param name="stubs"></param>
        /// <returns>first stub of object type <typeparamref name="TObject"/></returns>
        public static IMetaObjectStub GetStub<TObject>(this IEnumerable<IMetaObjectStub> stubs,
            Func<IMetaObjectStub, bool> match)
        {
            // Returns null when no stub is both of TObject and matching the predicate.
            return stubs.WhereMatch<TObject>(match)
                        .FirstOrDefault();
        }

        /// <summary>
        /// Selects the first stub of object type <typeparamref name="TObject"/> 
        /// </summary>
        /// <typeparam name="TObject">object type</typeparam>
        /// <param name="stubs"></param>
        /// <returns>first stub of object type <typeparamref name="TObject"/></returns>
        public static IMetaObjectStub GetStub<TObject>(this IEnumerable<IMetaObjectStub> stubs)
        {
            // Returns null when no stub is of TObject.
            return stubs.WhereIsOfType<TObject>().FirstOrDefault();
        }

        /// <summary>
        /// Selects the first stub whose name is exactly <param name="name"/>
        /// </summary>
        /// <param name="stubs"></param>
        /// <param name="name"> name of the stub</param>
        /// <returns>first stub whose name is exactly <param name="name"/></returns>
        public static IMetaObjectStub GetStub(this IEnumerable<IMetaObjectStub> stubs,
            string name)
        {
            // Names are compared ordinal and case-insensitive, so "Foo" matches "FOO"; a null stub
            // in the sequence throws because HasName reads Name without a null check.
            return stubs.WhereMatch(stub => stub.HasName(name)).FirstOrDefault();
        }

        /// <summary>
        /// Selects the first stub whose name is exactly <param name="name"/> of object type <typeparamref name="TObject"/>
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="stubs"></param>
        /// <param name="name"> name of the stub</param>
        /// <returns>first stub whose name is exactly <param name="name"/> of object type <typeparamref name="TObject"/></returns>
        public static IMetaObjectStub GetStub<TObject>(this IEnumerable<IMetaObjectStub> stubs,
            string name)
        {
            // Null stubs are screened out by the type test before the name is read, and names are
            // compared case-insensitively.
            return stubs.WhereMatch<TObject>(stub => stub.HasName(name)).FirstOrDefault();
        }

        /// <summary>
        /// Converts the stubs of object type <typeparamref name="TObject"/> into corresponding <typeparamref name="TObject"/> objects
        /// </summary>
        /// <typeparam name="TObject"> object type</typeparam>
        /// <param name="stubs"></param>
        /// <returns>collection of <typeparamref name="TObject"/> objects</returns>
        public static IEnumerable<TObject> ToObjects<TObject>(
            this IEnumerable<IMetaObjectStub> stubs) where TObject : class
        {
            // Stubs of other types are skipped rather than throwing; a stub removed between the
            // filter and the conversion yields null.
            return stubs.WhereIsOfType<TObject>().Select(s => s.To<TObject>());
        }
    }
}
