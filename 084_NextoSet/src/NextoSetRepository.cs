/*
 * Keeps one combined set per tag type. Each set is built on the first request for that type from
 * the definitions registered for it, then reused by every later request.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using NetExtensions;

namespace NextoSet
{
    [SystemInterface("INextoSetRepository")]
    [TypeGuid("{02C6D07A-A424-4C99-83ED-EABB3001F319}")]
    public class NextoSetRepository : INextoSetRepository
    {
        private readonly Dictionary<Type, INextoSet> repository = new Dictionary<Type, INextoSet>();

        public INextoSet GetNextoSet<TTag>() where TTag : INextoTag =>
            repository.GetValueOrCreate<Type, INextoSet>(typeof(TTag), CreateNextoSet<TTag>);


        /// <summary>
        /// Definitions are read from AP.Deps at creation time, so definitions registered after the
        /// first request for a tag type are not picked up.
        /// </summary>
        private static INextoSet CreateNextoSet<TTag>() where TTag : INextoTag =>
            new NextoSet(AP.Deps.NextoSetDefinitionRepo.GetDefinitionsOfType<TTag>());
    }
}
