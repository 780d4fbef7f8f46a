/*
 * Holds one Nexto set definition as an immutable bundle of tag, match criteria, device accesses
 * and service. All four are required and are set once in the constructor.
 */
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet
{
  internal class NextoSetDefinition : INextoSetDefinition
  {
    public NextoSetDefinition(INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service)
    {
      Guard.IsNotNull(tag, nameof(tag));
      Guard.IsNotNull(criteria, nameof(criteria));
      Guard.IsNotNull(accesses, nameof(accesses));
      Guard.IsNotNull(service, nameof(service));

      this.Tag = tag;
      this.Criteria = criteria;
      this.Accesses = accesses;
      this.Service = service;
    }

    public INextoTag Tag { get; }
    public INextoSetMatchCriteria Criteria { get; }
    public INextoSetAccesses Accesses { get; }
    public INextoSetService Service { get; }
  }
}
