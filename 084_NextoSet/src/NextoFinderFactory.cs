/*
 * Builds Nexto finders that share one Finder, editor group and stubber, either around a given
 * Nexto set or around the set the repository returns for a tag type.
 */
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet
{
  internal class NextoFinderFactory : INextoFinderFactory
  {
    private readonly IFinder finder;
    private readonly IGroupEditors editors;
    private readonly IStubber stubber;
    private readonly INextoSetRepository repository;

    public NextoFinderFactory(IFinder finder, IGroupEditors editors, IStubber stubber, INextoSetRepository repository)
    {
      Guard.IsNotNull(finder, nameof(finder));
      Guard.IsNotNull(editors, nameof(editors));
      Guard.IsNotNull(stubber, nameof(stubber));
      Guard.IsNotNull(repository, nameof(repository));
      this.finder = finder;
      this.editors = editors;
      this.stubber = stubber;
      this.repository = repository;
    }

    public INextoFinder Create(INextoSet nextoSet)
    {
      Guard.IsNotNull(nextoSet, nameof(nextoSet));
      return new NextoFinder(this.finder, this.editors, nextoSet, this.stubber);
    }

    public INextoFinder<TNextoTag> Create<TNextoTag>()
        where TNextoTag : INextoTag
    {
      // The tag type selects the set; the result is not null-checked here, so the NextoFinder
      // constructor guard is what rejects a null set.
      var ns = this.repository.GetNextoSet<TNextoTag>();
      return new NextoFinder<TNextoTag>(this.finder, this.editors, ns, this.stubber);
    }
  }
}
