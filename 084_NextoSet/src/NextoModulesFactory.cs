/*
 * Creates module groupers for a given Nexto finder and hands each the factory's shared devicer and
 * stubber; the NextoModules constructor null-checks the finder.
 */
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Objects;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet
{
  internal class NextoModulesFactory : INextoModulesFactory
  {
    private readonly IDevicer devicer;
    private readonly IStubber stubber;

    public NextoModulesFactory(IDevicer devicer, IStubber stubber)
    {
      Guard.IsNotNull(devicer, nameof(devicer));
      Guard.IsNotNull(stubber, nameof(stubber));
      this.devicer = devicer;
      this.stubber = stubber;
    }

    public INextoModules Create(INextoFinder nextoFinder)
    {
      return new NextoModules(nextoFinder, this.devicer, this.stubber);
    }

    public INextoModules<TNextoTag> Create<TNextoTag>(INextoFinder<TNextoTag> nextoFinder)
        where TNextoTag : INextoTag
    {
      // The generic variant only carries the tag type of its finder and otherwise behaves like the
      // plain one.
      return new NextoModules<TNextoTag>(nextoFinder, this.devicer, this.stubber);
    }
  }
}
